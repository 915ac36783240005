/*
 * Waits a fixed time. The constructor turns milliseconds into seconds, so 1500 becomes 1.5.
 * DoUpdate adds each frame's DT and ends the command on the update where the total reaches
 * TargetTime; a target of zero ends on the first update.
 */
using System;
using UnityEngine;

public class DelayGSC : GameScriptCommand
{
    public float TargetTime;
    protected float AccumulatedTime;
    protected float StartTime;

    public DelayGSC(float T)
    {
        TargetTime = T / 1000.0f;
    }

    protected override void Begin()
    {
        StartTime = Time.time;
        AccumulatedTime = 0;
    }

    protected override bool DoUpdate(float DT)
    {
        AccumulatedTime += DT;

        return AccumulatedTime < TargetTime;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(DelayGSC);
    }
}
