/*
 * An entity component whose setup and physics-step hooks are empty, so it adds no behaviour.
 */
using UnityEngine;

public class RendererComponent : EntityComponent {

    public RendererComponent() {
    }


	protected override void Setup ()
	{
		
	}
	protected override void FixedProcess ()
	{
		
	}
}
