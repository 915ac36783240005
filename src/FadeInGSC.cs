/*
 * Fades in a named asset and holds the script until the fade completes. Begin resolves the name.
 * bgm fades in the background music; any other name is offered in turn to the canvas, the
 * background and the audio manager, and the first to return a tween owns the fade. textbox also
 * fades in the text panel. Each fade is given OnComplete, which sets bDone, and DoUpdate forces
 * completion one second after the expected duration.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FadeInGSC : GameScriptCommand
{
    public string Name;
    public float Duration;

    protected bool bDone;
    protected Tweener TweenController;

    public FadeInGSC(string N, int D)
    {
        Name = N;
        // Milliseconds to seconds, so 500 becomes 0.5.
        Duration = D / 1000.0f;
    }

    public override bool MakeAllCGsVisible()
    {
        return false;
    }

    protected override void Begin()
    {
        string ProcessedName = ProcessVariableNamesInString(Name);

        bDone = false;
        if (ProcessedName != "bgm")
        {
            if (ProcessedName == "textbox")
            {
                InGamePanel.Instance.FadeInText(Duration);
            }

            TweenController = CanvasManager.Instance.FadeIn(ProcessedName, Duration, OnComplete);
            // A null tween means that manager returned no fade for this name, so the next one is
            // tried. When none returns a tween, an error is logged and the command completes at
            // once.
            if (TweenController == null)
            {
                TweenController = ImageManager.Instance.FadeBackgroundToWhite(ProcessedName, Duration, OnComplete);
                if (TweenController == null)
                {
                    TweenController = AudioManager.Instance.FadeIn(ProcessedName, Duration, OnComplete);
                    if (TweenController == null)
                    {
                        Debug.LogError("Could not find asset to fade in:" + ProcessedName);
                        OnComplete();
                    }
                }
            }
        }
        else
        {
            TweenController = AudioManager.Instance.FadeInBGM(Duration, OnComplete);
            if (TweenController == null)
            {
                OnComplete();
            }
        }
    }

    protected override bool DoUpdate(float DT)
    {
        // Timeout: with a 0.5 s duration, the fade is forced to its end after 1.5 s of execution.
        // Complete(false) jumps the tween to its end without running its callbacks, so OnComplete
        // is called directly.
        if (ExecutionTime > Duration + 1.0f)
        {
            if (TweenController != null)
            {
                TweenController.Complete(false);
            }
            Debug.Log("FadeIn::ForceEnd::" + Name);
            OnComplete();
        }
        return !bDone;
    }

    protected void OnComplete()
    {
        bDone = true;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(FadeInGSC);
    }
}
