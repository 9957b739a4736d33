using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// Broadcasts reach every FSM there is, so tests run one at a time and destroy their GameObjects.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ActionTests : IDisposable
{
    /// <summary>
    /// The tween's Value equals this only with no time elapsed, since Lerp at t = 0 returns the
    /// start colour exactly.
    /// </summary>
    private static readonly Color StartColor = new Color(1f, 0f, 0f);
    private readonly List<GameObject> created = new List<GameObject>();
    private readonly Fsm fsm;
    private readonly dfControl control;
    private readonly dfTweenColor tween;
    /// <summary>
    /// FsmEvent does not override Equals, so the asserts on received events check that this same
    /// instance is passed on.
    /// </summary>
    private readonly FsmEvent sendEvent = new FsmEvent("FIRED");

    public ActionTests()
    {
        GameObject owner = NewGameObject();
        fsm = owner.AddComponent<PlayMakerFSM>().Fsm;
        control = owner.AddComponent<dfControl>();
        // Length is left at its default of 1 second, so Tick(0.5f) is half-way and Tick(0.6f)
        // needs a second call to complete.
        tween = owner.AddComponent<dfTweenColor>();
        tween.StartValue = StartColor;
        tween.EndValue = new Color(0f, 0f, 1f);
    }

    public void Dispose()
    {
        // Destroying each GameObject also destroys its PlayMakerFSM, which leaves the static
        // broadcast list, so no later test's broadcast reaches this test's FSMs.
        created.ForEach(UnityEngine.Object.Destroy);
    }

    private GameObject NewGameObject()
    {
        var gameObject = new GameObject();
        created.Add(gameObject);
        return gameObject;
    }

    // As a state does: the Fsm set, Reset, then the fields.
    private dynamic NewAction(Type type)
    {
        // The action is dynamic so each type's own fields can be set without a shared interface.
        dynamic action = Activator.CreateInstance(type);
        action.Fsm = fsm;
        action.Reset();
        return action;
    }

    private void Raise(string raise, dfControl target, dfDragEventArgs args)
    {
        // The theory data names the raising method as a string, so it is looked up and invoked by
        // reflection.
        typeof(dfControl).GetMethod(raise).Invoke(target, new object[] { args });
    }

    // Each drag action with the control's method that raises its event.
    public static readonly TheoryData<Type, string> Drags = new TheoryData<Type, string>
    {
        { typeof(DFGUIControlDragEnterEvent), nameof(dfControl.OnDragEnter) },
        { typeof(DFGUIControlDragLeaveEvent), nameof(dfControl.OnDragLeave) },
        { typeof(DFGUIControlDragDropEvent), nameof(dfControl.OnDragDrop) },
        { typeof(DFGUIControlDragEndEvent), nameof(dfControl.OnDragEnd) },
    };

    [Theory]
    [MemberData(nameof(Drags))]
    public void Drag_event_is_sent_to_own_fsm_while_the_state_is_active(Type type, string raise)
    {
        dynamic action = NewAction(type);
        action.sendEvent = sendEvent;
        var variable = new FsmObject();
        action._control = variable;
        // The fields are set after Reset and before OnEnter, in the order a state uses.
        action.OnEnter();
        var args = new dfDragEventArgs("item");
        Raise(raise, control, args);

        Assert.Equal(new[] { sendEvent }, fsm.ReceivedEvents);
        Assert.Same(control, variable.Value);
        // The action keeps the very args instance it was handed.
        Assert.Same(args, action._dragEvent);
        // Without finishWhenEventFired the action stays unfinished after the event.
        Assert.False(action.Finished);

        action.OnExit();
        // After OnExit a second drag adds nothing, so the list still holds one event.
        Raise(raise, control, args);
        Assert.Single(fsm.ReceivedEvents);
    }

    [Theory]
    [MemberData(nameof(Drags))]
    public void Drag_event_broadcasts_finishes_and_prefers_the_slot_component(Type type, string raise)
    {
        GameObject other = NewGameObject();
        Fsm otherFsm = other.AddComponent<PlayMakerFSM>().Fsm;
        dfControl slot = other.AddComponent<dfControl>();
        dynamic action = NewAction(type);
        action.sendEvent = sendEvent;
        // The slot control lives on another GameObject, and the action is expected to listen to it
        // rather than to the owner's control.
        action.targetComponent = slot;
        action.broadcastEvent = true;
        action.finishWhenEventFired = true;
        action._control = new FsmObject();
        action.OnEnter();

        // A drag on the owner's control reaches no FSM and leaves the action unfinished.
        Raise(raise, control, new dfDragEventArgs("item"));
        Assert.Empty(fsm.ReceivedEvents);
        Assert.False(action.Finished);

        Raise(raise, slot, new dfDragEventArgs("item"));
        // Broadcasting reaches every PlayMakerFSM, the owner's included, so both FSMs hold the one
        // event.
        Assert.Equal(new[] { sendEvent }, fsm.ReceivedEvents);
        Assert.Equal(new[] { sendEvent }, otherFsm.ReceivedEvents);
        Assert.Same(slot, action._control.Value);
        Assert.True(action.Finished);
    }

    // Before the call the tween is half-way, playing or halted; after it, it plays or not and is
    // at its start value or not. With everyFrame the action stays and OnUpdate calls again.
    [Theory]
    [InlineData(typeof(DFGUITweenColorCallStart), false, true, true)]
    [InlineData(typeof(DFGUITweenColorCallStop), true, false, false)]
    [InlineData(typeof(DFGUITweenColorCallResume), false, true, false)]
    [InlineData(typeof(DFGUITweenColorCallReset), false, false, true)]
    public void Tween_call_reaches_the_tween_once_or_every_frame(Type type, bool playingBefore, bool playingAfter, bool atStartAfter)
    {
        // Start clears elapsed, and Tick(0.5f) with Length 1 leaves the colour at RGBA(0.5, 0,
        // 0.5, 1). The tween is then stopped unless the case needs it playing.
        void HalfWay()
        {
            tween.Start();
            tween.Tick(0.5f);
            if (!playingBefore)
            {
                tween.Stop();
            }
        }

        void AssertCalled()
        {
            Assert.Equal(playingAfter, tween.IsPlaying);
            // For Reset, elapsed returns to 0 and the colour is the start colour again. For
            // Resume, it stays half-way and plays on.
            Assert.Equal(atStartAfter, tween.Value.Equals(StartColor));
        }

        foreach (bool everyFrame in new[] { false, true })
        {
            dynamic action = NewAction(type);
            action.everyFrame = everyFrame;
            HalfWay();
            action.OnEnter();
            AssertCalled();
            // Only a once-only call finishes the action; with everyFrame it stays active.
            Assert.Equal(!everyFrame, action.Finished);
            if (everyFrame)
            {
                // The tween is put back half-way so that the effect of OnUpdate is seen afresh
                // rather than left over from OnEnter.
                HalfWay();
                action.OnUpdate();
                AssertCalled();
            }
            action.OnExit();
        }
    }

    [Fact]
    public void Tween_completion_sends_the_event_and_stores_the_sender()
    {
        var action = (DFGUITweenColorTweenCompletedEvent)NewAction(typeof(DFGUITweenColorTweenCompletedEvent));
        action.sendEvent = sendEvent;
        var variable = new FsmObject();
        action._sender = variable;
        action.OnEnter();
        tween.Start();
        tween.Tick(0.6f);
        Assert.Empty(fsm.ReceivedEvents);
        // The first tick leaves elapsed at 0.6. The second clamps it to Length 1, which stops the
        // tween and raises TweenCompleted.
        tween.Tick(0.6f);

        Assert.Equal(new[] { sendEvent }, fsm.ReceivedEvents);
        Assert.Same(tween, variable.Value);
        Assert.False(action.Finished);

        action.OnExit();
        tween.Start();
        // After OnExit a full run completes again but sends no event.
        tween.Tick(2f);
        Assert.Single(fsm.ReceivedEvents);
    }

    [Fact]
    public void Tween_completion_broadcasts_finishes_and_prefers_the_slot_component()
    {
        GameObject other = NewGameObject();
        Fsm otherFsm = other.AddComponent<PlayMakerFSM>().Fsm;
        dfTweenColor slot = other.AddComponent<dfTweenColor>();
        var action = (DFGUITweenColorTweenCompletedEvent)NewAction(typeof(DFGUITweenColorTweenCompletedEvent));
        action.sendEvent = sendEvent;
        action.targetComponent = slot;
        action.broadcastEvent = true;
        action.finishWhenEventFired = true;
        action._sender = new FsmObject();
        action.OnEnter();

        tween.Start();
        // The owner's tween completes at once (2 s past Length 1), yet nothing is sent because
        // only the slot is watched.
        tween.Tick(2f);
        Assert.Empty(fsm.ReceivedEvents);
        Assert.False(action.Finished);

        slot.Start();
        slot.Tick(2f);
        Assert.Equal(new[] { sendEvent }, fsm.ReceivedEvents);
        Assert.Equal(new[] { sendEvent }, otherFsm.ReceivedEvents);
        Assert.Same(slot, action._sender.Value);
        Assert.True(action.Finished);
    }

    [Theory]
    [InlineData(typeof(DFGUIControlDragEnterEvent))]
    [InlineData(typeof(DFGUIControlDragLeaveEvent))]
    [InlineData(typeof(DFGUIControlDragDropEvent))]
    [InlineData(typeof(DFGUIControlDragEndEvent))]
    [InlineData(typeof(DFGUITweenColorCallStart))]
    [InlineData(typeof(DFGUITweenColorCallStop))]
    [InlineData(typeof(DFGUITweenColorCallResume))]
    [InlineData(typeof(DFGUITweenColorCallReset))]
    [InlineData(typeof(DFGUITweenColorTweenCompletedEvent))]
    public void Target_without_the_component_makes_OnEnter_throw(Type type)
    {
        var action = (FsmStateAction)NewAction(type);
        ((dynamic)action).target = new FsmOwnerDefault { GameObject = NewGameObject() };
        // The fresh GameObject has neither component, so GetComponent finds nothing, and the test
        // expects OnEnter to throw.
        Assert.Throws<NullReferenceException>(() => action.OnEnter());
    }
}
