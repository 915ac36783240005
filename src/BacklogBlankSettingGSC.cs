/*
 * Script command that only records a backlog blank area's position, size and font name in public
 * fields; Begin and Finish do nothing and DoUpdate returns false.
 */
using UnityEngine;

public class BacklogBlankSettingGSC : GameScriptCommand {

    public int XPos;
    public int YPos;
    public int Width;
    public int Height;
    public string FontName;

    public BacklogBlankSettingGSC(int X, int Y, int W, int H, string F) {
        XPos = X;
        YPos = Y;
        Width = W;
        Height = H;
        FontName = F;
    }

    protected override void Begin() {
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(BacklogBlankSettingGSC);
    }
}
