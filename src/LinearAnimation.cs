/*
 * Interpolates from a start value to an end value over a wall-clock duration. The caller must call
 * Animate repeatedly. Each call raises OnAnimate with the current value, and OnFinish fires once,
 * on the call that passes the end. Going from 0 to 10 over 2 seconds, a call at 0.5 seconds
 * reports 2.5.
 */
using System;
using UnityEngine;

public class LinearAnimation
{
    double _startValue;
    double _delta;
    double _durationInSeconds;
    DateTime _startTime;

    public LinearAnimation(double startValue, double endValue, double durationInSeconds)
    {
        _startValue = startValue;
        _delta = endValue - _startValue;
        _durationInSeconds = durationInSeconds;
        _startTime = DateTime.Now;
    }

    public event Action<double> OnAnimate;
    public event Action OnFinish;
    public bool IsFinished { get; set; }

    public void Animate()
    {
        if (IsFinished)
            return;

        var elapsed = DateTime.Now - _startTime;
        var progress = elapsed.TotalSeconds / _durationInSeconds;
        // A progress of exactly 1.0 does not finish the animation; the next call does.
        if (progress > 1.0)
        {
            IsFinished = true;
            progress = 1.0;
        }

        if (OnAnimate != null)
            OnAnimate(_startValue + (_delta * progress));

        if (IsFinished && OnFinish != null)
        {
            OnFinish();
        }
    }
}
