// Stand-in for the iTween tweening library: only the scale tween that the game uses. It runs on
// unscaled time, so it also plays while the game is paused.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        spring
    }

    private Vector3 from, to;
    private float delay, time, clock;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>
    /// After "delay" seconds, scales target to x, y, z over "time" seconds on a spring curve that
    /// overshoots and ends exactly on the target.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.to = new Vector3((float)args["x"], (float)args["y"], (float)args["z"]);
        tween.delay = (float)args["delay"];
        tween.time = (float)args["time"];
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.components.OfType<iTween>())
        {
            Destroy(tween);
        }
    }

    void Update()
    {
        if (clock <= delay)
        {
            from = transform.localScale;
        }
        clock += Time.unscaledDeltaTime;
        float k = Mathf.Clamp01((clock - delay) / time);
        if (k > 0)
        {
            transform.localScale = from + (to - from) * (1 - (1 - k) * (1 - k) * MathF.Cos(3 * MathF.PI * k));
        }
        if (k >= 1)
        {
            Destroy(this);
        }
    }
}
