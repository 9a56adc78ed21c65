using UnityEngine;

/// <summary>
/// Keeps this object's mesh a flat ring in the xy plane, from innerRadius out to outerRadius,
/// and builds it again whenever either radius changes.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
public class BuildCircleMesh : MonoBehaviour {
	public float innerRadius = 0f;
	public float outerRadius = 1f;
	public int segments = 32;

	float builtInner = -1f;
	float builtOuter = -1f;

	void Update () {
		if (innerRadius != builtInner || outerRadius != builtOuter) {
			Build();
		}
	}

	void Build () {
		Vector3[] vertices = new Vector3[segments * 2];
		int[] triangles = new int[segments * 6];
		for (int i = 0; i < segments; i++) {
			float angle = i * Mathf.PI * 2f / segments;
			Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);
			vertices[i * 2] = direction * innerRadius;
			vertices[i * 2 + 1] = direction * outerRadius;

			int next = ((i + 1) % segments) * 2;
			triangles[i * 6] = i * 2;
			triangles[i * 6 + 1] = next;
			triangles[i * 6 + 2] = i * 2 + 1;
			triangles[i * 6 + 3] = next;
			triangles[i * 6 + 4] = next + 1;
			triangles[i * 6 + 5] = i * 2 + 1;
		}

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();

		builtInner = innerRadius;
		builtOuter = outerRadius;
	}
}
