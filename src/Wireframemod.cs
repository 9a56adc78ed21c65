using UnityEngine;

public class Wireframemod : EntityComponentmod {
	
	protected Wireframe wireframe;

    public Wireframemod() {
    }
	
	public override void SetupFromEntityComponent (EntityComponent newComponent)
	{
		base.SetupFromEntityComponent (newComponent);
		wireframe = newComponent as Wireframe;
	}
}
