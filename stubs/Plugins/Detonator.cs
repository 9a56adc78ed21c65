// Stand-in for the Detonator plugin (explosion effects): keeps the explosion's size, colour and
// duration, which the game scales per impact. Explode() draws nothing here; like the plugin, it
// removes the effect's object destroyTime seconds later (0 keeps it).
using UnityEngine;

public class Detonator : MonoBehaviour
{
    public float size = 10f;
    public Color color = Color.white;
    public float duration = 3f;
    public bool explodeOnStart = true;
    public float destroyTime = 7f;
    public bool exploded;

    void Start()
    {
        if (explodeOnStart) Explode();
    }

    public void Explode()
    {
        exploded = true;
        if (destroyTime > 0f) Destroy(gameObject, destroyTime);
    }
}
