// Stand-in for the Unity UI library whose dfControl and dfTweenColor the actions drive, which
// can't be had here: a small working replacement. Nothing raises input by itself; the caller, in
// the engine's place, raises a control's drag events and ticks a tween once a frame.
using System;
using UnityEngine;

/// <summary>What a drag carries.</summary>
public class dfDragEventArgs
{
    public dfDragEventArgs(object data)
    {
        Data = data;
    }

    public object Data { get; }
}

public class dfControl : MonoBehaviour
{
    public event Action<dfControl, dfDragEventArgs> DragEnter;
    public event Action<dfControl, dfDragEventArgs> DragLeave;
    public event Action<dfControl, dfDragEventArgs> DragDrop;
    public event Action<dfControl, dfDragEventArgs> DragEnd;

    public void OnDragEnter(dfDragEventArgs args) => DragEnter?.Invoke(this, args);

    public void OnDragLeave(dfDragEventArgs args) => DragLeave?.Invoke(this, args);

    public void OnDragDrop(dfDragEventArgs args) => DragDrop?.Invoke(this, args);

    public void OnDragEnd(dfDragEventArgs args) => DragEnd?.Invoke(this, args);
}

public abstract class dfTweenPlayableBase : MonoBehaviour
{
}

/// <summary>Tweens a Color from StartValue to EndValue over Length seconds.</summary>
public class dfTweenColor : dfTweenPlayableBase
{
    private float elapsed;

    public Color StartValue { get; set; }

    public Color EndValue { get; set; }

    public float Length { get; set; } = 1f;

    public bool IsPlaying { get; private set; }

    public Color Value => Color.Lerp(StartValue, EndValue, Length > 0f ? elapsed / Length : 1f);

    public event Action<dfTweenPlayableBase> TweenCompleted;

    /// <summary>Plays from the start.</summary>
    public void Start()
    {
        elapsed = 0f;
        IsPlaying = true;
    }

    /// <summary>Halts where it is.</summary>
    public void Stop()
    {
        IsPlaying = false;
    }

    /// <summary>Goes on from where it halted.</summary>
    public void Resume()
    {
        IsPlaying = true;
    }

    /// <summary>Back at the start value with no time elapsed.</summary>
    public void Reset()
    {
        elapsed = 0f;
    }

    /// <summary>Moves the value by one frame's seconds while playing; at the end it stops and completes.</summary>
    public void Tick(float deltaTime)
    {
        if (!IsPlaying)
        {
            return;
        }
        elapsed = Math.Min(elapsed + deltaTime, Length);
        if (elapsed >= Length)
        {
            IsPlaying = false;
            TweenCompleted?.Invoke(this);
        }
    }
}
