/*
 * Drives a Light's enabled state and intensity each physics step, with instant on and off, linear
 * fades, and random flicker around the stored target intensity. The public calls only set flags
 * and targets. FixedProcess advances any fade or flicker, then ApplyIntensity forces the steady
 * value when neither is running. transitioning marks a state change for one step, so IsOn reports
 * the previous state until the next FixedProcess clears it.
 */
using UnityEngine;

public class LightComponent : EntityComponent {
	
	[SerializeField][HideInInspector]
	float intensity = 1f;
	[SerializeField][HideInInspector]
	public bool on = true;
	[SerializeField][HideInInspector]
	public bool flickerIndefinitely = false;

	bool transitioning = false;
	bool flicker = false;
	float flickerTime = 0f;
	bool flickerDown = true;
	float flickerVariationBase = 0.1f;

	bool fade = false;
	float fadeFrom = 0f;
	float fadeTo = 1f;
	float fadeTime = 1f;


    public LightComponent() {
    }


	public float Intensity{
		get{ return intensity; }
		// Setup runs first so a Light exists before the value is applied.
		set{ Setup(); intensity = value; ApplyIntensity(); }
	}

	protected override void Setup ()
	{
		if(light==null){
			gameObject.AddComponent<Light>();
		}
	}

	protected override void FixedProcess (){
		if(transitioning){
			transitioning = false;
		}
		if(on || fade){
			light.enabled = true;
		}
		else{
			light.enabled = false;
		}
		
		if(fade){
			float diff = fadeTo-fadeFrom;
			// The rate makes the change take fadeTime seconds; fading 0 to 1 over 2 s adds 0.01
			// per 0.02 s step.
			float ratePerSecond = diff/fadeTime;
			light.intensity += ratePerSecond*Time.fixedDeltaTime;
			
			if(diff>0f){
				if(light.intensity>fadeTo){
					fade=false;
					light.intensity = fadeTo;
				}
			}
			else if(diff<0f){
				// Reaching the target of a downward fade clears fade, so the enabled check above
				// disables the light on the next step.
				if(light.intensity<=fadeTo){
					on = false;
					fade=false;
					light.intensity = fadeTo;
				}
			}
		}
		else if(flicker){
			// Each step adds noise of up to three times 10% of the target, then drifts by 10%
			// toward 0 or back up to the target, reversing direction at each end.
			float randVariation=(flickerVariationBase*intensity);
			light.intensity+=(Random.Range(-(randVariation*3f),(randVariation*3f)));
			if(flickerDown){
				light.intensity-=randVariation;
				if(light.intensity<=0){
					flickerDown=!flickerDown;
				}
			}
			else{
				light.intensity+=randVariation;
				if(light.intensity>=intensity){
					flickerDown=!flickerDown;
				}
			}
			flickerTime-=Time.fixedDeltaTime;
			if(!flickerIndefinitely && flickerTime<=0){
				// After the timer runs out, flicker ends only once the intensity is within 10% of
				// the target or above it, then snaps to the target.
				if(Mathf.Abs( intensity-light.intensity )<intensity*.1f || light.intensity>intensity){
					flicker = false;
					light.intensity = intensity;
				}
			}
		}
		ApplyIntensity();
	}

	void ApplyIntensity(){
		if(on && !flicker && !fade){
			light.intensity = intensity;
		}
		if(!on && !flicker && !fade){
			light.intensity = 0;
		}
	}

	public bool IsOn(){
		if(transitioning){
			return !on;
		}
		else{
			return on;
		}
	}

	public void TurnOff(){
		if(on){
			on = false;
			light.intensity = 0f;
			transitioning = true;
		}
	}

	public void FadeOff( float time ){
		if(on){
			on = false;
			transitioning = true;
			fadeFrom = intensity;
			fadeTo = 0f;
			fadeTime = time;
			fade = true;
		}
	}

	public void TurnOn(){
		if(!on){
			on = true;
			light.intensity = intensity;
			transitioning = true;
		}
	}

	public void FadeOn(float time){
		if(!on){
			on = true;
			transitioning = true;
			fadeFrom = 0f;
			fadeTo = intensity;
			fadeTime = time;
			fade = true;
		}
	}

	public void Flicker(float time){
		flicker = true;
		flickerTime = time;
		// A time of 0 makes the flicker run until FlickerOff.
		if(time==0f){
			flickerIndefinitely = true;
		}
	}

	public void FlickerOff(){
		// The running flicker then ends at its next point near the target instead of stopping at
		// once.
		flickerIndefinitely = false;
		flickerTime = 0f;
	}

	public bool IsFlickering(){
		if(flicker){
			return true;
		}
		return false;
	}
}
