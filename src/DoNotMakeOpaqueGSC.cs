/*
 * Has no effect of its own: Begin and Finish do nothing, and the command ends on its first update.
 */
using System;

public class DoNotMakeOpaqueGSC : GameScriptCommand
{
    public DoNotMakeOpaqueGSC()
    {
    }

    protected override void Begin()
    {
    }

    protected override bool DoUpdate(float DT)
    {
        return false;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(DoNotMakeOpaqueGSC);
    }
}
