/*
 * Each Process call sets the ambient sound's pitch to its base pitch times a factor taken from
 * entity speed, optionally clamped.
 */
using UnityEngine;

public class AmbientModPitch : AmbientMod {

	public float standardSpeed = 100f;
	public float maxPitchMod = 1f;
	public float minPitchMod = 0.1f;
	public bool modBasedOnSpeed;
	public bool useMaxPitchMod;
	public bool useMinPitchMod;

    public AmbientModPitch() {
    }

	protected override void Process () {
		float newPitch = ambient.pitchBase;
		
		// The factor starts at 0, so with no speed mod and no min clamp the pitch is 0; speed 50
		// with standardSpeed 100 gives 0.5.
		float pitchMod = 0f;
		if( modBasedOnSpeed ) {
			float speed = component.entity.rigidbody.velocity.magnitude;
			pitchMod += speed / standardSpeed;
		}

		if( useMaxPitchMod ) {
			pitchMod = Mathf.Clamp( pitchMod, 0f, maxPitchMod );
		}
		if( useMinPitchMod ) {
			pitchMod = Mathf.Clamp( pitchMod, minPitchMod, Mathf.Infinity );
		}
		
		newPitch *= pitchMod;
		
		ambient.Pitch = newPitch;
	}
}
