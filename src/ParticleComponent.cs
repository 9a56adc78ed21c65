/*
 * Makes sure a legacy particle emitter, renderer and animator exist, then each physics step
 * matches emission to the on flag; the renderer and animator hooks are left empty for subclasses.
 */
using UnityEngine;

public class ParticleComponent : EntityComponent {
	
	public bool on = true;
	
	private ParticleAnimator particleAnimator;
	
    public ParticleComponent() {
    }

	protected override void Setup ()
	{
		if(particleEmitter==null){
			gameObject.AddComponent<ParticleEmitter>();
		}
		// This check passes for any Renderer on the object, not only a ParticleRenderer.
		if(renderer==null){
			gameObject.AddComponent<ParticleRenderer>();
		}
		particleAnimator = GetComponent<ParticleAnimator>();
		if(particleAnimator==null){
			gameObject.AddComponent<ParticleAnimator>();
		}
		UpdateEmitter();
		UpdateRenderer();
		UpdateAnimator();
	}
	protected override void FixedProcess ()
	{
		UpdateEmitter();
		UpdateRenderer();
		UpdateAnimator();
	}
	protected virtual void UpdateEmitter(){
		if(on){
			particleEmitter.emit = true;
		}
		else{
			particleEmitter.emit = false;
		}
	}
	protected virtual void UpdateRenderer(){
		
	}
	protected virtual void UpdateAnimator(){
		
	}

	public void TurnOn(){
		if(!on){
			on = true;
		}
	}

	public void TurnOff(){
		if(on){
			on = false;
		}
	}

	public void Emit(){
		particleEmitter.Emit();
	}
}
