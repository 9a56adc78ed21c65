/*
 * Plays one clip on its AudioSource once, then destroys its own GameObject. Volume and pitch each
 * keep a base value plus a random offset within ±mutate. Play applies the bases, rolls both
 * offsets, runs the PlaySpecific hook that subclasses override, and starts the audio. Update
 * records that playback began, drives an optional pan-level fade across the clip's length through
 * Effect.EvaluateFade, and destroys the object once the clip has stopped.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffect : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    private float volumeBase = 1f;          // Base value of volume
    [SerializeField]
    [HideInInspector]
    public bool usePanLevelFade = false;
    [HideInInspector]
    [SerializeField]
    public float panLevelFade;
    /// <summary>
    /// These hold the current random offset and its bound. Only MutateVolume rolls the offset, and
    /// UpdateVolume adds it to the base.
    /// </summary>
    private float volumeMutateValue = 0f;
    private float volumeMutateMax = 0f;
    [SerializeField]
    [HideInInspector]
    private float pitchBase = 1f;           // Base value of pitch
    private float pitchMutateValue = 0f;
    private float pitchMutateMax = 0f;
    private float panLevelBase = 0f;
    [HideInInspector]
    [SerializeField]
    public AnimationCurve panLevelCurve = AnimationCurve.Linear(0, 0, 1, 1);
    /// <summary>
    /// Guards the auto-destruct, because Update sees a stopped source before Play is first called.
    /// </summary>
    private bool hasPlayed = false;

    public float VolumeBase
    {
        get
        {
            return volumeBase;
        }
        set
        {
            // Writes the raw base to the source only when it changes, without the mutation offset;
            // Play and UpdateVolume add the offset back.
            if (volumeBase != value)
            {
                Volume = value;
            }
            volumeBase = value;
        }
    }

    public float VolumeMutate
    {
        get
        {
            return volumeMutateMax;
        }
        set
        {
            volumeMutateMax = value;
            MutateVolume();
        }
    }

    public float PitchBase
    {
        get
        {
            return pitchBase;
        }
        set
        {
            if (pitchBase != value)
            {
                Pitch = value;
            }
            pitchBase = value;
        }
    }

    public float PitchMutate
    {
        get
        {
            return pitchMutateMax;
        }
        set
        {
            pitchMutateMax = value;
            MutatePitch();
        }
    }

    public float PanLevelBase
    {
        get
        {
            return panLevelBase;
        }
        set
        {
            panLevelBase = value;
            audio.panLevel = value;
        }
    }

    public float Volume
    {
        get
        {
            return audio.volume;
        }
        protected set
        {
            audio.volume = value;
        }
    }

    public float Pitch
    {
        get
        {
            return audio.pitch;
        }
        protected set
        {
            audio.pitch = value;
        }
    }

    /// <summary>
    /// With loop turned off, isPlaying becomes false after one pass, and that is what triggers the
    /// auto-destruct in Update.
    /// </summary>
    public virtual void OnEnable()
    {
        audio.playOnAwake = false;
        audio.loop = false;
    }

	public virtual void Update()
	{
        if (audio.isPlaying)
        {
            hasPlayed = true;
            if (usePanLevelFade)
            {
                // Example: base 0.75, fade target 0 and a linear curve give 0.375 halfway through
                // a 2-second clip.
                audio.panLevel = Effect.EvaluateFade(panLevelBase, panLevelFade, panLevelCurve, audio.time, audio.clip.length);
            }
        }
        else
        {   // Auto-destruct
            if (hasPlayed)
            {
                Destroy(this.gameObject);
            }
        }
    }
		
	public void Play()
	{
        // The bases go first so the mutation adds to them: base 1 with mutate 0.1 gives a volume
        // between 0.9 and 1.1. PlaySpecific runs afterwards, so subclass scaling applies to the
        // mutated value.
        Volume = VolumeBase;
        Pitch = PitchBase;
        MutateVolume();
        MutatePitch();
        PlaySpecific();
		audio.Play();
	}

    protected virtual void PlaySpecific()
    {

    }
	
	protected void MutatePitch()
	{
        // The float Random.Range includes both ends, so a bound of 0 always gives an offset of 0.
        pitchMutateValue = Random.Range(-pitchMutateMax, pitchMutateMax);
        UpdatePitch();
	}
	
	protected void UpdatePitch()
	{   // Use this method for anything that modifies the pitch after the sound effect initial triggers
        // This allows it to be called in a way that does not cause recursion
        Pitch = PitchBase + pitchMutateValue;
	}

    protected void MutateVolume()
    {
        volumeMutateValue = Random.Range(-volumeMutateMax, volumeMutateMax);
        UpdateVolume();
    }

    protected void UpdateVolume()
	{   // Use this method for anything that modifies the volume after the sound effect initial triggers
        // This allows it to be called in a way that does not cause recursion
        Volume = VolumeBase + volumeMutateValue;
    }
}
