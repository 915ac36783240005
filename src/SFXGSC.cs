using UnityEngine;
using System.IO;

/// <summary>
/// Plays or removes a sound effect or a voice, depending on the constructor and on whether a
/// filename was given.
/// </summary>
public class SFXGSC : GameScriptCommand
{
	public string Name;
	public string Filename;
	public string NumLoops;
    public bool IsVoice;

	protected bool bRemove;

    protected string PureFile;
    protected IxsafenResourceRequest Loader;

	public SFXGSC( string N, string F, string L )
	{
		Name = N;
        Filename = F;

        // With no filename, a Name containing ".mp3" is used as the file. Any other name means
        // remove.
        if ( Filename == string.Empty )
        {
            // We could be using the name as the filename - we may want to filter for .wav or .mp3 only?
            if (N.Contains(".mp3") == true)
            {
                Filename = N;
            }
            else
            {
                // Only valid if we are removing it
                bRemove = true;
            }
        }

		NumLoops = L;
        IsVoice = false;
	}

    public SFXGSC(string N, string F, bool V)
    {
        Name = N;
        Filename = F;

        // A voice with neither name nor filename removes the current voice.
        if ( Filename == string.Empty )
        {
            Filename = N;
        }
        
        if ( Filename == string.Empty )
        {
            bRemove = true;
        }

		NumLoops = string.Empty;
        IsVoice = V;
    }

    override protected void Begin()
    {
        if (bRemove == true)
        {
            // If the name and filename are empty then we are remove the current voice 
            if ( Name == string.Empty )
            {
                AudioManager.Instance.RemoveCurrentVoice();
            }
            else
            {
                AudioManager.Instance.RemoveAudio(Name);
            }
        }
        else
        {
            // Postprocess the filename to be sure to remove any variables if included
            string PPFile = ProcessVariableNamesInString(Filename);
            
            // The resource is loaded by bare file name, with the directory and extension dropped.
            PureFile = Path.GetFileNameWithoutExtension(PPFile);
            AudioClip SFX = ResourceManager.Instance.Load( PureFile ) as AudioClip;

            if (IsVoice == false)
            {
                AudioManager.Instance.AddSFX(Name, PureFile, SFX, NumLoops);
            }
            else
            {
                AudioManager.Instance.AddVoice(Name, PureFile, SFX);
            }
        }
	}

	override protected bool DoUpdate( float DT )
    {
        return false;
	}

	override protected void Finish()
    {
        Loader = null;
	}

	override protected System.Type GetCommandType()
	{
		return typeof( SFXGSC );
	}
}
