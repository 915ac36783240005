/*
 * Binds one input index to a script and bookmark, and launches or queues that script through
 * GameScriptManager.
 */
using UnityEngine;
using System.Collections;

public class KeyManagerKey
{
    public int Key;
    public string ScriptName;
    public string BookmarkName;
    public KeyManagerTrigger Trigger;
    public bool bTemporarilyDisabled;

    public KeyManagerKey(int K, string SN, string BN)
    {
        Key = K;
        ScriptName = SN;
        BookmarkName = BN;
    }

    public void Fire()
    {
        string CurrentScriptName = GameScriptManager.Instance.GetCurrentCommandScriptName();

        // bAddToStack is false when the bound script is already the current command's script and
        // true otherwise; it goes to Script as the third argument.
        bool bAddToStack = CurrentScriptName != ScriptName;

        GameScriptManager.Instance.Script(ScriptName, BookmarkName, bAddToStack);
    }

    public void Queue()
    {
        GameScriptManager.Instance.QueueScript(ScriptName, BookmarkName);
    }
}
