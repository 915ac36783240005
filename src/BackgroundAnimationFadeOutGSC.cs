/*
 * Script command that fades the current background out and waits for the fade to finish. The
 * constructor decides whether a duration was given, Begin loads the texture, stages it with a
 * speed and starts the fade-out, and the OnComplete callback sets bDone and clears the transition.
 */
using UnityEngine;
using System.IO;
using DG.Tweening;

public class BackgroundAnimationFadeOutGSC : GameScriptCommand {

// Property definitions

    public string Filename;
    public int Duration;

    protected bool bUseDefaultDuration;
    protected IxsafenResourceRequest Loader;
    protected bool bLoaded;
    protected bool bDone;

// Function definitions

    public BackgroundAnimationFadeOutGSC(string F, string D) {
        bUseDefaultDuration = false;
        Filename = F;
        // Only a name longer than four characters lets a null, empty or single-space D fall back
        // to the default speed; in every other case D must be an integer string for int.Parse.
        if (F != null && F != string.Empty && F != " " && F.Length > 4) {
            if (D == null) {
                bUseDefaultDuration = true;
                return;
            }
            else if (D == string.Empty || D == " ") {
                bUseDefaultDuration = true;
                return;
            }
        }
        Duration = int.Parse(D);
    }

    protected override void Begin() {
        bLoaded = false;
        bDone = false;

        string PureFile = Path.GetFileNameWithoutExtension(Filename);
        Texture2D tex = ResourceManager.Instance.Load(PureFile) as Texture2D;

        if (bUseDefaultDuration) {
            // The default speed is 0.5; an explicit Duration of 640 gives 1280 / 640 = 2.
            TransitionManager.Instance.SetupTransition(tex, 0.5f);
        }
        else {
            TransitionManager.Instance.SetupTransition(tex, 1280.0f / Duration);  // move 1280 px in Duration time
        }

        TransitionManager.Instance.FadeOutBackground(OnComplete);
    }

    protected override bool DoUpdate(float DT) {
        // Reports true until the fade's callback, OnComplete, sets bDone.
        return !bDone;
    }

    protected void OnComplete() {
        bDone = true;
        TransitionManager.Instance.Clear();
    }

    protected override void Finish() {
        Loader = null;
    }

    protected override System.Type GetCommandType() {
        return typeof(BackgroundAnimationFadeOutGSC);
    }

}
