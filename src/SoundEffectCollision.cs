/*
 * When collision and firstRigidbody are both set and volumeAffectedByForce is true, PlaySpecific
 * scales the already mutated volume by Mathr.CollisionForce / standardForce, raised to at least
 * minForceMultiplier.
 */
using UnityEngine;

public class SoundEffectCollision : SoundEffect
{
	[SerializeField]
	public float		standardForce = 20f;
    [SerializeField]
    public float minForceMultiplier = 0.2f;
    [SerializeField]
    public bool         volumeAffectedByForce = false;
    public Collision    collision;
    public Rigidbody    firstRigidbody;

	protected override void PlaySpecific ()
	{
        if (collision != null && firstRigidbody != null)
        {
            float collisionForce = Mathr.CollisionForce(collision, firstRigidbody);
            if (volumeAffectedByForce)
            {
                AffectVolumeByForce(collisionForce);
            }
        }
	}

    protected void AffectVolumeByForce(float collisionForce)
    {
        // Example: force 2 / 20 = 0.1, which is raised to 0.2, so volume 1 plays at 0.2.
        float multiplier = collisionForce / standardForce;
        if (multiplier < minForceMultiplier)
        {
            multiplier = minForceMultiplier;
        }
        Volume *= multiplier;
    }
}
