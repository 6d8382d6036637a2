/*
 * Merges the visible geometry of each hole's level into one mesh per material and gives each
 * merged mesh a collider. For every entry in gameObjects, GenerateMaterialToMeshMap runs first: it
 * groups each enabled renderer's submeshes by material, disables those renderers and destroys the
 * level object. GenerateCombinedMeshes then creates one child per material under the hole object.
 * Vertex positions are expressed in the level's local frame.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelFinalizer : MonoBehaviour {
	public GameObject[] gameObjects;
	public bool generateTriangleStrips = false;
	public string meshPath = "Assets/MiniGolf/Models/CombinedMeshes/";
	public string prefabPath = "Assets/MiniGolf/Resources/Holes/";

	public void FinalizeLevels() {
		if(gameObjects == null || gameObjects.Length == 0) {
			return;
		}
		foreach(GameObject obj in gameObjects) {
			// Each entry must carry a HoleController, whose level field supplies the geometry to
			// merge.
			HoleController controller = obj.GetComponent<HoleController>();
			GameObject level = controller.level;
			
			Hashtable materialToMesh = GenerateMaterialToMeshMap(level);
			// The merged children go under obj, not under level, because level has just been
			// handed to Destroy.
			GenerateCombinedMeshes(obj, materialToMesh);
		}
	}
	
	private Hashtable GenerateMaterialToMeshMap(GameObject level) {
		level.isStatic = false;
		MeshFilter[] filters = (MeshFilter[]) level.GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 worldToLevel = level.transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
		for(int i=0;i<filters.Length;++i) {
			MeshFilter filter = filters[i];
			Renderer curRenderer = filters[i].GetComponent<Renderer>();
			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
			instance.mesh = filter.sharedMesh;
			if(curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				// Maps the mesh's own vertices through world space into the level's local space.
				instance.transform = worldToLevel * filter.transform.localToWorldMatrix;
				
				Material[] materials = curRenderer.sharedMaterials;
				for(int m=0;m<materials.Length;++m) {
					// Adds one entry per material slot and clamps extra slots to the last submesh,
					// so three materials on a two-submesh mesh use submeshes 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					
					// The Hashtable indexer returns null for an unseen material, so the first use
					// of a material creates its list.
					ArrayList objects = (ArrayList) materialToMesh[materials[m]];
					if(objects != null) {
						objects.Add(instance);
					} else {
						objects = new ArrayList();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
				
				// Hides the source renderer so its geometry is not drawn again beside the merged
				// mesh.
				curRenderer.enabled = false;
			}
		}
		Destroy(level);
		return materialToMesh;
	}
	
	private void GenerateCombinedMeshes(GameObject level, Hashtable materialToMesh) {
		foreach(DictionaryEntry de in materialToMesh) {
			ArrayList elements = (ArrayList) de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[]) elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			Material mat = (Material) de.Key;
			
			GameObject go = new GameObject(string.Format("{0}{1}", level.name, mat.name));
			go.transform.parent = level.transform;
			// An identity local transform places the level-space vertices directly in the hole
			// object's frame.
			go.transform.localScale = Vector3.one;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localPosition = Vector3.zero;

			MeshCollider collider = go.AddComponent<MeshCollider>();
			MeshFilter filter = go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.renderer.material = mat;
			go.isStatic = true;
			go.layer = LayerMask.NameToLayer("StaticObj");

			Mesh combinedMesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			combinedMesh.name = string.Format("{0}{1}Mesh", level.name, mat.name);
			filter.mesh = combinedMesh;

			var matName = mat.name;
			// Surfaces drawn with the Hole material get the Grass physics material.
			if(matName == "Hole") {
				matName = "Grass";
			}
			// Looks up Resources/PhysicMaterials/<name>; if nothing is found, the cast yields null
			// and the collider has no physics material.
			PhysicMaterial physicMaterial = Resources.Load(string.Format("PhysicMaterials/{0}", matName)) as PhysicMaterial;
			collider.sharedMesh = combinedMesh;
			collider.sharedMaterial = physicMaterial;
		}
	}
}
