/*
 * Script command that removes all buttons through CanvasManager on Begin, passing the constructor
 * flag that also clears system buttons when true; DoUpdate returns false.
 */
using UnityEngine;

public class ButtonClearGSC : GameScriptCommand {

    protected bool bClearSystemButtons;

    public ButtonClearGSC(bool bSystem) {
        bClearSystemButtons = bSystem;
    }

    protected override void Begin() {
        CanvasManager.Instance.RemoveAllButtons(bClearSystemButtons);
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(ButtonClearGSC);
    }

}
