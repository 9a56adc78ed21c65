/*
 * Each Process call sets the wireframe's line width to lineWidth times a non-negative factor that
 * maps speed from minSpeed to standardSpeed onto 0 to 1, optionally clamped.
 */
using UnityEngine;

public class WireframeModWidth : WireframeMod {
	
	public bool modBasedOnSpeed;
	public float minSpeed;
	public float standardSpeed = 100f;
	public float maxWidthMod = 1f;
	public bool useMaxWidthMod;
	public bool useMinWidthMod;
	public float minWidthMod = 0f;

    public WireframeModWidth() {
    }
	
	protected override void Process ()
	{
		// SetLineWidth never changes lineWidth, so the factor does not compound across calls.
		float width = wireframe.lineWidth;
		
		float widthMod = 0f;
		if(modBasedOnSpeed){
			float speed = component.entity.rigidbody.velocity.magnitude;
			// minSpeed 20, standardSpeed 100 and speed 60 give 0.5; without the speed mod the
			// factor stays 0.
			float ratio = (speed-minSpeed)/(standardSpeed-minSpeed);
			widthMod+=ratio;
		}
		widthMod = Mathf.Clamp(widthMod,0,Mathf.Infinity);
		if(useMaxWidthMod){
			widthMod = Mathf.Clamp(widthMod,0,maxWidthMod);
		}
		if(useMinWidthMod){
			widthMod = Mathf.Clamp(widthMod,minWidthMod,Mathf.Infinity);
		}
		width*=widthMod;
		
		wireframe.SetLineWidth(width);
	}
}
