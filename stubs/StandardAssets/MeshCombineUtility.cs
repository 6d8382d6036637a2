// Stand-in for Unity's standard-assets MeshCombineUtility and the sample image effect Grayscale.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>One mesh of every instance's chosen submesh, its vertices moved by the instance's matrix.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			int offset = vertices.Count;
			foreach (Vector3 v in combine.mesh.vertices) vertices.Add(combine.transform.MultiplyPoint(v));
			foreach (int i in combine.mesh.GetTriangles(combine.subMeshIndex)) triangles.Add(i + offset);
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}

namespace UnitySampleAssets.ImageEffects
{
	public class Grayscale : MonoBehaviour
	{
	}
}
