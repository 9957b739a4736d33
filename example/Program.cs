// Does the FSM host's part for the nine actions in src/: one GameObject with a control, a colour
// tween and an FSM; each action is set going as a state would and ended with OnExit, and the
// engine's drag input and frames are played by hand.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

const float Frame = 0.1f;
var gameObject = new GameObject();
Fsm fsm = gameObject.AddComponent<PlayMakerFSM>().Fsm;
dfControl control = gameObject.AddComponent<dfControl>();
dfTweenColor tween = gameObject.AddComponent<dfTweenColor>();
tween.StartValue = new Color(1f, 0f, 0f);
tween.EndValue = new Color(0f, 0f, 1f);
tween.Length = 0.5f;

// A state entered: the Fsm set, Reset, then the fields (a variable bound to a slot is an FsmObject
// that other states read too), then OnEnter.
dynamic Enter(FsmStateAction action, Action<dynamic> setFields)
{
    action.Fsm = fsm;
    action.Reset();
    setFields(action);
    action.OnEnter();
    return action;
}

string Received() => string.Join(", ", fsm.ReceivedEvents.ConvertAll(fsmEvent => fsmEvent.Name));
void PrintTween(string step) => Console.WriteLine($"{step}: colour {tween.Value}, playing {tween.IsPlaying}");

var drags = new (FsmStateAction, string, Action<dfDragEventArgs>)[]
{
    (new DFGUIControlDragEnterEvent(), "DRAG ENTER", control.OnDragEnter),
    (new DFGUIControlDragLeaveEvent(), "DRAG LEAVE", control.OnDragLeave),
    (new DFGUIControlDragDropEvent(), "DRAG DROP", control.OnDragDrop),
    (new DFGUIControlDragEndEvent(), "DRAG END", control.OnDragEnd),
};
foreach ((FsmStateAction drag, string eventName, Action<dfDragEventArgs> raise) in drags)
{
    var controlVariable = new FsmObject();
    dynamic action = Enter(drag, fields =>
    {
        fields.sendEvent = new FsmEvent(eventName);
        fields._control = controlVariable;
    });
    raise(new dfDragEventArgs("card"));
    bool storedControl = controlVariable.Value == control;
    Console.WriteLine($"{drag.GetType().Name}: FSM received [{Received()}]; stored the control: {storedControl}, dragged: {action._dragEvent.Data}");
    action.OnExit();
}

var senderVariable = new FsmObject();
dynamic completed = Enter(new DFGUITweenColorTweenCompletedEvent(), fields =>
{
    fields.sendEvent = new FsmEvent("TWEEN DONE");
    fields._sender = senderVariable;
});
dynamic Call(FsmStateAction call, bool everyFrame)
{
    dynamic action = Enter(call, fields => fields.everyFrame = everyFrame);
    PrintTween($"{call.GetType().Name} (everyFrame {everyFrame}), finished {action.Finished}");
    return action;
}
void Tick()
{
    tween.Tick(Frame);
    PrintTween($"frame of {Frame}s");
}

Call(new DFGUITweenColorCallStart(), false).OnExit();
Tick();
Tick();
Call(new DFGUITweenColorCallStop(), false).OnExit();
Tick();
dynamic resume = Call(new DFGUITweenColorCallResume(), true);
do
{
    resume.OnUpdate();
    Tick();
}
while (tween.IsPlaying);
resume.OnExit();
Console.WriteLine($"{completed.GetType().Name}: FSM received [{Received()}]; stored the sender: {senderVariable.Value == tween}");
completed.OnExit();
Call(new DFGUITweenColorCallReset(), false).OnExit();
