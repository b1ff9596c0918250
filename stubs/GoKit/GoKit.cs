// Stand-in for the GoKit tween library: the transform.positionTo tweens the game makes, moved in
// scaled time by one hidden runner object, with the completion handler called once at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoTween
{
    internal Transform target;
    internal Vector3 from, to;
    internal float duration, elapsed;
    internal Action<GoTween> onComplete;
    internal bool finished;

    public GoTween setOnCompleteHandler(Action<GoTween> handler)
    {
        onComplete = handler;
        return this;
    }

    /// <summary>Puts the target at the end position.</summary>
    public void complete()
    {
        elapsed = duration;
        if (target != null) target.position = to;
    }

    /// <summary>Stops the tween.</summary>
    public void destroy()
    {
        finished = true;
    }
}

public class Go : MonoBehaviour
{
    static Go runner;
    readonly List<GoTween> tweens = new List<GoTween>();

    internal static GoTween Add(GoTween tween)
    {
        if (runner == null)
        {
            var go = new GameObject("(GoKit)");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<Go>();
        }
        runner.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var t in tweens.ToList())
        {
            if (t.finished || t.target == null)
            {
                tweens.Remove(t);
                continue;
            }
            t.elapsed += Time.deltaTime;
            float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
            t.target.position = Vector3.Lerp(t.from, t.to, k);
            if (k < 1) continue;
            tweens.Remove(t);
            t.onComplete?.Invoke(t);
        }
    }
}

public static class GoKitTweenExtensions
{
    /// <summary>Moves the transform from where it is to the end position over the duration.</summary>
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue) =>
        Go.Add(new GoTween { target = self, from = self.position, to = endValue, duration = duration });
}
