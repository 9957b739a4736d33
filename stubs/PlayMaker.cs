// Stand-in for the PlayMaker FSM host, which can't be had here: the base of the state actions, the
// FSM they run in and the attributes they carry. There is no editor and no state graph; whoever
// plays the host sets each action's Fsm and calls Reset, OnEnter, OnUpdate and OnExit itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        /// <summary>The FSM that the host runs this action in.</summary>
        public Fsm Fsm { get; set; }

        public bool Finished { get; private set; }

        public virtual void Reset()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public void Finish()
        {
            Finished = true;
        }
    }

    public class Fsm
    {
        public Fsm(GameObject owner)
        {
            Owner = owner;
        }

        public GameObject Owner { get; }

        /// <summary>The events this FSM received, in order.</summary>
        public List<FsmEvent> ReceivedEvents { get; } = new List<FsmEvent>();

        /// <summary>The GameObject the owner default names, else this FSM's owner.</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            return ownerDefault?.GameObject ?? Owner;
        }

        public void Event(FsmEvent fsmEvent)
        {
            ReceivedEvents.Add(fsmEvent);
        }
    }

    public class FsmEvent
    {
        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Names a GameObject, or none for the FSM's owner.</summary>
    public class FsmOwnerDefault
    {
        public GameObject GameObject { get; set; }
    }

    /// <summary>An FSM variable; an action's field bound to it holds this same instance.</summary>
    public class FsmObject
    {
        public UnityEngine.Object Value { get; set; }
    }

    public enum UIHint
    {
        Variable
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
        }
    }

    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
        }
    }

    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type)
        {
        }
    }

    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
        }
    }
}

/// <summary>The component that runs an FSM on a GameObject.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    private static readonly List<PlayMakerFSM> all = new List<PlayMakerFSM>();

    private HutongGames.PlayMaker.Fsm fsm;

    public PlayMakerFSM()
    {
        all.Add(this);
    }

    public HutongGames.PlayMaker.Fsm Fsm => fsm ??= new HutongGames.PlayMaker.Fsm(gameObject);

    /// <summary>Hands the event to the Fsm of every PlayMakerFSM there is.</summary>
    public static void BroadcastEvent(HutongGames.PlayMaker.FsmEvent fsmEvent)
    {
        foreach (PlayMakerFSM playMakerFsm in all.ToArray())
        {
            playMakerFsm.Fsm.Event(fsmEvent);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        all.Remove(this);
    }
}
