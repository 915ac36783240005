/*
 * Script command that either removes a named background or shows a new one. For a non-empty file
 * it adds the texture fully transparent, then either fades it in through a pending transition or
 * shows it at once. Either way every other background is removed once the new one is shown.
 * DoUpdate keeps the command running while a removal is unfinished, or until the pending
 * transition duration has elapsed.
 */
using UnityEngine;
using System.IO;
using DG.Tweening;

public class BackgroundGSC : GameScriptCommand {

// Property definitions

    public string Name;
    public string Filename;

    public bool DoNotMakeOpaque;

    protected bool bDone;
    protected bool bLoaded;
    protected IxsafenResourceRequest Loader;
    protected string PureFile;
    protected bool bRemoveInstead;

    protected float PendingDuration;

// Function definitions

    public BackgroundGSC(string N, string F) {
        Name = N;
        Filename = F;

        // An empty file name means the command removes the background called Name instead of
        // showing one.
        if (Filename == string.Empty) {
            bRemoveInstead = true;
        }
    }

    protected override void Begin() {
        PendingDuration = 0;

        if (bRemoveInstead) {
            // Only the removal path expands variable names inside Name; the add path uses Name as
            // given.
            string Processed = ProcessVariableNamesInString(Name);
            ImageManager.Instance.RemoveBackground(Processed);
            bDone = true;
        }
        else {
            bLoaded = false;
            bDone = false;

            PureFile = Path.GetFileNameWithoutExtension(Filename);
            Texture2D tex = ResourceManager.Instance.Load(PureFile) as Texture2D;

            // Any asset already under Name is removed before the new background is added with
            // alpha 0.
            RemoveAsset(Name);
            ImageManager.Instance.AddBackground(Name, PureFile, tex, 0, 0, new Color(1.0f,1.0f,1.0f,0.0f) );  // we start alpha'd out, and the tween/transition fades it in

            PendingDuration = TransitionManager.Instance.GetPendingDuration();
            // A pending duration above 0.001, staged earlier through TransitionManager, starts a
            // fade; its callback makes the image opaque, removes the other backgrounds and clears
            // the transition.
            if (PendingDuration > 0.001f) {
                TransitionManager.Instance.FadeInBackground(Name, tex, () => {
                        bDone = true;
                        ImageManager.Instance.BackgroundColor(Name, Color.white);
                        ImageManager.Instance.RemoveAllBackgroundsExcept(Name); 
                        TransitionManager.Instance.Clear();
                });
            }
            else {
                TransitionManager.Instance.InstantBackground(Name, tex);
                // Without a transition, DoNotMakeOpaque keeps the new background at alpha 0
                // instead of opaque white.
                if (!DoNotMakeOpaque) {
                    ImageManager.Instance.BackgroundColor(Name, Color.white);
                }
                else {
                    ImageManager.Instance.BackgroundColor(Name, new Color(1.0f, 1.0f, 1.0f, 0.0f) );
                }
                ImageManager.Instance.RemoveAllBackgroundsExcept(Name);
            }
        }
    }

    protected override bool DoUpdate(float DT) {
        if (bRemoveInstead) {
            return !bDone;
        }
        else {
            // With PendingDuration 0.5 this stays true until ExecutionTime reaches 0.5; with no
            // transition PendingDuration is 0, so the first call returns false.
            return ExecutionTime < PendingDuration;
        }
    }

    protected override void Finish() {
        Loader = null;
    }

    protected override System.Type GetCommandType() {
        return typeof(BackgroundGSC);
    }

}
