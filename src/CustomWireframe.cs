/*
 * Outlines a shape through the positions of the assigned transforms, converted to local space and
 * sent again every physics step so the line follows them.
 */
using UnityEngine;

public class CustomWireframe : Wireframe
{
	public Transform[] vertexObjects;

	protected override Vector3[] GetVertices ()
	{
		if(vertexObjects!=null && vertexObjects.Length>0){
			Vector3[] verts = new Vector3[vertexObjects.Length];
			for(int i = 0;i<verts.Length;i++){
				// A null entry keeps Vector3.zero, this object's local origin.
				if(vertexObjects[i]!=null){
					verts[i] = vertexObjects[i].position;
					verts[i] = transform.InverseTransformPoint(verts[i]);
				}
			}
			return verts;
		}
		return null;
	}
	protected override void FixedProcess(){
		SetLineVertices();
	}
}
