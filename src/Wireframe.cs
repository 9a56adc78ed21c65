/*
 * Base for line-drawn outlines. Subclasses return local-space points from GetVertices, and Setup
 * and SetLineVertices hand them to a LineRenderer kept in local space. The gizmo methods draw the
 * same points in yellow in the editor after converting them to world space. The base returns null,
 * which draws nothing.
 */
using UnityEngine;

public class Wireframe : EntityComponent
{
	public Material lineMaterial;
	public bool alwaysDrawGizmo = true;
	public float lineWidth = 2f;
	LineRenderer lineRenderer;

	void OnDrawGizmos(){
		if(alwaysDrawGizmo){
			Gizmo ();
		}
	}

	void OnDrawGizmosSelected(){
		Gizmo ();
	}

	void Gizmo(){
		if(this.enabled){
			Vector3[] verts = GetVertices();
			if(verts!=null){
				for(int i = 0;i<verts.Length;i++){
					// Gizmo lines need world positions, while the LineRenderer takes the local
					// points unchanged.
					verts[i] = transform.TransformPoint(verts[i]);
				}
				iTween.DrawLine(verts, Color.yellow);
			}
		}
	}

	protected override void Setup ()
	{
		lineRenderer = GetComponent<LineRenderer>();
		if(lineRenderer==null){
			lineRenderer = gameObject.AddComponent<LineRenderer>();
		}
		lineRenderer.enabled = true;
		// Points stay in local space, so the outline moves with this object without being sent
		// again.
		lineRenderer.useWorldSpace = false;
		lineRenderer.SetWidth(lineWidth,lineWidth);
		lineRenderer.material = lineMaterial;
		SetLineVertices();
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
		if(lineRenderer!=null){
			lineRenderer.enabled = false;
		}
	}

	protected virtual Vector3[] GetVertices(){ return null; }
	protected void SetLineVertices(){
		Vector3[] positions = GetVertices();
		
		if(positions!=null){
			lineRenderer.SetVertexCount(positions.Length);
			for(int i = 0; i<positions.Length;i++){
				lineRenderer.SetPosition(i,positions[i]);
			}
		}
	}

	/// <summary>
	/// Does nothing before Setup has created the renderer.
	/// </summary>
	public virtual void SetLineWidth(float newLineWidth){
		if(lineRenderer!=null){
			lineRenderer.SetWidth(newLineWidth,newLineWidth);
		}
	}
}
