/*
 * Drives a looping AudioSource whose pitch is a base value plus an optional random offset,
 * optionally rescaled every fixed step by the entity rigidbody's speed.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientAudio : EntityComponent {
	[HideInInspector,SerializeField]public bool useRandomPitch;
	/// <summary>
	/// Rolled by RandomisePitch and added by the Pitch setter only while useRandomPitch is set, so
	/// it persists across pitch writes until rerolled.
	/// </summary>
	private float pitchRandomiseAmount;
	[HideInInspector,SerializeField]public bool pitchModifiedBySpeed;
	[HideInInspector,SerializeField]private float volumeBase = 1;
	[SerializeField,HideInInspector]public float pitchBase = 1;
	[SerializeField,HideInInspector]private float pitchRandomiseAmountMax = 0.2f;
	[SerializeField,HideInInspector]public float standardSpeed = 10;
	
	public float VolumeBase{
		set{
			if(volumeBase != value){
				Volume = value;
			}
			volumeBase = value;
		}
		get{return volumeBase;}
	}
	public float Volume{
		set{audio.volume = value;}
		get{return audio.volume;}
	}
	public float PitchBase{
		set{
			if(pitchBase != value){
				Pitch = value;
			}
			pitchBase = value;
		}
		get{return pitchBase;}
	}
	public float Pitch{
		set{
			float tmpPitch = value;
			
			if(useRandomPitch){
				tmpPitch += pitchRandomiseAmount;
			}
			
			audio.pitch = tmpPitch;
		}
		get{return audio.pitch;}
	}
	public float PitchRandomiseAmountMax{
		set{
			if(pitchRandomiseAmountMax != value){
				pitchRandomiseAmountMax = value;
				RandomisePitch();
			}else{
				pitchRandomiseAmountMax = value;
			}
		}
		get{return pitchRandomiseAmountMax;}
	}
	
	protected override void Setup() {
		audio.loop = true;
	}
	
	public override void OnEnable() {
		base.OnEnable();
		if(useRandomPitch){
			RandomisePitch();
		}
	}
	
	protected override void FixedProcess (){
		if(pitchModifiedBySpeed){
			ModifyPitchBySpeed();
		}
	}
	
	protected void RandomisePitch(){ // create/store a small random amount, add to existing pitch
		// With max 0.2 and pitchBase 1.5 the offset falls in -0.3 to 0.3; PitchBase is then
		// reapplied so the new offset takes effect.
		pitchRandomiseAmount = Random.Range(-pitchRandomiseAmountMax * pitchBase, pitchRandomiseAmountMax * pitchBase);
		Pitch = PitchBase;
	}
	protected void ModifyPitchBySpeed(){
		float speed = entity.rigidbody.velocity.magnitude;
		// At speed 5 with standardSpeed 10, pitch becomes half of PitchBase, plus the offset if
		// enabled.
		float speedPercent = speed / standardSpeed;
		
		
		Pitch = PitchBase * speedPercent;
	}
	public void TurnOn(){
		audio.enabled = true;
		// Play is skipped when already playing, so the loop isn't restarted.
		if(audio.isPlaying == false){
			audio.Play();
		}
	}
	public void TurnOff(){
		audio.enabled = false;
	}
}
