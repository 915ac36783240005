/*
 * Shows a CG image on the canvas, or removes it, in one step. Begin resolves variable names in
 * both the file name and the image name. It loads the texture by its bare file name and adds it at
 * the given coordinates or at the default placement, depending on which constructor was used. A
 * resolved file name shorter than four characters removes the image of that name instead. The
 * command ends on its first update.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class CGGSC : GameScriptCommand
{
    public string Name;
    public string Filename;
    public int XCoord;
    public int YCoord;
    public bool ShowOnSaves;
    public int LayerOrder;
    public bool bUseDefaultCoordinates;

    protected IxsafenResourceRequest Loader;

    protected bool bDeleteInstead;

    /// <summary>
    /// Passed to AddImage as its last argument; no constructor sets it.
    /// </summary>
    public bool DoNotMakeOpaque;

    protected string PureFile;

    public CGGSC(string N, string F, int X, int Y, bool bShowOnSaves, int Order)
    {
        Name = N;
        Filename = F;
        XCoord = X;
        YCoord = Y;
        bUseDefaultCoordinates = false;
        ShowOnSaves = bShowOnSaves;
        LayerOrder = Order;
    }

    /// <summary>
    /// Default-placement form: XCoord and YCoord are zeroed, and AddImage is called without them.
    /// </summary>
    public CGGSC(string N, string F, bool bShowOnSaves, int Order)
    {
        Name = N;
        Filename = F;
        XCoord = 0;
        YCoord = 0;
        bUseDefaultCoordinates = true;
        ShowOnSaves = bShowOnSaves;
        LayerOrder = Order;
    }

    protected override void Begin()
    {
        bDeleteInstead = false;

        // Variable names in the file name are resolved first, so the length check sees the name
        // that is loaded.
        string ProcessedFilename = ProcessVariableNamesInString(Filename);

        // Fewer than four characters, such as an empty name or a variable that resolved to empty,
        // means removal of the image named Name.
        if (ProcessedFilename.Length >= 4)
        {
            PureFile = System.IO.Path.GetFileNameWithoutExtension(ProcessedFilename);
            if (bDeleteInstead)
            {
                string ProcessedName = ProcessVariableNamesInString(Name);
                Debug.Log("CG::DeleteInstead::" + ProcessedName);
                CanvasManager.Instance.RemoveImage(ProcessedName);
            }
            else
            {
                // Loaded by bare name, so cg/room01.png becomes room01, with no cache check first.
                Texture2D Img = ResourceManager.Instance.Load(PureFile) as Texture2D;
                string ProcessedName = ProcessVariableNamesInString(Name);
                if (!bUseDefaultCoordinates)
                {
                    CanvasManager.Instance.AddImage(ProcessedName, PureFile, Img, XCoord, YCoord, LayerOrder, ShowOnSaves, true, false, DoNotMakeOpaque);
                }
                else
                {
                    CanvasManager.Instance.AddImage(ProcessedName, PureFile, Img, LayerOrder, ShowOnSaves, true, false, DoNotMakeOpaque);
                }
            }
        }
        else
        {
            string ProcessedName = ProcessVariableNamesInString(Name);
            CanvasManager.Instance.RemoveImage(ProcessedName);
        }
    }

    public override bool MakeAllCGsVisible()
    {
        return false;
    }

    protected override bool DoUpdate(float DT)
    {
        return false;
    }

    protected override void Finish()
    {
        Loader = null;
    }

    protected override Type GetCommandType()
    {
        return typeof(CGGSC);
    }
}
