/*
 * Draws a two-point line beam between this emitter and a paired emitter at beamDest, and reports
 * on, off and obstacle hits to the entity through broadcast messages. Setup finds the partner,
 * either on beamDest itself or among its children whose own beamDest is unset or points back here,
 * then calls SetOtherEmitter on it so the two point at each other. Only one of the pair gets a
 * LineRenderer, and TurnOn and TurnOff switch both ends. While the beam is on, FixedProcess
 * refreshes the line every physics step.
 */
using UnityEngine;

public class BeamEmitter : EntityComponent
{
	public enum State{None,On,Off};

	public Transform beamDest;
	public  float beamWidth;
	public  Material beamMaterial;
	public bool detectObstacles = false;
	LineRenderer lineRenderer;
	BeamEmitter otherEmitter;
	[SerializeField]
	bool beamOn=true;

	protected override void Setup(){
		// A partner already linked by the other side's SetOtherEmitter has otherEmitter set and
		// skips pairing here.
		if(beamDest!=null && otherEmitter ==null){
			otherEmitter = beamDest.GetComponent<BeamEmitter>();
			if(otherEmitter==null){
				BeamEmitter[] emitters = beamDest.GetComponentsInChildren<BeamEmitter>();
				if(emitters.Length>0){
					for(int i = 0;i<emitters.Length;i++){
						// A child counts as the partner only if it has no target yet or already
						// targets this emitter or its entity.
						if(emitters[i].beamDest==null || emitters[i].beamDest==transform || emitters[i].beamDest==entity.transform){
							otherEmitter = emitters[i];
							break;
						}
					}
				}
			}
			if(otherEmitter!=null){
				otherEmitter.SetOtherEmitter(this);
				lineRenderer = GetComponent<LineRenderer>();
				// A renderer is added only when neither end has one, so the beam is drawn once.
				if(lineRenderer==null && !otherEmitter.HasLineRenderer()){
					lineRenderer = gameObject.AddComponent<LineRenderer>();
				}
				if(lineRenderer!=null){
					lineRenderer.SetVertexCount(2);
				}
				UpdateLinePosition();
				// The serialized beamOn picks the starting state, and both ends follow it.
				if(beamOn){
					TurnOn();
				}
				else{
					TurnOff();
				}
			}
		}
	}
	protected override void FixedProcess ()
	{
		if(lineRenderer!=null && beamDest!=null && beamOn){
			UpdateLinePosition();
			if(detectObstacles){
				DetectObstacle();
			}
		}
	}

	void DetectObstacle(){
		RaycastHit rayCastHit = new RaycastHit();
		if(Physics.Linecast(transform.position,beamDest.position,out rayCastHit)){
			entity.BroadcastMessage("BeamBroken",rayCastHit, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void TurnOff(){
		TurnOffEmitter();
		if(otherEmitter!=null){
			otherEmitter.TurnOffEmitter();
		}
		if(entity!=null){
			entity.BroadcastMessage("BeamOff", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void TurnOffEmitter(){
		beamOn=false;
		if(lineRenderer!=null){
			lineRenderer.enabled=false;
		}
	}

	public void TurnOn(){
		TurnOnEmitter();
		if(otherEmitter!=null){
			otherEmitter.TurnOnEmitter();
		}
		if(entity!=null){
			entity.BroadcastMessage("BeamOn", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void TurnOnEmitter(){
		beamOn=true;
		UpdateLinePosition();
		if(lineRenderer!=null){
			lineRenderer.enabled=true;
		}
	}

	public bool HasLineRenderer(){
		if(lineRenderer==null){
			lineRenderer = GetComponent<LineRenderer>();
			if(lineRenderer==null){
				return false;
			}
		}
		return true;
	}

	public void SetOtherEmitter(BeamEmitter newOtherEmitter){
		otherEmitter = newOtherEmitter;
		// Both beamDest fields are set so each end aims at the other's transform.
		otherEmitter.beamDest = transform;
		beamDest = otherEmitter.transform;
	}

	void UpdateLinePosition(){
		if(lineRenderer!=null){
			lineRenderer.SetPosition(0,transform.position);
			lineRenderer.SetPosition(1,beamDest.position);
			lineRenderer.SetWidth(beamWidth,beamWidth);
			lineRenderer.material = beamMaterial;
		}
	}
}
