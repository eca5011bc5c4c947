/*
 * Exercises the shared delay helpers, Poll, Pool and Fade, each one hosted by a fresh Runner
 * component while Host advances frames or seconds. Every test drives its helper, lets time pass,
 * and then checks counters captured in closures. Because of this, each assertion depends on
 * exactly how many steps or seconds pass between the calls.
 */
using System;
using Helper.CooperativeThreading;
using PoolSystem;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SharedClassesTests
{
    /// <summary>
    /// Runner is an empty component whose only role is to be the host passed to the helpers.
    /// </summary>
    public class Runner : MonoBehaviour { }

    /// <summary>
    /// Poolable counts its OnLoad and OnUnload calls, so the pool test can see each hook fire.
    /// </summary>
    public class Poolable : MonoBehaviour, IPoolableObject
    {
        public int loads, unloads;
        public void OnLoad() => loads++;
        public void OnUnload() => unloads++;
    }

    private static Runner NewRunner()
    {
        // NewRunner resets Host first, so no test starts with objects left over from another test.
        Host.Reset();
        return Host.Build(() => new GameObject("Runner").AddComponent<Runner>());
    }

    [Fact]
    public void DelayCallFiresOnceAfterItsTimeAndNotWhenRestartedOrCancelled()
    {
        Runner host = NewRunner();
        int calls = 0;
        DelayCall delay = new DelayCall(1f);

        delay.Start(() => calls++, host);
        Host.StepSeconds(0.5f);
        // Restarting at 0.5 s is expected to replace the first wait. By then 0.5 + 0.9 = 1.4 s
        // have passed with no call, and the single call comes only 1.1 s after the restart.
        delay.Start(() => calls++, host);
        Host.StepSeconds(0.9f);
        Assert.Equal(0, calls);
        Host.StepSeconds(0.2f);
        Assert.Equal(1, calls);

        delay.Start(() => calls++, host).Cancel(host);
        Host.StepSeconds(2f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void DelayCallUntilWaitsForItsConditionAndMayStartAgainInItsCallback()
    {
        Runner host = NewRunner();
        bool ready = false;
        int calls = 0;
        DelayCallUntil until = new DelayCallUntil();

        // The callback starts the same DelayCallUntil again with a condition that already holds
        // and the value 2. As a result, calls becomes 2 only after ready turns true and the nested
        // start has run.
        until.Start(() => ready, () => until.Start(() => true, 2, n => calls += n, host), host);
        Host.Step(5);
        Assert.Equal(0, calls);
        ready = true;
        Host.Step(3);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void DelayCallForFramesWaitsItsFramesAndNullIsTheNextFrame()
    {
        Runner host = NewRunner();
        int calls = 0;
        DelayCallForFrames frames = new DelayCallForFrames();

        // A null frame count waits one step, while 10 waits ten steps, so after nine steps calls
        // is still 1.
        frames.Start(null, () => calls++, host);
        Host.Step();
        Assert.Equal(1, calls);
        frames.Start(10, () => calls++, host);
        Host.Step(9);
        Assert.Equal(1, calls);
        Host.Step();
        Assert.Equal(2, calls);
    }

    [Fact]
    public void PollCallbacksFollowItsCondition()
    {
        Runner host = NewRunner();
        bool holds = true;
        int awake = 0, update = 0, asleep = 0;
        Poll poll = new Poll(host);

        poll.Start(() => holds, () => awake++, () => update++, () => asleep++);
        Host.Step(2);
        // Three updates after two steps counts one update made when Start runs plus one per step,
        // and awake fires once.
        Assert.Equal((1, 3, 0), (awake, update, asleep));
        holds = false;
        Host.Step(2);
        Assert.Equal((1, 3, 1), (awake, update, asleep));
        Assert.False(poll.IsRunning);

        // Stopping before any step is expected to leave only the update made at Start, which takes
        // update from 3 to 4.
        poll.Start(onUpdate: () => update++);
        poll.Stop();
        Host.Step(2);
        Assert.Equal((1, 4, 1), (awake, update, asleep));
    }

    [Fact]
    public void PoolReusesAnUnloadedObjectAndCallsOnLoadAndOnUnload()
    {
        NewRunner();
        Transform parent = null, place = null;
        Poolable first = Host.Build(() =>
        {
            parent = new GameObject("Pool").transform;
            place = new GameObject("Place").transform;
            // The inactive Icon sits under a child named Icons of the pool parent, matching the
            // Icons value handed to the pool.
            GameObject container = new GameObject("Icons");
            container.transform.SetParent(parent);
            Poolable poolable = new GameObject("Icon").AddComponent<Poolable>();
            poolable.transform.SetParent(container.transform);
            poolable.gameObject.SetActive(false);
            return poolable;
        });
        Pool<PoolSystem.Object> pool = new Pool<PoolSystem.Object>(new[] { PoolSystem.Object.Icons }, parent);
        ObjectSettings<PoolSystem.Object> settings = new ObjectSettings<PoolSystem.Object>(PoolSystem.Object.Icons) { Parent = place, Position = Vector3.up };

        Assert.Same(first.gameObject, pool.Load(settings));
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal((place, Vector3.up, 1), (first.transform.parent, first.transform.localPosition, first.loads));

        // Since first is now active, a second Load is expected to return a different object.
        GameObject copy = pool.Load(settings);
        Assert.NotSame(first.gameObject, copy);

        pool.UnLoad(PoolSystem.Object.Icons, first.gameObject);
        Assert.Equal((false, 1), (first.gameObject.activeSelf, first.unloads));
        Assert.Same(first.gameObject, pool.Load(settings));
        Assert.Equal(2, first.loads);
    }

    [Fact]
    public void FadeEndsAtItsTargetAndCallsBack()
    {
        NewRunner();
        int calls = 0;
        // The test reads both named shader globals back to check where each fade ends.
        Fade fade = new Fade(null, "_classicFadeScreen", "_inkFadeScreen");

        fade.Begin(Fade.Type.In, 1f, () => calls++);
        Host.StepSeconds(1.1f);
        Assert.Equal((1f, 1f, 1), (Shader.GetGlobalFloat("_classicFadeScreen"), Shader.GetGlobalFloat("_inkFadeScreen"), calls));

        // This Begin overload passes 5 to its callback, so calls goes from 1 to 6.
        fade.Begin(Fade.Type.Out, 1f, 5, n => calls += n);
        Host.StepSeconds(1.1f);
        Assert.Equal((0f, 6), (Shader.GetGlobalFloat("_classicFadeScreen"), calls));

        fade.Begin(Fade.Type.In, 1f, () => calls++);
        // Cancelling right after Begin leaves the globals at 0 from the previous fade out and
        // skips the callback.
        fade.Cancel();
        Host.StepSeconds(1.1f);
        Assert.Equal((0f, 6), (Shader.GetGlobalFloat("_classicFadeScreen"), calls));
    }
}
