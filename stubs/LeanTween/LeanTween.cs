// Stand-in for LeanTween: local moves and rotations tweened on the frame loop's scaled time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    static int nextId = 1;
    public int id { get; } = nextId++;
    internal GameObject target;
    internal Vector3 from, to;
    internal bool rotation, local = true, easeInOutCubic, loopClamp;
    internal float duration, elapsed;
    internal Action onComplete;

    public LTDescr setEaseInOutCubic() { easeInOutCubic = true; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setLoopClamp() { loopClamp = true; return this; }

    internal bool Step(float dt)
    {
        if (!target) return false;
        elapsed += dt;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        if (easeInOutCubic) t = t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
        var v = Vector3.LerpUnclamped(from, to, t);
        var tr = target.transform;
        if (!rotation) tr.localPosition = v;
        else if (local) tr.localEulerAngles = v;
        else tr.eulerAngles = v;
        if (elapsed < duration) return true;
        // Here onComplete runs at the end of every pass, also on a looping tween; LeanTween itself
        // calls it only when a tween finishes, so never on an endless loop.
        onComplete?.Invoke();
        if (!loopClamp) return false;
        elapsed = 0;
        return true;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    static LTDescr Add(GameObject go, Vector3 from, Vector3 to, float time, bool rotation, bool local)
    {
        if (!runner)
        {
            tweens.Clear();
            var host = new GameObject("~LeanTween");
            DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTween>();
        }
        var d = new LTDescr { target = go, from = from, to = to, duration = time, rotation = rotation, local = local };
        tweens.Add(d);
        return d;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, go.transform.localPosition, to, time, false, true);
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, go.transform.localEulerAngles, to, time, true, true);
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Add(go, go.transform.eulerAngles, to, time, true, false);
    public static void cancel(int id) => tweens.RemoveAll(t => t.id == id);

    void Update()
    {
        foreach (var t in tweens.ToList())
            if (tweens.Contains(t) && !t.Step(Time.deltaTime)) tweens.Remove(t);
    }
}
