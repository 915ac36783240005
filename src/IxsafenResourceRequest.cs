/*
 * Holds the state of one asset load: its path, either a ResourceRequest or a WWW request, a flag
 * saying whether to load from Resources, the loaded asset, and done and awaiting-removal flags.
 * Apart from its constructors, the class only stores what callers assign through its properties.
 */
using UnityEngine;

public class IxsafenResourceRequest {

	protected WWW wwwWWWRequest;
	protected ResourceRequest rrRequest;
	protected bool bAwaitingRemoval;
	protected bool bIsDone;
	protected Object MyAsset;
	protected string MyPath;
	/// <summary>
	/// Defaults to true. Only the two-argument constructor can set it to something else.
	/// </summary>
	protected bool bLoadFromResources = true;

	public IxsafenResourceRequest(string Path)	{
		bIsDone = false;
		MyAsset = null;
		MyPath = Path;
		bAwaitingRemoval = false;
	}

	public IxsafenResourceRequest(string Path, bool bFromResources) {
		bIsDone = false;
		MyAsset = null;
		MyPath = Path;
		bAwaitingRemoval = false;
		bLoadFromResources = bFromResources;
	}

	// properties

	public WWW WWWRequest {
		get {return wwwWWWRequest;}
		set {wwwWWWRequest = value;}
	}

	public ResourceRequest Request {
		get {return rrRequest;}
		set {rrRequest = value;}
	}

	/// <summary>
	/// Checks the ResourceRequest before the WWW request. With neither set it reports true, so a
	/// request that was never started counts as finished.
	/// </summary>
	public bool RequestIsDone {
		get {
			if (Request!=null) {
				return Request.isDone;
			} else if (WWWRequest!=null) {
				return WWWRequest.isDone;
			} else {
				return true;
			}
		}
	}

	/// <summary>
	/// Reads progress only from the ResourceRequest. A request backed only by WWW always reports 0.
	/// </summary>
	public float progress {
		get {
			if (Request!=null) {
				return Request.progress;
			} else {
				return 0.0f;
			}
		}
	}

	public bool awaitingRemoval {
		get {return bAwaitingRemoval;}
		set {bAwaitingRemoval = value;}
	}

	public bool LoadFromResources {
		get {return bLoadFromResources;}
		set {bLoadFromResources = value;}
	}

	/// <summary>
	/// Separate from RequestIsDone: it changes only when a caller sets it.
	/// </summary>
	public bool isDone {
		get {return bIsDone;}
		set {bIsDone = value;}
	}

	public Object asset {
		get {return MyAsset;}
		set {MyAsset = value;}
	}

	public string path {
		get {return MyPath;}
	}
}
