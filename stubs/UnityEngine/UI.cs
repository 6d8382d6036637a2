// Stand-in for the Unity engine's uGUI parts (UnityEngine.UI): Graphic, Text, Image, Button.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public float fillAmount = 1f; }
	public class Button : Behaviour { public bool interactable = true; }
}
