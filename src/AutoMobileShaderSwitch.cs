using UnityEngine;

/// <summary>
/// Gives materials the mobile twin of their shader ("Diffuse" becomes "Mobile/Diffuse").
/// </summary>
public class AutoMobileShaderSwitch : MonoBehaviour
{
	public void SwitchToMobile(Renderer[] renderers)
	{
		foreach (Renderer renderer in renderers) {
			foreach (Material material in renderer.sharedMaterials) {
				// A material already switched (the editor switches new pieces, then the whole
				// scene) keeps its shader.
				if (material.shader.name.StartsWith("Mobile/"))
					continue;
				Shader mobile = Shader.Find("Mobile/" + material.shader.name);
				if (mobile != null)
					material.shader = mobile;
			}
		}
	}
}
