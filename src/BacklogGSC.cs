/*
 * Script command that stores a name, a rectangle and a file in public fields. On Begin it calls
 * CanvasManager's Backlog with no arguments, so none of those values are passed along, and
 * DoUpdate returns false.
 */
using UnityEngine;

public class BacklogGSC : GameScriptCommand {

    public string Name;
    public int XPos;
    public int YPos;
    public int Width;
    public int Height;
    public string File;
	
    public BacklogGSC(string N, int X, int Y, int W, int H, string F) {
        Name = N;
        XPos = X;
        YPos = Y;
        Width = W;
        Height = H;
        File = F;
    }

    protected override void Begin() {
        CanvasManager.Instance.Backlog();
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(BacklogGSC);
    }

}
