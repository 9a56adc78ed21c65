/*
 * Keeps the component it is set up from as a Wireframe, null if the cast fails, for subclasses to
 * adjust.
 */
using UnityEngine;

public class WireframeMod : EntityComponentMod {
	
	protected Wireframe wireframe;

    public WireframeMod() {
    }
	
	public override void SetupFromEntityComponent (EntityComponent newComponent)
	{
		base.SetupFromEntityComponent (newComponent);
		wireframe = newComponent as Wireframe;
	}
}
