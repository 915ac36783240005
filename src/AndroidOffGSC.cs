/*
 * Script command with no effect: Begin and Finish are empty and DoUpdate returns false on every
 * call.
 */
using UnityEngine;

public class AndroidOffGSC : GameScriptCommand {

    public AndroidOffGSC() {
    }

    protected override void Begin() {
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(AndroidOffGSC);
    }

}
