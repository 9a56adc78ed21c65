// Stand-in for the iTweenEvent plugin component (iTween's visual editor): a tween set up on an
// object that plays when the object starts. Its arguments are Values; preset ones are kept in
// the serialisable keys/values arrays so they survive Instantiate, and Values is built from them
// on first use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    public enum TweenType { FadeFrom, FadeTo, ScaleFrom, ScaleTo, ValueTo }

    public string tweenName = "";
    public TweenType type = TweenType.FadeTo;
    public bool playAutomatically = true;
    /// <summary>Seconds before the tween starts, added to any "delay" in Values.</summary>
    public float delay;

    /// <summary>
    /// Preset arguments, keys[i] = values[i]. A value reading as a number becomes a float; anything
    /// else stays a string (ease types and colour names may be given by name).
    /// </summary>
    public string[] keys = new string[0];
    public string[] values = new string[0];

    [NonSerialized] Dictionary<string, object> values_;

    /// <summary>The tween's arguments (iTween keys, case-insensitive).</summary>
    public Dictionary<string, object> Values
    {
        get
        {
            if (values_ == null)
            {
                values_ = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < keys.Length && i < values.Length; i++) values_[keys[i]] = Parse(values[i]);
            }
            return values_;
        }
        set { values_ = value; }
    }

    /// <summary>Adds or replaces a preset argument (kept through Instantiate).</summary>
    public void SetPreset(string key, string value)
    {
        int i = Array.IndexOf(keys, key);
        if (i < 0)
        {
            i = keys.Length;
            Array.Resize(ref keys, i + 1);
            Array.Resize(ref values, i + 1);
            keys[i] = key;
        }
        values[i] = value;
        values_ = null;
    }

    void Start()
    {
        if (playAutomatically) Play();
    }

    public void Play()
    {
        Hashtable args = new Hashtable();
        foreach (KeyValuePair<string, object> kv in Values) args[kv.Key] = kv.Value;
        if (delay > 0f) args["delay"] = (args["delay"] != null ? Convert.ToSingle(args["delay"]) : 0f) + delay;
        switch (type)
        {
            case TweenType.FadeFrom: iTween.FadeFrom(gameObject, args); break;
            case TweenType.FadeTo: iTween.FadeTo(gameObject, args); break;
            case TweenType.ScaleFrom: iTween.ScaleFrom(gameObject, args); break;
            case TweenType.ScaleTo: iTween.ScaleTo(gameObject, args); break;
            case TweenType.ValueTo: iTween.ValueTo(gameObject, args); break;
        }
    }

    static object Parse(string s)
    {
        float f;
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : s;
    }
}
