/*
 * Fades out a named asset and then removes it, holding the script until done. Begin resolves the
 * name and offers it in turn to the image, audio and canvas managers. A manager that owns the
 * asset starts the fade, reports the asset's kind through RemoveTarget and may pass back the exact
 * object through the SetRemoveTarget callback. OnComplete, called by the tween or by the timeout
 * in DoUpdate, removes that object, or the asset by name, then sets bDone. bgm fades out the
 * background music instead.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FadeOutGSC : GameScriptCommand
{
    /// <summary>
    /// The kind of asset the fade found. None means no manager took the name, and OnComplete then
    /// removes nothing.
    /// </summary>
    public enum RemoveType
    {
        None,
        Button,
        Label,
        Background,
        Image,
        SFX,
        BGM
    }

    public string Name;
    public float Duration;

    protected bool bDone;
    protected Tweener TweenController;
    protected string ProcessedName;
    protected RemoveType RemoveTarget;

    /// <summary>
    /// Exact objects passed back through SetRemoveTarget. Each bRemove flag below records that its
    /// object was supplied, so OnComplete removes by object rather than by name.
    /// </summary>
    protected BackgroundItem BackgroundToRemove;
    protected UIButton ButtonToRemove;
    protected ImageItem ImageToRemove;
    protected UILabel LabelToRemove;
    protected SFXItem SFXToRemove;

    protected bool bRemoveBackground;
    protected bool bRemoveImage;
    protected bool bRemoveButton;
    protected bool bRemoveLabel;
    protected bool bRemoveSFX;

    public FadeOutGSC(string N, int D)
    {
        Name = N;
        Duration = D / 1000.0f;
    }

    /// <summary>
    /// Signature of the callback that the fade-out methods receive, so they can pass back the
    /// object they faded.
    /// </summary>
    public delegate void SetRemoveTargetDelegate(BackgroundItem BI, ImageItem II, UIButton B, UILabel L, SFXItem S);

    /// <summary>
    /// Stores each argument but sets its flag only when the argument is not null, so a manager can
    /// supply just the one object it faded and leave the rest null.
    /// </summary>
    public void SetRemoveTarget(BackgroundItem BI, ImageItem II, UIButton B, UILabel L, SFXItem S)
    {
        BackgroundToRemove = BI;
        if (BackgroundToRemove != null)
        {
            bRemoveBackground = true;
        }
        ImageToRemove = II;
        if (ImageToRemove != null)
        {
            bRemoveImage = true;
        }
        ButtonToRemove = B;
        if (ButtonToRemove != null)
        {
            bRemoveButton = true;
        }
        LabelToRemove = L;
        if (LabelToRemove != null)
        {
            bRemoveLabel = true;
        }
        SFXToRemove = S;
        if (SFXToRemove != null)
        {
            bRemoveSFX = true;
        }
    }

    protected override void Begin()
    {
        // All targets and flags are reset so objects from an earlier run of this command are not
        // carried into this one.
        BackgroundToRemove = null;
        ImageToRemove = null;
        ButtonToRemove = null;
        LabelToRemove = null;
        SFXToRemove = null;
        bRemoveBackground = false;
        bRemoveImage = false;
        bRemoveButton = false;
        bRemoveLabel = false;
        bRemoveSFX = false;
        bDone = false;
        RemoveTarget = RemoveType.None;

        ProcessedName = ProcessVariableNamesInString(Name);

        if (ProcessedName != "bgm")
        {
            if (ProcessedName == "textbox")
            {
                // Very short text fades are raised to 0.1 s. This overwrites Duration, so it also
                // moves the timeout in DoUpdate.
                if (Duration < 0.01f)
                {
                    Duration = 0.1f;
                }
                InGamePanel.Instance.FadeOutText(Duration);
            }

            TweenController = ImageManager.Instance.FadeOut(ProcessedName, Duration, OnComplete, out RemoveTarget, SetRemoveTarget);
            // Unlike FadeInGSC, a miss shows as RemoveTarget staying None, not as a null tween.
            // With no owner, the command completes at once and removes nothing.
            if (RemoveTarget == RemoveType.None)
            {
                TweenController = AudioManager.Instance.FadeOut(ProcessedName, Duration, OnComplete, out RemoveTarget, SetRemoveTarget);
                if (RemoveTarget == RemoveType.None)
                {
                    TweenController = CanvasManager.Instance.FadeOut(ProcessedName, Duration, OnComplete, out RemoveTarget, SetRemoveTarget);
                    if (RemoveTarget == RemoveType.None)
                    {
                        OnComplete();
                    }
                }
            }
        }
        else
        {
            // With no tween returned for the music, the command completes at once.
            TweenController = AudioManager.Instance.FadeOutBGM(Duration, OnComplete, out RemoveTarget);
            if (TweenController == null)
            {
                OnComplete();
            }
        }
    }

    protected override bool DoUpdate(float DT)
    {
        // The timeout is one second past the duration, so a 1 s fade is forced after 2 s. The
        // tween is completed without its callbacks and OnComplete is called directly, so the
        // removal still happens.
        if (ExecutionTime > Duration + 1.0f)
        {
            if (TweenController != null)
            {
                TweenController.Complete(false);
            }
            OnComplete();
        }
        return !bDone;
    }

    protected void OnComplete()
    {
        // Removes what the fade found: by object when SetRemoveTarget supplied one, otherwise by
        // the resolved name.
        switch (RemoveTarget)
        {
            case RemoveType.None:
                break;
            case RemoveType.Background:
                if (!bRemoveBackground)
                {
                    ImageManager.Instance.RemoveBackground(ProcessedName);
                }
                else
                {
                    ImageManager.Instance.RemoveBackground(BackgroundToRemove);
                }
                break;
            case RemoveType.BGM:
                // The BGM case destroys every background music track, not one by name.
                AudioManager.Instance.DestroyAllBGMs();
                break;
            case RemoveType.Button:
                if (!bRemoveButton)
                {
                    CanvasManager.Instance.RemoveButton(ProcessedName);
                }
                else
                {
                    CanvasManager.Instance.RemoveButton(ButtonToRemove);
                }
                break;
            case RemoveType.Image:
                if (!bRemoveImage)
                {
                    CanvasManager.Instance.RemoveImage(ProcessedName);
                }
                else
                {
                    CanvasManager.Instance.RemoveImage(ImageToRemove);
                }
                break;
            case RemoveType.Label:
                if (!bRemoveLabel)
                {
                    CanvasManager.Instance.RemoveLabel(ProcessedName);
                }
                else
                {
                    CanvasManager.Instance.RemoveLabel(LabelToRemove);
                }
                break;
            case RemoveType.SFX:
                if (!bRemoveSFX)
                {
                    AudioManager.Instance.RemoveAudio(ProcessedName);
                }
                else
                {
                    AudioManager.Instance.RemoveAudio(SFXToRemove);
                }
                break;
        }
        bDone = true;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(FadeOutGSC);
    }
}
