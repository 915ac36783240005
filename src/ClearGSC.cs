/*
 * Resets the scene in one step. Begin clears the text panel and removes every button, CG and label
 * on the canvas, plus the background. It also stops all sound effects, background music and
 * voices. The command ends on its first update.
 */
using System;
using UnityEngine;

public class ClearGSC : GameScriptCommand
{
    public ClearGSC()
    {
    }

    protected override void Begin()
    {
        InGamePanel.Instance.ClearText();
        CanvasManager.Instance.RemoveAllButtons();
        CanvasManager.Instance.RemoveAllCGs();
        CanvasManager.Instance.RemoveAllLabels();
        ImageManager.Instance.RemoveBackground();
        AudioManager.Instance.RemoveAllSFXs();
        AudioManager.Instance.RemoveAllBGMs();
        AudioManager.Instance.RemoveAllVoices();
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
        return typeof(ClearGSC);
    }
}
