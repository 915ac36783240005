/*
 * Plays and tracks named audio: background tracks and effects each sit in a dictionary keyed by
 * name, plus at most one voice clip. Each Add method builds a GameObject with an AudioSource under
 * SFXParent, starts it at the volume from GameOptionsManager and registers it. Update counts down
 * effect repeats and drops finished effects and a finished voice. GetSnapshot and SetSnapshot save
 * and rebuild the whole set, reloading clips from Resources by filename and seeking each source to
 * its saved time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AudioManager : MonoBehaviour 
{
	public Transform SFXParent = null;

	/// <summary>
	/// Set by the most recent Awake; it is null until an instance has woken, so Instance must not
	/// be used earlier.
	/// </summary>
	protected static AudioManager amInstance = null;
	protected Dictionary<string, SFXItem> SFXMap = null;
	protected Dictionary<string, BGMItem> BGMMap = null; 
	/// <summary>
	/// Only one voice exists at a time; AddVoice destroys the previous one.
	/// </summary>
	protected VoiceItem CurrentVoice;

	public static AudioManager Instance
	{
		get
		{
			return amInstance;
		}	
	}

	private void Awake()
	{
		amInstance = this;
		SFXMap = new Dictionary<string, SFXItem>();
		BGMMap = new Dictionary<string, BGMItem>();
	}

	/// <summary>
	/// Stores the loop spec string rather than the remaining count, so a restored effect starts its
	/// repeats again from the full count.
	/// </summary>
	public AudioManagerSnapshot GetSnapshot()
	{
		AudioManagerSnapshot Snapshot = new AudioManagerSnapshot();
		foreach (SFXItem Item in SFXMap.Values)
		{
			SnapshotSFX SSFX = new SnapshotSFX();
			SSFX.Name = Item.Name;
			SSFX.Filename = Item.ActualFilename;
			SSFX.NumLoops = Item.NumTimes;
			SSFX.PlayTime = Item.Source.time;
			Snapshot.SFXList.Add(SSFX);
		}
		foreach (BGMItem Item in BGMMap.Values)
		{
			SnapshotBGM SBGM = new SnapshotBGM();
			SBGM.Name = Item.Name;
			SBGM.Filename = Item.ActualFilename;
			SBGM.NumLoops = Item.NumTimes;
			SBGM.PlayTime = Item.Source.time;
			Snapshot.BGMList.Add(SBGM);
		}
		if (CurrentVoice != null)
		{
			Snapshot.CurrentVoice = new SnapshotVoice();
			Snapshot.CurrentVoice.Name = CurrentVoice.Name;
			Snapshot.CurrentVoice.Filename = CurrentVoice.PureFile;
			Snapshot.CurrentVoice.PlayTime = CurrentVoice.Source.time;
		}
		return Snapshot;
	}

	public void SetSnapshot(AudioManagerSnapshot Snapshot)
	{
		// Everything is cleared first so the Add calls below cannot collide with existing names;
		// BGMMap.Add would throw on a duplicate.
		DestroyAllBGMs();
		DestroyAllSFXs();
		RemoveAllVoices();
		foreach (SnapshotBGM SBGM in Snapshot.BGMList)
		{
			// The stored filename is used as the Resources path, and the seek happens after AddBGM
			// has already started playback.
			BGMItem NewItem = AddBGM(SBGM.Name, SBGM.Filename, Resources.Load(SBGM.Filename) as AudioClip, SBGM.NumLoops);
			NewItem.Source.time = SBGM.PlayTime;
		}
		foreach (SnapshotSFX SSFX in Snapshot.SFXList)
		{
			SFXItem NewItem = AddSFX(SSFX.Name, SSFX.Filename, Resources.Load(SSFX.Filename) as AudioClip, SSFX.NumLoops);
			NewItem.Source.time = SSFX.PlayTime;
		}
		if (Snapshot.CurrentVoice != null)
		{
			VoiceItem NewItem = AddVoice(Snapshot.CurrentVoice.Name, Snapshot.CurrentVoice.Filename, Resources.Load(Snapshot.CurrentVoice.Filename) as AudioClip);
			NewItem.Source.time = Snapshot.CurrentVoice.PlayTime;
		}
	}

	/// <summary>
	/// Only affects sources that already exist; later Add calls read the volume from
	/// GameOptionsManager again.
	/// </summary>
	public void SetBGMVolume(float V)
	{
		foreach (BGMItem Item in BGMMap.Values)
		{
			Item.Source.volume = V;
		}
	}

	public void RemoveAllBGMs()
	{
		DestroyAllBGMs();
	}

	public void DestroyAllBGMs()
	{
		// Keys are copied first because RemoveAudio removes entries from the dictionary, and
		// changing it while enumerating its keys throws.
		List<string> RemovalList = new List<string>();
		foreach (string Name in BGMMap.Keys)
		{
			RemovalList.Add(Name);
		}
		foreach (string Name in RemovalList)
		{
			RemoveAudio(Name);
		}
	}

	public void RemoveAllSFXs()
	{
		DestroyAllSFXs();
	}

	public void SetSFXVolume(float V)
	{
		foreach (SFXItem Item in SFXMap.Values)
		{
			Item.Source.volume = V;
		}
	}

	protected void DestroyAllSFXs()
	{
		List<string> RemovalList = new List<string>();
		foreach (string Name in SFXMap.Keys)
		{
			RemovalList.Add(Name);
		}
		foreach (string Name in RemovalList)
		{
			RemoveAudio(Name);
		}
	}

	public void RemoveAllVoices()
	{
		RemoveCurrentVoice();
	}

	public BGMItem AddBGM(string Name, string ActualFilename, AudioClip C, string NumTimes)
	{
		// Create the holder object.
		GameObject ItemObject = new GameObject(Name);

		// Add the BGMItem item.
		BGMItem Item = ItemObject.AddComponent<BGMItem>();
		Item.Name = Name;
		Item.ActualFilename = ActualFilename;
		Item.NumTimes = NumTimes;


		// Add the source and then set the clip.
		Item.Source = ItemObject.AddComponent<AudioSource>();
		Item.Source.clip = C;
		// A null clip is only logged; the item is still created and registered.
		if (C == null)
		{
			Debug.Log("Null clip!");
		}

		// Set whether ot not we are going to loop based on the number of times passed in.
		if (NumTimes.Contains("repeat"))
		{
			Item.Source.loop = true;
			Item.NumLoops = -1;
		}
		else
		{
			// Text that is not a whole integer leaves NumLoops at its default. Update only walks
			// SFXMap, so a non-repeating track plays once and stays registered until removed.
			int Num;
			if (int.TryParse(NumTimes, out Num))
			{
				Item.NumLoops = Num;
			}
			Item.Source.loop = false;
		}

		// Play it.
		Item.Source.Play();
		Item.Source.volume = GameOptionsManager.Instance.BGMVolume;

		// Set the parent.
		Item.transform.SetParent(SFXParent);
		// Dictionary.Add throws on a name already in BGMMap, whereas AddSFX replaces an existing
		// entry.
		BGMMap.Add(Name, Item);
		return Item;
	}

	public VoiceItem AddVoice(string Name, string ActualFilename, AudioClip C)
	{
		// Create the holder object.
		GameObject ItemObject = new GameObject(Name);

		// Add the VoiceItem item.
		VoiceItem Item = ItemObject.AddComponent<VoiceItem>();
		Item.Name = Name;
		Item.PureFile = ActualFilename;


		// Add the source and then set the clip.
		Item.Source = ItemObject.AddComponent<AudioSource>();
		Item.Source.clip = C;

		// Set whether ot not we are going to loop based on the number of times passed in.
		Item.Source.loop = false;

		// Play it.
		Item.Source.Play();
		Item.Source.volume = GameOptionsManager.Instance.VoiceVolume;

		// Set the parent.
		Item.transform.SetParent(SFXParent);
		// The old voice is destroyed without a fade while the new one has already started.
		if (CurrentVoice != null)
		{
			GameObject.Destroy(CurrentVoice.gameObject);
		}
		CurrentVoice = Item;
		return Item;
	}

	public SFXItem AddSFX(string Name, string ActualFilename, AudioClip C, string NumTimes)
	{
		// Create the holder object.
		GameObject ItemObject = new GameObject(Name);

		// Add the SFXItem item.
		SFXItem Item = ItemObject.AddComponent<SFXItem>();
		Item.Name = Name;
		Item.NumTimes = NumTimes;
		Item.ActualFilename = ActualFilename;

		// Add the source and then set the clip.
		Item.Source = ItemObject.AddComponent<AudioSource>();
		Item.Source.clip = C;

		// Set whether ot not we are going to loop based on the number of times passed in.
		if (NumTimes.Contains("repeat"))
		{
			// The source loops by itself. NumLoops of -1 makes Update remove the item if it ever
			// reports that it is not playing.
			Item.Source.loop = true;
			Item.NumLoops = -1;
		}
		else
		{
			int Num;
			// Example: "2" sets NumLoops to 2. Each time the clip ends, Update decrements the
			// count and replays at 1 and 0, then removes the effect at -1, so it plays three
			// times. Unparseable text gives 0, which means a single play.
			if (int.TryParse(NumTimes, out Num))
			{
				Item.NumLoops = Num;
			}
			else
			{
				Item.NumLoops = 0;
			}
			Item.Source.loop = false;
		}

		// Play it.
		Item.Source.Play();
		Item.Source.volume = GameOptionsManager.Instance.SFXVolume;

		// Set the parent.
		Item.transform.SetParent(SFXParent);

		// An effect with the same name is removed before the new one is stored; the new object was
		// already started above.
		if (SFXMap.ContainsKey(Name))
		{
			RemoveAudio(Name);
		}

		SFXMap.Add(Name, Item);
		return Item;
	}

	void Update()
	{
		List<string> RemovalList = new List<string>();
		foreach (SFXItem Item in SFXMap.Values)
		{

			// isPlaying is also false while a source is paused, so a paused effect counts as
			// finished.
			if (!Item.Source.isPlaying)
			{
				Item.NumLoops = Item.NumLoops - 1;
				if (Item.NumLoops < 0)
				{
					// Item.name is the GameObject name, which AddSFX set to the same string as the
					// map key.
					RemovalList.Add(Item.name);
				}
				else
				{
					Item.Source.Play();
				}
			}
		}
		if (CurrentVoice != null && !CurrentVoice.Source.isPlaying)
		{
			RemoveCurrentVoice();
		}
		// Removal waits until the loop is done because RemoveAudio edits SFXMap.
		foreach (string Name in RemovalList)
		{
			RemoveAudio(Name);
		}
	}

	public bool AnyVoicesPlaying()
	{
		if (CurrentVoice != null)
		{
			if (CurrentVoice.Source.isPlaying)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public void RemoveCurrentVoice()
	{
		if (CurrentVoice != null)
		{
			GameObject.Destroy(CurrentVoice.gameObject);
			CurrentVoice = null;
		}
	}
	public void RemoveAudio(SFXItem Item)
	{
		// Destroyed stops the same item from being destroyed and removed twice; the map entry is
		// removed by Item.Name.
		if (Item != null && !Item.Destroyed)
		{
			
			GameObject.Destroy(Item.gameObject);
			SFXMap.Remove(Item.Name);
			Item.Destroyed = true;
		}
	}

	public void RemoveAudio(string Name)
	{
		SFXItem The_SFX;
		// Effects are searched before background tracks, and this method never touches the voice.
		if (SFXMap.TryGetValue(Name, out The_SFX))
		{
			GameObject.Destroy(The_SFX.gameObject);
			SFXMap.Remove(Name);
			The_SFX.Destroyed = true;
		}
		else
		{
			BGMItem The_BGM;
			if (BGMMap.TryGetValue(Name, out The_BGM))
			{
				GameObject.Destroy(The_BGM.gameObject);
				BGMMap.Remove(Name);
			}
		}
	}

	/// <summary>
	/// Gives the same result as DestroyAllBGMs but removes entries directly from BGMMap, without
	/// the effect lookup.
	/// </summary>
	public void RemoveBGM()
	{
		List<BGMItem> RemovalList = new List<BGMItem>();
		BGMItem Item;
		foreach (string Name in BGMMap.Keys)
		{
			Item = BGMMap[Name];
			RemovalList.Add(Item);
		}
		foreach (BGMItem RemovedItem in RemovalList)
		{
			GameObject.Destroy(RemovedItem.gameObject);
			BGMMap.Remove(RemovedItem.Name);
		}
	}

	public Tweener FadeIn(string Name, float Duration, TweenCallback Complete)
	{
		SFXItem The_SFX;
		if (SFXMap.TryGetValue(Name, out The_SFX))
		{
			// Volume is forced to 0 so the fade starts from silence. A name not in SFXMap returns
			// null and Complete never runs.
			The_SFX.Source.volume = 0;
			return The_SFX.Source.DOFade(GameOptionsManager.Instance.SFXVolume, Duration).OnComplete(Complete);
		}
		return null;
	}

	public Tweener FadeInBGM(float Duration, TweenCallback Complete)
	{
		int Index = 0;
		Tweener TheEvent = null;
		foreach (BGMItem Item in BGMMap.Values)
		{
			// Only the first track's tween gets Complete and is returned; with no tracks the
			// result is null and Complete never runs.
			if (Index == 0)
			{
				Item.Source.volume = 0;
				TheEvent = Item.Source.DOFade(GameOptionsManager.Instance.BGMVolume, Duration).OnComplete(Complete);
			}
			else
			{
				Item.Source.volume = 0;
				Item.Source.DOFade(GameOptionsManager.Instance.BGMVolume, Duration);
			}
			Index += 1;
		}
		return TheEvent;
	}

	public Tweener FadeOut(string Name, float Duration, TweenCallback Complete, out FadeOutGSC.RemoveType Remove,

		FadeOutGSC.SetRemoveTargetDelegate SetRemoveTarget)
	{
		SFXItem The_SFX;
		if (SFXMap.TryGetValue(Name, out The_SFX))
		{
			Remove = FadeOutGSC.RemoveType.SFX;
			// Very short durations skip the tween: Complete runs at once, SetRemoveTarget is not
			// called, and null is returned.
			if (Duration < 0.01f)
			{
				Complete();
				return null;
			}
			else
			{
				// The effect goes in the fifth argument so the caller can remove it later; the
				// tween itself only lowers the volume.
				SetRemoveTarget(null, null, null, null, The_SFX);
				return The_SFX.Source.DOFade(0, Duration).OnComplete(Complete);
			}
		}
		Remove = FadeOutGSC.RemoveType.None;
		return null;
	}

	public Tweener FadeOutBGM(float Duration, TweenCallback Complete, out FadeOutGSC.RemoveType Remove)
	{
		int Index = 0;
		Tweener TheEvent = null;
		// Remove becomes BGM only if at least one track exists; removing the tracks after the fade
		// is left to the caller.
		Remove = FadeOutGSC.RemoveType.None;
		foreach (string Name in BGMMap.Keys)
		{
			BGMItem Item = BGMMap[Name];
			if (Index == 0)
			{
				Remove = FadeOutGSC.RemoveType.BGM;
				TheEvent = Item.Source.DOFade(0, Duration).OnComplete(Complete);
			}
			else
			{
				Item.Source.DOFade(0, Duration);
			}
			Index += 1;
		}
		return TheEvent;
	}
}
