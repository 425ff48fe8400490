/*
 * Runs game components on the engine with the time scale at zero, checking that a GuiAnim slide
 * and a real-seconds coroutine wait both move on unscaled time and stop when done.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in runs the game's components as Unity does.</summary>
public class EngineJobsTests : EngineTest
{
    [Fact]
    public void GuiAnimSlidesToItsHidePositionOnUnscaledTimeWhilePausedAndStops()
    {
        // The object starts at the origin, so the end position equals the offset.
        var anim = Make<GuiAnim>("panel", a => { a.delta = true; a.hideOrDeltaPos = new Vector3(0, -500, 0); });
        Engine.RunFrames(1);
        // After one frame the anim has switched itself off until Hide is called.
        Assert.False(anim.enabled);
        Time.timeScale = 0f;

        anim.Hide();
        Engine.RunSeconds(3f);

        Assert.Equal(new Vector3(0, -500, 0), anim.transform.position);
        Assert.False(anim.enabled);
    }

    class Waiter : MonoBehaviour
    {
        public bool done;
        /// <summary>
        /// done becomes true only after the real-time wait yields back.
        /// </summary>
        public IEnumerator Wait(float seconds) { yield return GalmeLor.WaitForRealSeconds(this, seconds); done = true; }
    }

    [Fact]
    public void RealSecondsWaitEndsAfterItsTimeEvenWithTimeStopped()
    {
        var w = Make<Waiter>("waiter");
        Time.timeScale = 0f;
        w.StartCoroutine(w.Wait(2f));

        // 1.9 seconds is short of the 2-second wait; 0.2 more makes 2.1 and ends it.
        Engine.RunSeconds(1.9f);
        Assert.False(w.done);
        Engine.RunSeconds(0.2f);
        Assert.True(w.done);
    }
}
