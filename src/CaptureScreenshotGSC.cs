/*
 * Takes a screenshot through ScreenshotManager and then frees unused resources, all in Begin; the
 * command ends on its first update.
 */
using System;
using UnityEngine;

public class CaptureScreenshotGSC : GameScriptCommand
{
    public CaptureScreenshotGSC()
    {
    }

    protected override void Begin()
    {
        ScreenshotManager.Instance.TakeScreenshot();
        ResourceManager.Instance.FreeUnusedResources();
    }

    protected override bool DoUpdate(float DT)
    {
        return false;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(DoNotMakeOpaqueGSC);
    }
}
