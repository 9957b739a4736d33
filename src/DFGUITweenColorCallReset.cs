/*
 * Wraps one dfTweenColor Reset call as a PlayMaker state action. OnEnter finds the tween, calls
 * Reset, and finishes at once unless everyFrame is set. When everyFrame is set, OnUpdate repeats
 * the call each frame until the state exits.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("zz_DF GUI - Tween")]
public sealed class DFGUITweenColorCallReset : FsmStateAction {
    private dfTweenColor cachedTarget;

    [CheckForComponent(typeof(dfTweenColor))]
    [Tooltip("The GameObject containing the dfTweenColor component")]
    [RequiredField]
    public FsmOwnerDefault target;

    [Tooltip("If there is more than one dfTweenColor component on the GameObject, drag the specific instance onto this slot. Leave blank otherwise.")]
    public dfTweenColor targetComponent;

    [Tooltip("If checked, the action runs each frame.")]
    public bool everyFrame;

    public override void Reset() {
        cachedTarget = null;
        target = null;
        everyFrame = false;
    }

    public override void OnEnter() {
        // An assigned targetComponent wins. Otherwise GetComponent takes the first dfTweenColor on
        // the owner-default GameObject, so assign the instance when several exist.
        cachedTarget = (this.targetComponent ?? base.Fsm.GetOwnerDefaultTarget(this.target).GetComponent<dfTweenColor>());
        this.cachedTarget.Reset();
        if (!this.everyFrame) {
            base.Finish();
        }
    }

    public override void OnUpdate() {
        if (this.everyFrame) {
            this.cachedTarget.Reset();
        }
    }

    public override void OnExit() {
        this.cachedTarget = null;
    }
}
