using UnityEngine;

public class HexWireframe : Wireframe
{
	public float size = 1f;
	public Vector3 center = Vector3.zero;
	public float height = 1.1f;
	float verticalOffset = 0.13f;

    public HexWireframe() {
    }

	/// <summary>
	/// Closed hexagon at z = -height, seven points with the last repeating the first. len is
	/// side·sin 60°, e.g. 0.866 for size 1; every point is shifted by len, by verticalOffset·size and by center.
	/// </summary>
	protected override Vector3[] GetVertices ()
	{
		float side = size;
		float extra = (side*0.5f);
		float len = Mathf.Sin(Mathf.PI/3f)*side;
		Vector3[] vecs = new Vector3[7];
		vecs[0] = new Vector3(0f,extra+side,-height);
		vecs[1] = new Vector3(0f,extra,-height);
		vecs[2] = new Vector3(len,0f,-height);
		vecs[3] = new Vector3(2f*len,extra,-height);
		vecs[4] = new Vector3(2f*len,extra+side,-height);
		vecs[5] = new Vector3(len,2f*side,-height);
		vecs[6] = vecs[0];
		for(int i = 0; i<vecs.Length;i++){
			vecs[i]+=center-new Vector3(len,len,0);
			vecs[i].y -=verticalOffset*size;
		}
		
		return vecs;
	}
}
