/*
 * Gives a wireframe outline of one face of a box: the four corners of the rectangle at z =
 * center.z − size.z/2 in local space, closed by repeating the first corner.
 */
using UnityEngine;

public class BoxWireframe : Wireframe {
	
	public Vector3 size = new Vector3(1f,1f,1.1f);
	public Vector3 center = new Vector3(0f,0f,0f);

    public BoxWireframe() {
    }

	protected override Vector3[] GetVertices ()
	{
		// The order is bottom-left, bottom-right, top-right, top-left, then bottom-left again;
		// with the default size the face lies at z = -0.55.
		Vector3[] positions = new Vector3[5];
		
		Vector3 position = center;
		position.x -= size.x/2f;
		position.z -= size.z/2f;
		position.y -= size.y/2f;
		positions[0] = position;
		
		position = center;
		position.x += size.x/2f;
		position.z -= size.z/2f;
		position.y -= size.y/2f;
		positions[1] = position;
		
		position = center;
		position.x += size.x/2f;
		position.z -= size.z/2f;
		position.y += size.y/2f;
		positions[2] = position;
		
		position = center;
		position.x -= size.x/2f;
		position.z -= size.z/2f;
		position.y += size.y/2f;
		positions[3] = position;
		
		position = center;
		position.x -= size.x/2f;
		position.z -= size.z/2f;
		position.y -= size.y/2f;
		positions[4] = position;
		
		return positions;
	}
}
