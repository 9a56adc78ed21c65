using UnityEngine;

[RequireComponent(typeof(AmbientAudio))]
public class Ambientmod : EntityComponentmod {

	protected AmbientAudio ambient;

    public Ambientmod() {
    }

	/// <summary>
	/// Keeps the component as AmbientAudio so subclasses can read and set its pitch; null if a
	/// different component type is passed.
	/// </summary>
	public override void SetupFromEntityComponent (EntityComponent newComponent) {
		ambient = newComponent as AmbientAudio;
		base.SetupFromEntityComponent (newComponent);
	}
}
