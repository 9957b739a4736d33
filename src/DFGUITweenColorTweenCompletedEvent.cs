/*
 * Turns dfTweenColor's TweenCompleted event into a PlayMaker FSM event. OnEnter finds the tween
 * and subscribes a handler, and OnExit unsubscribes it. On each completion the handler stores the
 * sender in a variable. It then sends the chosen event to this FSM, or broadcasts it to all FSMs.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("zz_DF GUI - Tween")]
[Tooltip("Sends an FSM event when a component's TweenCompleted event is raised")]
public sealed class DFGUITweenColorTweenCompletedEvent : FsmStateAction {
    private dfTweenColor cachedTarget;

    [CheckForComponent(typeof(dfTweenColor))]
    [RequiredField]
    [Tooltip("The dfTweenColor instance")]
    public FsmOwnerDefault target;

    [Tooltip("If there is more than one dfTweenColor component on the GameObject, drag the specific instance onto this slot. Leave blank otherwise.")]
    public dfTweenColor targetComponent;

    [Tooltip("The FSM event to send when the event is raised.")]
    [RequiredField]
    public FsmEvent sendEvent;

    [Tooltip("If checked, the event will be broadcast globally")]
    public bool broadcastEvent;

    public bool finishWhenEventFired;

    [UIHint(UIHint.Variable)]
    public FsmObject _sender;

    public override void Reset() {
        cachedTarget = null;
        target = null;
        sendEvent = null;
        _sender = null;
    }

    public override void OnEnter() {
        this.cachedTarget = (this.targetComponent ?? base.Fsm.GetOwnerDefaultTarget(this.target).GetComponent<dfTweenColor>());
        // The handler stays attached until OnExit, even after Finish. Every completion during the
        // state therefore sends the event.
        this.cachedTarget.TweenCompleted += OnEventRaised;
    }

    public override void OnExit() {
        // Unsubscribe from the same instance that was subscribed, before the reference is cleared.
        this.cachedTarget.TweenCompleted -= OnEventRaised;
        this.cachedTarget  = null;
    }

    private void OnEventRaised(dfTweenPlayableBase sender) {
        // The sender is stored before the event is sent, so any transition the event triggers can
        // already read the completed tween.
        this._sender.Value = sender;
        if (this.broadcastEvent) {
            PlayMakerFSM.BroadcastEvent(this.sendEvent);
        } else {
            base.Fsm.Event(this.sendEvent);
        }
        if (this.finishWhenEventFired) {
            base.Finish();
        }
    }    
}
