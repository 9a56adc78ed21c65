// Stand-in for the iTween plugin: one iTween component per tween on the target object. It runs
// FadeTo/FadeFrom (alpha of the named material colour of the renderers and lights under the
// object), ScaleTo/ScaleFrom (localScale) and ValueTo (sends "onupdate" each frame), eased over
// "time" after "delay", then sends "oncomplete" and removes itself. Argument keys are
// case-insensitive. Only the parts the game uses are here.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>The ease types the game names, and iTween's default, easeOutExpo.</summary>
    public enum EaseType { linear, elastic, easeOutSine, easeOutExpo }

    public enum NamedValueColor { _Color, _TintColor }

    enum Kind { Fade, Scale, Value }

    Kind kind;
    bool from, running, done;
    Hashtable args;
    float time, delay, elapsed;
    Func<float, float> ease;
    readonly List<Action<float>> appliers = new List<Action<float>>();

    // ---- public API ----

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        // An odd trailing argument is dropped here without notice, while iTween's own Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, false); }
    public static void FadeFrom(GameObject target, float alpha, float time) { FadeFrom(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, true); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
    public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }

    /// <summary>Ends every tween on target (not on its children) without sending oncomplete.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.End();
    }

    /// <summary>Eases current toward target: current + (target - current) * speed * Time.deltaTime.</summary>
    public static float FloatUpdate(float current, float target, float speed)
    {
        return current + (target - current) * speed * Time.deltaTime;
    }

    /// <summary>A gizmo in the editor; draws nothing here.</summary>
    public static void DrawLine(Vector3[] line, Color color) { }

    /// <summary>The easing curve for an EaseType or its name (any case); maps 0..1 to 0..1.</summary>
    public static Func<float, float> Ease(object easeType)
    {
        switch ((easeType == null ? "easeOutExpo" : easeType.ToString()).ToLowerInvariant())
        {
            case "linear": return t => t;
            case "easeoutsine": return t => (float)Math.Sin(t * Math.PI / 2);
            case "easeoutexpo": return t => t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case "elastic": // period 0.3: overshoots, then settles at 1 in a decaying wave
                return t => t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3)) + 1f;
        }
        throw new ArgumentException("iTween: unknown ease type " + easeType);
    }

    // ---- the running tween ----

    static void Launch(GameObject target, Hashtable source, Kind kind, bool from)
    {
        Hashtable a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in source) a[e.Key] = e.Value; // a copy: callers reuse their table
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.from = from;
        t.args = a;
        t.time = a["time"] != null ? Convert.ToSingle(a["time"]) : 1f;
        t.delay = a["delay"] != null ? Convert.ToSingle(a["delay"]) : 0f;
        t.ease = Ease(a["easetype"]);
        if (t.delay <= 0f) t.Begin();
    }

    void Update()
    {
        if (done) return;
        elapsed += Time.deltaTime;
        if (!running)
        {
            if (elapsed < delay) return;
            elapsed -= delay;
            Begin();
            if (done) return;
        }
        if (elapsed >= time) Finish();
        else Apply(ease(elapsed / time));
    }

    // Reads the start values, stops an older running tween of the same kind, applies the start.
    void Begin()
    {
        running = true;
        if (kind != Kind.Value)
            foreach (iTween o in GetComponents<iTween>())
                if (o != this && o.running && o.kind == kind) o.End();

        if (kind == Kind.Fade)
        {
            float alpha = Convert.ToSingle(args["alpha"] ?? args["amount"] ?? 0f);
            string name = args["namedcolorvalue"] != null ? args["namedcolorvalue"].ToString() : "_Color";
            bool children = args["includechildren"] == null || (bool)args["includechildren"];
            Renderer[] renderers = children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>();
            foreach (Renderer r in renderers)
                foreach (Material m in r.materials.Length > 0 ? r.materials : new[] { r.material })
                {
                    if (m == null || !m.HasProperty(name)) continue;
                    Material mat = m;
                    float a0 = mat.GetColor(name).a, a1 = alpha;
                    if (from) { a1 = a0; a0 = alpha; }
                    appliers.Add(p => { Color c = mat.GetColor(name); c.a = a0 + (a1 - a0) * p; mat.SetColor(name, c); });
                }
            Light[] lights = children ? GetComponentsInChildren<Light>() : GetComponents<Light>();
            foreach (Light l in lights)
            {
                Light light = l;
                float a0 = light.color.a, a1 = alpha;
                if (from) { a1 = a0; a0 = alpha; }
                appliers.Add(p => { Color c = light.color; c.a = a0 + (a1 - a0) * p; light.color = c; });
            }
        }
        else if (kind == Kind.Scale)
        {
            Vector3 s0 = transform.localScale, s1 = s0;
            object s = args["scale"];
            if (s is Vector3) s1 = (Vector3)s;
            else if (s is Transform) s1 = ((Transform)s).localScale;
            if (args["x"] != null) s1.x = Convert.ToSingle(args["x"]);
            if (args["y"] != null) s1.y = Convert.ToSingle(args["y"]);
            if (args["z"] != null) s1.z = Convert.ToSingle(args["z"]);
            if (from) { Vector3 x = s0; s0 = s1; s1 = x; }
            appliers.Add(p => transform.localScale = s0 + (s1 - s0) * p);
        }
        else
        {
            object v0 = args["from"], v1 = args["to"];
            string message = args["onupdate"] as string;
            GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
            appliers.Add(p =>
            {
                object v;
                if (v0 is Vector3) v = (Vector3)v0 + ((Vector3)v1 - (Vector3)v0) * p;
                else if (v0 is Color) v = (Color)v0 + ((Color)v1 - (Color)v0) * p;
                else { float f0 = Convert.ToSingle(v0), f1 = Convert.ToSingle(v1); v = f0 + (f1 - f0) * p; }
                if (!string.IsNullOrEmpty(message)) receiver.SendMessage(message, v, SendMessageOptions.DontRequireReceiver);
            });
        }
        Apply(0f);
        if (time <= 0f) Finish();
    }

    void Apply(float p)
    {
        foreach (Action<float> a in appliers) a(p);
    }

    void Finish()
    {
        Apply(1f);
        End();
        string message = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(message)) return;
        GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
        if (args.Contains("oncompleteparams"))
            receiver.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    void End()
    {
        if (done) return;
        done = true;
        running = false;
        Destroy(this);
    }
}
