/*
 * A scene singleton, set in Awake, that indexes the clips and textures assigned in the inspector
 * by asset name so they can be looked up. It also wraps two loads that block until done, and each
 * one calls GameScriptManager.ResetDeltaTime before it loads. Instance is null until Awake has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour {

	protected static ResourceManager rmInstance;
	protected List<IxsafenResourceRequest> PendingRequests ;
	protected IxsafenResourceRequest CurrentResourceRequest;

	public static ResourceManager Instance {
		get {return rmInstance;}
	}

	protected Dictionary<string, AudioClip> AudioMap ;
	protected Dictionary<string, Texture2D> TextureMap ;
	public AudioClip[] LoadedClips;
	public Texture2D[] LoadedTextures;




	// Use this for initialization
	void Awake () {
		rmInstance = this;
		PendingRequests = new List<IxsafenResourceRequest>();
		CurrentResourceRequest = null;

		CreateAssetMaps();
	}

	protected void CreateAssetMaps() {
		AudioMap = new Dictionary<string, AudioClip>();
		foreach (AudioClip A in LoadedClips) {
			// Dictionary.Add throws on a duplicate key, so two clips or two textures with the same
			// name make Awake fail partway through.
			AudioMap.Add(A.name,A);
		}
		TextureMap = new Dictionary<string, Texture2D>();
		foreach (Texture2D T in LoadedTextures) {
			TextureMap.Add(T.name,T);
		}
	}

	public bool AudioClipIsLoaded(string N) {
		return AudioMap.ContainsKey(N);
	}
		
	public AudioClip GetAudioClip(string N) {
		// The indexer throws KeyNotFoundException for an unknown name. Check AudioClipIsLoaded
		// first if the name may be missing.
		return AudioMap[N];
	}

	public bool Texture2DIsLoaded(string N) {
		return TextureMap.ContainsKey(N);
	}
		
	public Texture2D GetTexture2D(string N) {
		return TextureMap[N];
	}





	public Object LoadWWW(string FilenameAndPath) {
		GameScriptManager.Instance.ResetDeltaTime();
		WWW www = new WWW("file:///"+FilenameAndPath);
		while(!www.isDone) {
			// do nothing
		}
		return www.texture;
	}


	public Object Load(string ResourcePath) {
		GameScriptManager.Instance.ResetDeltaTime();
		return Resources.Load(ResourcePath);
	}

	public void FreeUnusedResources() {
		Resources.UnloadUnusedAssets();
	}
}
