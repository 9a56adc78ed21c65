// Stand-in for the NGUI plugin (the widgets the game uses): UIWidget/UISprite keep a colour and
// alpha, TweenAlpha animates a widget's alpha, UISlider sends its value to a receiver when it
// changes, UIButtonMessage sends its function name when clicked, UIButtonSound keeps its clip.
// Nothing is drawn; input is whatever calls OnClick() or sets sliderValue.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    /// <summary>Sizes the widget to its pixels in NGUI; does nothing here.</summary>
    public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

/// <summary>
/// Animates the alpha of the widget on its own object (or below it) from "from" to "to" over
/// "duration". While enabled it plays in its current direction and switches itself off at the
/// end, as NGUI's tweens do, so a TweenAlpha left enabled plays forward once when it starts.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
    public float from = 1f;
    public float to = 1f;
    public float duration = 1f;
    public int tweenGroup;

    float factor;       // 0 at "from", 1 at "to"
    bool forward = true;
    float ownAlpha = 1f; // used when there is no widget

    UIWidget Widget
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w : GetComponentInChildren<UIWidget>(); }
    }

    public float alpha
    {
        get { UIWidget w = Widget; return w != null ? w.alpha : ownAlpha; }
        set { UIWidget w = Widget; if (w != null) w.alpha = value; else ownAlpha = value; }
    }

    /// <summary>Plays toward "to" (forward) or back toward "from", from where it is now.</summary>
    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    void Update()
    {
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor = Mathf.Clamp01(factor + (forward ? step : -step));
        alpha = from + (to - from) * factor;
        if (factor == (forward ? 1f : 0f)) enabled = false;
    }

    /// <summary>
    /// Tweens go's widget from its current alpha to alpha over duration (at once if 0), with
    /// go's TweenAlpha of group 0 (added if there is none).
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = null; // the object's group-0 tween, else a new one
        foreach (TweenAlpha c in go.GetComponents<TweenAlpha>()) if (c.tweenGroup == 0) { t = c; break; }
        if (t == null) t = go.AddComponent<TweenAlpha>();
        t.from = t.alpha;
        t.to = alpha;
        t.duration = duration;
        t.factor = 0f;
        t.forward = true;
        t.enabled = true;
        if (duration <= 0f)
        {
            t.factor = 1f;
            t.alpha = alpha;
            t.enabled = false;
        }
        return t;
    }
}

/// <summary>
/// Setting sliderValue (kept in 0..1) to a new value sends functionName with the float to
/// eventReceiver, unless the slider is disabled.
/// </summary>
public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == rawValue) return;
            rawValue = v;
            if (enabled && eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>OnClick() sends functionName to target (its own object if target is null) unless disabled.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    public void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Would play audioClip on click; here a click only counts, while enabled.</summary>
public class UIButtonSound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public int timesPlayed;

    public void OnClick()
    {
        if (enabled && audioClip != null) timesPlayed++;
    }
}
