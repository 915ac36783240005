/*
 * Script command that stages a background texture for a later transition. Begin loads the image by
 * its bare file name and hands it to TransitionManager with a speed, but starts no fade itself,
 * and DoUpdate returns false at once.
 */
using UnityEngine;
using System.IO;

public class BackgroundAnimationFadeInGSC : GameScriptCommand {

// Property definitions

    public string Filename;
    public int Duration;

    protected bool bNothingToLoad;
    protected IxsafenResourceRequest Loader;

// Function definitions

    public BackgroundAnimationFadeInGSC(string F, int D) {
        Filename = F;
        Duration = D;
    }

    protected override void Begin() {
        bNothingToLoad = false;
        // A null name returns before touching TransitionManager, so any transition already staged
        // stays as it is.
        if (Filename == null) {
            bNothingToLoad = true;
            return;
        }

        // An empty name, or one shorter than five characters, stages a null texture with speed 0
        // instead.
        if (Filename == string.Empty || Filename.Length < 5) {
            bNothingToLoad = true;
            TransitionManager.Instance.SetupTransition(null, 0);
            return;
        }

        string PureFile = Path.GetFileNameWithoutExtension(Filename);
        Texture2D tex = ResourceManager.Instance.Load(PureFile) as Texture2D;

        // Zero duration gives speed 0 so there is no division by zero; otherwise, for example,
        // Duration 400 gives 1280 / 400 = 3.2.
        if (Duration == 0) {
            TransitionManager.Instance.SetupTransition(tex, 0);
        }
        else {
            TransitionManager.Instance.SetupTransition(tex, 1280.0f / Duration);  // move 1280 px in Duration time
        }
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
        Loader = null;
    }

    protected override System.Type GetCommandType() {
        return typeof(BackgroundAnimationFadeInGSC);
    }
}
