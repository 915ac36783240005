/*
 * Registers an event with KeyManager, pairing EventName with a script and a bookmark. The
 * registration happens in Finish, after the command's single update, not in Begin.
 */
using System;
using UnityEngine;

public class EventGSC : GameScriptCommand
{
    public string EventName;
    public string ScriptName;
    public string BookmarkName;

    public EventGSC(string N, string SN, string BN)
    {
        EventName = N;
        ScriptName = SN;
        BookmarkName = BN;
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
        KeyManager.Instance.SetEvent(EventName, ScriptName, BookmarkName);
    }

    protected override Type GetCommandType()
    {
        return typeof(EventGSC);
    }
}
