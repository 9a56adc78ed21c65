/*
 * Stores the component it is set up from as AmbientAudio, null if the cast fails, so subclasses
 * can adjust that sound.
 */
using UnityEngine;

[RequireComponent(typeof(AmbientAudio))]
public class AmbientMod : EntityComponentMod {

	protected AmbientAudio ambient;

    public AmbientMod() {
    }

	public override void SetupFromEntityComponent (EntityComponent newComponent) {
		ambient = newComponent as AmbientAudio;
		base.SetupFromEntityComponent (newComponent);
	}
}
