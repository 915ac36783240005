/*
 * Script command that stores a backlog rectangle as X, Y, width and height in public fields; Begin
 * and Finish are empty and DoUpdate returns false.
 */
using UnityEngine;

public class BacklogSettingGSC : GameScriptCommand {

    public int XPos;
    public int YPos;
    public int Width;
    public int Height;
	
    public BacklogSettingGSC(int X, int Y, int W, int H) {
        XPos = X;
        YPos = Y;
        Width = W;
        Height = H;
    }

    protected override void Begin() {
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(BacklogSettingGSC);
    }

}
