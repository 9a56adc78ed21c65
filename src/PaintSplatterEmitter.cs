/*
 * Scatters copies of a splat prefab onto colliders while emitting. Each physics step, the curve
 * sampled at elapsed/time sets how many splats spawn, scaled by maxEmission. Each splat starts at
 * a curve-scaled distance from the world origin in a random XY direction. It then moves to where a
 * line from behind the main camera hits a collider and is parented there, or it is destroyed if
 * the line misses. Pulse starts a run, and burst mode stops after one step.
 */
using UnityEngine;

public class PaintSplatterEmitter : EntityComponent {

	public Transform splat;
	public AnimationCurve curve;
	public float range = 200f;
	public float time = 10f;
	public float minSize = 1f;
	public float maxSize = 15f;
	public int maxEmission = 100;
	public bool emitAsBurst = true;

	bool emit = false;
	float timeSinceStart = 0f;
	public bool emitOnStart = false;
	protected override void Setup ()
	{
		if(emitOnStart){
			Pulse();
		}
	}

	protected override void FixedProcess ()
	{
		if(emit){
			// A curve value of 0.3 with maxEmission 100 spawns 30 splats this step.
			int numToEmit = (int)(curve.Evaluate(timeSinceStart/time)*maxEmission);
			for(int i = 0;i<numToEmit;i++){
				float rangeRatio = curve.Evaluate(Random.Range(0f,1f));
				//spawn splat
				Transform newSplat = Instantiate(splat) as Transform;
				newSplat.name="Splat "+i;
				
				//set origin
				newSplat.position = new Vector3(0,rangeRatio*range,0);
				//point to a random direction
				float angle = Random.Range(0,360);
				newSplat.RotateAround(Vector3.zero,Vector3.forward,angle);
				//raise
				newSplat.position = new Vector3(newSplat.position.x,newSplat.position.y,10);
				// raycast from behind the camera towards the splat
				Vector3 origin = Camera.main.transform.position;
				origin.z-=1000f;
				RaycastHit hit = new RaycastHit();
				Physics.Linecast(origin,newSplat.position,out hit);
				if(hit.transform!=null){
					newSplat.position = hit.point;
					newSplat.parent = hit.transform;
				}
				else{
					Destroy(newSplat.gameObject);
				}
			}

			if(emitAsBurst){
				emit = false;
			}
			if(timeSinceStart>time){
				emit=false;
			}
			timeSinceStart+=Time.fixedDeltaTime;
		}
	}

	public void Pulse(){
		if(splat!=null){
			emit = true;
			timeSinceStart = 0f;
		}
		else{
			print ("Could not pulse, splat was null");
		}
	}
}
