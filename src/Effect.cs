/*
 * Spawns short-lived gameplay effects from static helpers. SoundEffect builds a GameObject
 * carrying an AudioSource and a SoundEffect component, fills missing entries of the caller's
 * Hashtable with defaults, can rescale volume and pitch from a collision's force, copies the
 * values onto the components and starts playback. EmitObjects and CollisionParticles set up
 * emitter and particle prefabs; the latter scales particle settings by collision force measured
 * against a standard force. The other helpers detach trails, instantiate entities and text,
 * evaluate the curve-driven fades that SoundEffect uses, and toggle renderer visibility or alpha
 * across a hierarchy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Effect
{
    /// <summary>
    /// SoundEffect falls back to these values when its Hashtable lacks the matching key, so
    /// changing them affects every later call that omits that key.
    /// </summary>
    public static int    defaultAudioPriority   = 128;
    public static float  defaultAudioPanLevel   = 0.75f;
    public static float  defaultAudioMinDistance= 1f;
    public static float  defaultAudioMaxDistance= 40f;
    /// <summary>
    /// This field has no initializer, so it holds the enum's zero value until something assigns it.
    /// </summary>
    public static AudioRolloffMode defaultAudioRolloffMode;

    /// <summary>
    /// These running collision-force statistics change only in SoundEffect calls whose args contain
    /// "debugForce" set to true, and nothing here resets them.
    /// </summary>
    public static float debugForceHighest = 0;
    public static int debugForceCount = 0;
    public static float debugForceTotal = 0;
    public static float debugForceAverage = 0;

    /// <summary>
    /// Chooses one clip at random with equal odds. The int overload of Random.Range excludes its
    /// upper bound, so the index runs from 0 to Length - 1, and the array must hold at least one
    /// clip.
    /// </summary>
    public static SoundEffect SoundEffect(AudioClip[] audioClips, Hashtable args)
    {
        int randomIndex = Random.Range (0, audioClips.Length);
        return Effect.SoundEffect (audioClips [randomIndex], args);
    }

    /// <summary>
    /// Every value read back from args is unboxed with an exact cast, so callers must box the
    /// expected type: passing "volume" as the int 1 instead of 1f throws InvalidCastException, and
    /// so would a float "priority".
    /// </summary>
    public static SoundEffect SoundEffect (AudioClip audioClip, Hashtable args)
    {
        GameObject gameObject = new GameObject ("SoundEffect");
        AudioSource	 audioSource = gameObject.AddComponent<AudioSource>();
        SoundEffect soundEffect = gameObject.AddComponent<SoundEffect>();
		
		//Deal with default args
        if (!args.Contains ("position"))
        {
            // Defaults are added to the caller's own Hashtable, so after the call it holds every
            // key. Entries overwritten below, such as "position", "volume" and "pitch", also stay
            // changed if the table is reused.
            args.Add("position", Vector3.zero);
        }
        if (!args.Contains ("volume"))
        {
            args.Add ("volume", 1f);
        }
        if (!args.Contains ("volumeMutate"))
        {
            args.Add ("volumeMutate", 0f);
        }
        if (!args.Contains ("pitch"))
        {
            args.Add ("pitch", 1f);
        }
        if (!args.Contains ("pitchMutate"))
        {
            args.Add ("pitchMutate", 0f);
        }
        if (!args.Contains ("priority"))
        {
            args.Add ("priority", defaultAudioPriority);
        }
        if (!args.Contains ("panLevel"))
        {
            args.Add ("panLevel", defaultAudioPanLevel);
        }
        if (!args.Contains ("minDistance"))
        {
            args.Add ("minDistance", defaultAudioMinDistance);
        }
        if (!args.Contains ("maxDistance"))
        {
            args.Add ("maxDistance", defaultAudioMaxDistance);
        }
        if (!args.Contains ("rolloffMode"))
        {
            // This value is read back through an int cast, which accepts either a boxed
            // AudioRolloffMode or a boxed int, because a boxed enum unboxes to its underlying
            // type.
            args.Add ("rolloffMode", defaultAudioRolloffMode);
        }

		//Collision-specific args
        if (args.Contains("collision"))
        {
            // The collision branch also reads "thisRigidbody", which gets no default here. It
            // scales volume or pitch only when "collisionVolume" or "collisionPitch" is true.
            if (!args.Contains ("collisionStandardForce"))
            {
                Debug.Log ("No collisionStandardForce");
                // With a standard force of 1, the multiplier below equals the raw force, so the
                // log marks the missing key.
                args.Add ("collisionStandardForce", 1f);
            }
            if (!args.Contains ("collisionVolume"))
            {
                args.Add ("collisionVolume", false);
            }
            if (!args.Contains ("collisionPitch"))
            {
                args.Add ("collisionPitch", false);
            }

            Collision collision = (Collision)args["collision"];
            Rigidbody rigidbody = (Rigidbody)args["thisRigidbody"];
            // Computed once and used by the debug statistics and by both scaling branches.
            float collisionForce = Mathr.CollisionForce(collision, rigidbody);
            if (args.Contains("debugForce"))
            {
                if ((bool)args["debugForce"] == true)
                {
                    if (collisionForce > debugForceHighest)
                    {
                        debugForceHighest = collisionForce;
                    }
                    debugForceCount ++;
                    debugForceTotal += collisionForce;
                    // Example: forces 10 and 30 give count 2, total 40, average 20 and highest 30.
                    debugForceAverage = debugForceTotal / debugForceCount;
                }
            }

            float standardForce = (float)args["collisionStandardForce"];
            // The first contact point replaces any "position" the caller passed, so the collision
            // must carry at least one contact.
            args["position"] = collision.contacts[0].point;

            // Each enabled branch assigns the multiplier before it is used. A per-property force
            // key overrides the shared standard force, for that property only.
            float multiplier;
            if ((bool)args["collisionVolume"])
            {
                if (args.Contains("collisionVolumeForce"))
                {
                    multiplier = collisionForce / (float)args["collisionVolumeForce"];
                } else
                {
                    // Example: force 30 against a standard of 20 gives 1.5, so volume 1 becomes
                    // 1.5. There is no clamp, so weak hits can push volume toward 0 and hard hits
                    // push it past 1.
                    multiplier = collisionForce / standardForce;
                }
                args["volume"] = (float)args["volume"] * multiplier;
            }

            if ((bool)args["collisionPitch"])
            {
                if (args.Contains("collisionPitchForce"))
                {
                    multiplier = collisionForce / (float)args["collisionPitchForce"];
                } else
                {
                    multiplier = collisionForce / standardForce;
                }
                // Pitch uses the same ratio, so with the same numbers pitch 1 becomes 1.5.
                args["pitch"] = (float)args["pitch"] * multiplier;
            }
        }

		//Set Args
        gameObject.transform.position = (Vector3)args["position"];
        // The parent is set after the world position, and assigning transform.parent keeps that
        // world position.
        if (args.Contains("parent"))
        {
            gameObject.transform.parent = (Transform)args["parent"];
        }

        audioSource.clip = audioClip;
        audioSource.priority = (int)args["priority"];
        audioSource.minDistance = (float)args["minDistance"];
        audioSource.maxDistance = (float)args["maxDistance"];
        audioSource.rolloffMode = (AudioRolloffMode)(int)args["rolloffMode"];
        // Unless the caller supplies a doppler level, the AudioSource keeps its own default.
        if (args.Contains ("dopplerLevel"))
        {
            audioSource.dopplerLevel = (float)args["dopplerLevel"];
        }

        // These property setters write to the AudioSource at once, and VolumeMutate and
        // PitchMutate each roll a random offset. Play below reapplies the bases and rolls fresh
        // offsets, so only its results are heard.
        soundEffect.VolumeBase = (float)args["volume"];
        soundEffect.VolumeMutate = (float)args["volumeMutate"];
        soundEffect.PitchBase = (float)args["pitch"];
        soundEffect.PitchMutate = (float)args["pitchMutate"];
        soundEffect.PanLevelBase = (float)args["panLevel"];

        // Only a "panLevelFade" target turns on the pan fade. Without "panLevelCurve", the
        // component's default linear curve is used.
        if (args.Contains ("panLevelFade"))
        {
            soundEffect.usePanLevelFade = true;
            soundEffect.panLevelFade = (float)args["panLevelFade"];
            if (args.Contains ("panLevelCurve"))
            {
                soundEffect.panLevelCurve = (AnimationCurve)args["panLevelCurve"];
            }
        }

        soundEffect.Play();
        return soundEffect;
    }

    /// <summary>
    /// Every key is optional. Unlike SoundEffect, this method only reads the table, so absent keys
    /// leave the ObjectEmitter's own field values in place, and the emitter stays at the origin
    /// unless "position" is given.
    /// </summary>
    public static ObjectEmitter EmitObjects(GameObject gameObject, Hashtable args)
    {
        ObjectEmitter objectEmitter = new GameObject("ObjectEmitter").AddComponent<ObjectEmitter>();
        objectEmitter.objectToEmit = gameObject;

        if (args.Contains("position"))
        {
            objectEmitter.transform.position = (Vector3)args["position"];
        }
        if (args.Contains("emit"))
        {
            objectEmitter.emit = (bool)args["emit"];
        }
        if (args.Contains("oneShot"))
        {
            objectEmitter.oneShot = (bool)args["oneShot"];
        }
        if (args.Contains("autodestruct"))
        {
            objectEmitter.autodestruct = (bool)args["autodestruct"];
        }
        if (args.Contains("minSize"))
        {
            objectEmitter.minSize = (float)args["minSize"];
        }
        if (args.Contains("maxSize"))
        {
            objectEmitter.maxSize = (float)args["maxSize"];
        }
        if (args.Contains("minEmission"))
        {
            objectEmitter.minEmission = (float)args["minEmission"];
        }
        if (args.Contains("maxEmission"))
        {
            objectEmitter.maxEmission = (float)args["maxEmission"];
        }
        if (args.Contains ("worldVelocity"))
        {
            objectEmitter.worldVelocity = (Vector3)args["worldVelocity"];
        }
        if (args.Contains ("randomVelocity"))
        {
            objectEmitter.randomVelocity = (Vector3)args["randomVelocity"];
        }
        if (args.Contains("randomOrientation"))
        {
            objectEmitter.randomOrientation = (bool)args["randomOrientation"];
        }
        if (args.Contains ("angularVelocity"))
        {
            objectEmitter.angularVelocity = (Vector3)args["angularVelocity"];
        }
        if (args.Contains ("randomAngularVelocity"))
        {
            objectEmitter.randomAngularVelocity = (Vector3)args["randomAngularVelocity"];
        }
        if (args.Contains ("emitterVelocityScale"))
        {
            objectEmitter.emitterVelocityScale = (float)args["emitterVelocityScale"];
        }
        if (args.Contains ("ellipsoid"))
        {
            objectEmitter.ellipsoid = (Vector3)args["ellipsoid"];
        }

        return objectEmitter;
    }

    /// <summary>
    /// Takes the point and the force from the collision, sets the point's z to zOffset so the
    /// effect spawns on that plane, and passes both to the overload below.
    /// </summary>
    public static void CollisionParticles(Collision collision, Rigidbody thisRigidbody, Transform prefab,
                                          float zOffset, float standardForce, float minForceMultiplier,
                                          bool affectSize, bool affectEnergy, bool affectEmission, bool affectRndVelocity, bool affectRndForce,
                                          bool affectDetonatorAlpha, bool affectDetonatorSize, bool affectDetonatorDuration)
    {
        Vector3 collisionPoint = Mathr.GetCollisionPoint(collision, thisRigidbody);
        collisionPoint.z = zOffset;
        float collisionForce = Mathr.CollisionForce(collision, thisRigidbody);
        CollisionParticles(collisionPoint, collisionForce, prefab, zOffset, standardForce, minForceMultiplier, affectSize, affectEnergy, affectEmission, affectRndVelocity, affectRndForce, affectDetonatorAlpha, affectDetonatorSize, affectDetonatorDuration);
    }

    /// <summary>
    /// Each flag multiplies the matching setting on the spawned copy, not on the prefab, by force /
    /// standardForce raised to at least minForceMultiplier. Components that are absent are skipped.
    /// </summary>
    public static void CollisionParticles(Vector3 collisionPoint, float collisionForce, Transform prefab, 
                                          float zOffset, float standardForce, float minForceMultiplier,
                                          bool affectSize, bool affectEnergy, bool affectEmission, bool affectRndVelocity, bool affectRndForce,
                                          bool affectDetonatorAlpha, bool affectDetonatorSize, bool affectDetonatorDuration)
    {
        Transform fx = (Transform)Transform.Instantiate(prefab, collisionPoint, prefab.transform.rotation);
        // GetComponentInChildren searches the instance and its descendants and returns the first
        // match, so only one emitter, one animator and one detonator are scaled.
        ParticleEmitter emitter = fx.GetComponentInChildren<ParticleEmitter>();
        ParticleAnimator animator = fx.GetComponentInChildren<ParticleAnimator>();
        Detonator detonator = fx.GetComponentInChildren<Detonator>();

        float multiplier = collisionForce / standardForce;
        // Example: force 2 against a standard of 20 gives 0.1, which is lifted to a minimum of
        // 0.2; force 40 gives 2, since there is no upper cap.
        if (multiplier < minForceMultiplier)
        {
            multiplier = minForceMultiplier;
        }

        if (emitter != null)
        {
            if (affectSize)
            {
                emitter.minSize *= multiplier;
                emitter.maxSize *= multiplier;
            }
            if (affectEnergy)
            {
                emitter.minEnergy *= multiplier;
                emitter.maxEnergy *= multiplier;
            }
            if (affectEmission)
            {
                emitter.minEmission *= multiplier;
                emitter.maxEmission *= multiplier;
            }
            if (affectRndVelocity)
            {
                emitter.rndVelocity *= multiplier;
            }
        }
        
        if (animator != null)
        {
            if (affectRndForce)
            {
                animator.rndForce *= multiplier;
            }
        }

        if (detonator != null)
        {
            if (affectDetonatorAlpha)
            {
                detonator.color.a *= multiplier;
            }
            if (affectDetonatorSize)
            {
                detonator.size *= multiplier;
            }
            if (affectDetonatorDuration)
            {
                detonator.duration *= multiplier;
            }
        }
    }

    /// <summary>
    /// Frees the first TrailRenderer under transform, so its drawn trail stays in the world instead
    /// of following the owner or being destroyed with it.
    /// </summary>
    public static void DetachTrailRenderer(Transform transform, bool replaceWithNew)
    {
        TrailRenderer trail = transform.GetComponentInChildren<TrailRenderer>();
        if (trail != null)
        {
            // The trail is left attached if its object carries an EntityController or a Rigidbody,
            // because unparenting would pull that object out of the hierarchy as well.
            if (trail.GetComponent<EntityController>() == null && trail.rigidbody == null)
            {
                if (replaceWithNew)
                {
                    // The clone copies the trail's whole GameObject and is attached to the same
                    // parent before the original is unparented. It sits at local position zero
                    // rather than at the original's offset.
                    TrailRenderer newTrail = Object.Instantiate(trail) as TrailRenderer;
                    newTrail.name = "Trail";
                    newTrail.transform.parent = trail.transform.parent;
                    newTrail.transform.localPosition = Vector3.zero;
                }
                trail.transform.parent = null;
                // The detached trail gets a TimedDestroyer set up with the trail's own time.
                TimedDestroyer timedDestroyer = trail.gameObject.AddComponent<TimedDestroyer>();
                timedDestroyer.Setup(trail.time);
            }
            else
            {
                Debug.Log("Could not remove trail.");
            }
        }
    }

    public static EntityController InstantiateEntity(EntityController prefab, Vector3 position, bool randomOrientation = true)
    {
        // The prefab is an EntityController, so the copy of its GameObject carries one too and
        // GetComponent finds it.
        return InstantiateObject(prefab.gameObject, position, randomOrientation).GetComponent<EntityController>();
    }

    public static GameObject InstantiateObject(GameObject prefab, Vector3 position, bool randomOrientation)
    {
        GameObject instance = (GameObject)Object.Instantiate(prefab, position, prefab.transform.rotation);
        // Resetting the name drops the "(Clone)" suffix that Unity appends.
        instance.name = prefab.name;
        if (randomOrientation)
        {
            // The int Random.Range yields whole degrees from 0 to 359, applied as a spin about the
            // z axis on top of the prefab's rotation.
            instance.transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
        }
        return instance;
    }

    public static List<EntityController> InstantiateEntityWithinCircle(EntityController prefabEntity, Vector3 centrePoint, int number, float minRange, float maxRange, bool randomOrientation)
    {
        List<EntityController> entityList = new List<EntityController>();
        // Each entity gets its own offset from Mathr.RandomPositionInCircle with the given ranges.
        // A number of zero or less returns an empty list.
        for (int i = 0; i < number; i ++)
        {
            entityList.Add(InstantiateEntity(prefabEntity, centrePoint + Mathr.RandomPositionInCircle(minRange, maxRange), randomOrientation));
        }
        return entityList;
    }

    public static TextMesh InstantiateText(TextMesh prefab, Vector3 position, string text)
    {
        // A fresh table is built here, so the defaults the full overload fills in never reach the
        // caller's state.
        Hashtable args = new Hashtable();
        args["position"] = position;
        args["text"] = text;
        TextMesh textMesh = InstantiateText(prefab, args);
        return textMesh;
    }

    public static TextMesh InstantiateText(TextMesh prefab, Vector3 position, string text, float fadeTime)
    {
        Hashtable args = new Hashtable();
        args["position"] = position;
        args["text"] = text;
        args["fadeTime"] = fadeTime;
        TextMesh textMesh = InstantiateText(prefab, args);
        return textMesh;
    }

    /// <summary>
    /// Like SoundEffect, this fills defaults into the caller's table and unboxes with exact casts,
    /// so "fontSize" must be a boxed int and "fadeTime" a boxed float.
    /// </summary>
    public static TextMesh InstantiateText(TextMesh prefab, Hashtable args)
    {
        if (!args.Contains("position"))
        {
            args.Add("position", Vector3.zero);
        }

        if (!args.Contains("text"))
        {
            args.Add("text", "no text specified");
        }

        TextMesh textMesh = (TextMesh)Object.Instantiate(prefab, (Vector3)args["position"], prefab.transform.rotation);
        textMesh.name = prefab.name;
        textMesh.text = (string)args["text"];
        if (args.Contains("fontSize"))
        {
            textMesh.fontSize = (int)args["fontSize"];
        }

        if (args.Contains("fadeTime"))
        {
            // The fade time goes into the "time" value of every iTweenEvent on the text and into
            // its TimedDestroyer, so the prefab must carry a TimedDestroyer whenever "fadeTime" is
            // given.
            iTweenEvent[] tweens = textMesh.GetComponents<iTweenEvent>();
            foreach (iTweenEvent tween in tweens)
            {
                tween.Values["time"] = (float)args["fadeTime"];
            }
            TimedDestroyer td = textMesh.GetComponent<TimedDestroyer>();
            td.defaultValue = (float)args["fadeTime"];
        }
		
		return textMesh;
    }

    /// <summary>
    /// Moves from baseValue toward targetValue, weighting the difference by the curve sampled at
    /// currentTime / maxTime, so maxTime must be nonzero. Example: base 0.75, target 0 and time 1
    /// of 2 on a linear 0-to-1 curve give 0.75 + (-0.75 × 0.5) = 0.375.
    /// </summary>
    public static float EvaluateFade (float baseValue, float targetValue, AnimationCurve curve, float currentTime, float maxTime)
    {
        float change = baseValue - targetValue;
        // Negating turns the difference into targetValue - baseValue, the distance left to travel.
        change = -change;
        float multiplier = curve.Evaluate (currentTime / maxTime);
        return baseValue + (change * multiplier);
    }

    public static void ShowMesh(Transform parent, bool show)
    {
        // GetComponentsInChildren includes the parent's own renderer, but by default it skips
        // inactive objects.
        MeshRenderer[] meshes = parent.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mesh in meshes)
        {
            mesh.enabled = show;
        }
    }

    public static void SetRendererAlpha(GameObject obj, float alpha)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        Material material;
        Color color;
        foreach (Renderer rend in renderers)
        {
            // Reading Renderer.material gives this renderer its own material instance, so other
            // objects that share the asset are unaffected.
            material = rend.material;
            // Both _Color and _TintColor are handled, and a material with neither property keeps
            // its colour.
            if (material.HasProperty("_Color"))
            {
                color = material.GetColor("_Color");
                color.a = alpha;
                material.SetColor("_Color", color);
            }
            if (material.HasProperty("_TintColor"))
            {
                color = material.GetColor("_TintColor");
                color.a = alpha;
                material.SetColor("_TintColor", color);
            }
            rend.material = material;
        }
    }

    public static void ShowLines(Transform parent, bool show)
    {
        LineRenderer[] lines = parent.GetComponentsInChildren<LineRenderer>();
        foreach (LineRenderer line in lines)
        {
            line.enabled = show;
        }
    }

    /// <summary>
    /// Toggles mesh and line renderers only; other renderer types, such as trails or particles, are
    /// left as they are.
    /// </summary>
    public static void ShowEverything(Transform parent, bool show)
    {
        ShowMesh(parent, show);
        ShowLines(parent, show);
    }
}
