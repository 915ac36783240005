/*
 * Holds an event's script and bookmark target; Fire passes them to GameScriptManager.Script, Queue
 * to QueueScript, and KeyManager keeps one per event type.
 */
using UnityEngine;
using System.Collections;

public class EventTrigger
{
    public string EventType;
    public string ScriptName;
    public string BookmarkName;

    public EventTrigger(string ET, string SN, string BN)
    {
        EventType = ET;
        ScriptName = SN;
        BookmarkName = BN;
    }

    public void Fire()
    {
        GameScriptManager.Instance.Script(ScriptName, BookmarkName);
    }

    public void Queue()
    {
        GameScriptManager.Instance.QueueScript(ScriptName, BookmarkName);
    }
}
