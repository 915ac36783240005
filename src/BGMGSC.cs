/*
 * Script command that replaces the current background music. Begin strips the path and extension
 * from the file name, loads the clip through ResourceManager, removes any BGM already registered,
 * then adds the new clip with its name and loop count.
 */
using UnityEngine;
using System.IO;

public class BGMGSC : GameScriptCommand {

    public string Name;
    public string Filename;
    public string NumLoops;

    protected IxsafenResourceRequest Loader;
    protected string PureFile;
    protected bool bSkip;

    public BGMGSC(string L, string F) {
        // We just handle it poorly if there are "slot" loops
        if (L.Contains(".mp3") && F == string.Empty) {
            Name = L;
            Filename = L;
            NumLoops = "1";
        }
        else {
            Name = F;
            Filename = F;
            NumLoops = L;
        }
    }

    protected override void Begin() {
		PureFile = Path.GetFileNameWithoutExtension(Filename);
		// Load gets only the bare name, so "bgm/theme.mp3" becomes "theme"; the as cast leaves
		// clip null if the asset is not an AudioClip.
		AudioClip clip = ResourceManager.Instance.Load(PureFile) as AudioClip;

        AudioManager.Instance.RemoveBGM();
        AudioManager.Instance.AddBGM(Name, PureFile, clip, NumLoops);
    }

    protected override bool DoUpdate(float DT) {
        if (bSkip) {
            AudioManager.Instance.RemoveBGM();
            return false;
        }

        return false;
    }

    protected override void Finish() {
        Loader = null;
    }

    protected override System.Type GetCommandType() {
        return typeof(BGMGSC);
    }

}
