/*
 * Script command that clears the backlog through GameScriptManager when it begins and returns
 * false from its first update.
 */
using UnityEngine;

public class BacklogClearGSC : GameScriptCommand {

    public BacklogClearGSC() {
    }

    protected override void Begin() {
        GameScriptManager.Instance.ClearBacklog();
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(BacklogClearGSC);
    }

}
