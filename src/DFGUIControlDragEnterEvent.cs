/*
 * Listens for a dfControl's DragEnter event during the active state and converts it into
 * sendEvent. The target control is resolved and subscribed on entry, and unsubscribed and
 * forgotten on exit. Each raised event writes the control and drag arguments into fields, then
 * sends the event locally or globally.
 */
using HutongGames.PlayMaker;

[Tooltip("Sends an FSM event when a component's DragEnter event is raised")]
[ActionCategory("zz_DF GUI - *Control")]
public sealed class DFGUIControlDragEnterEvent : FsmStateAction
{

    private dfControl cachedTarget;
    
    [RequiredField]
    [CheckForComponent( typeof( dfControl ) )]
    [Tooltip("The dfControl instance")]
    public FsmOwnerDefault target;

    [Tooltip( "If there is more than one dfControl component on the GameObject, drag the specific instance onto this slot. Leave blank otherwise." )]
    public dfControl targetComponent;

    [RequiredField]
    [Tooltip("The FSM event to send when the event is raised.")]
    public FsmEvent sendEvent;
    
    [Tooltip("If checked, the event will be broadcast globally")]
    public bool broadcastEvent;
    
    public bool finishWhenEventFired;
    
    [UIHint(UIHint.Variable)]
    public FsmObject _control;

    [UIHint(UIHint.Variable)]
    public object _dragEvent;
    
    public override void Reset()
    {
        this.cachedTarget = null;
        this.target = null;
        this.sendEvent = null;
        this._control = null;
        this._dragEvent = null;
    }
    
    public override void OnEnter()
    {
        // When targetComponent is empty, the FSM's owner-default GameObject supplies the control.
        // That object must have a dfControl.
        this.cachedTarget = ( this.targetComponent ?? base.Fsm.GetOwnerDefaultTarget(this.target).GetComponent<dfControl>() );
        this.cachedTarget.DragEnter += this.OnEventRaised;
    }
    
    public override void OnExit()
    {
        this.cachedTarget.DragEnter -= this.OnEventRaised;
        this.cachedTarget = null;
    }
    
    private void OnEventRaised(dfControl control, dfDragEventArgs dragEvent)
    {
        // Stored ahead of sending so states reacting to sendEvent can read them. _control needs an
        // FSM variable assigned.
        this._control.Value = control;
        this._dragEvent = dragEvent;
        
        if (this.broadcastEvent)
        {
            PlayMakerFSM.BroadcastEvent(this.sendEvent);
        }
        else
        {
            base.Fsm.Event(this.sendEvent);
        }
        
        // With this flag set, the action finishes after the first DragEnter it relays. Without it,
        // the action keeps relaying events until the state exits.
        if (this.finishWhenEventFired)
        {
            base.Finish();
        }
    }
    
}
