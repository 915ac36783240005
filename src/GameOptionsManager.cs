/*
 * Keeps one GameOptions record alive across scenes and mirrors it to Config.xml under Unity's
 * persistent data path. Awake registers the static instance and loads the file. A missing file, or
 * a root other than LucyConfig, falls back to defaults and writes a fresh file. Loading also
 * rebuilds the global int and string variables and hands them to the VariableManager one frame
 * later. Saving reads those globals back from the VariableManager, so Save can only run once that
 * manager exists. Every property setter writes through to the record and rewrites the whole file.
 */
using UnityEngine;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameOptionsManager : MonoBehaviour
{
	/// <summary>
	/// Set only in Awake, so Instance returns null until this component has woken.
	/// </summary>
	protected static GameOptionsManager gomInstance;
	public GameOptions Options;

	public static GameOptionsManager Instance
	{
		get
		{
			return gomInstance;
		}
	}

	void Awake()
	{
		// The instance is set before Load so that anything reached from Load can already use
		// Instance, and DontDestroyOnLoad keeps the settings alive across scene loads.
		gomInstance = this;
		DontDestroyOnLoad(gameObject);
		Load();
	}

	public void Load()
	{
		// A GameOptions that is already assigned is reused, and its fields are then overwritten
		// either from the file or by SetDefaults.
		if (Options == null)
		{
			Options = new GameOptions();
		}
		String ConfigFilename = Application.persistentDataPath + "/Config.xml";

		XmlDocument Document = new XmlDocument();
		// With no resolver, the XmlDocument does not fetch external DTDs or entities named in the
		// file.
		Document.XmlResolver = null;
		if (File.Exists(ConfigFilename))
		{
			Document.Load(ConfigFilename);

			XmlElement RootElement = Document.DocumentElement;

			// Any other root name is treated as a foreign file: defaults are applied and the file
			// is overwritten by Save.
			if (RootElement.Name == "LucyConfig")
			{
				// These attributes are all required, because a missing one makes the Parse call
				// throw and nothing here catches it.
				Options.bFullscreen = Boolean.Parse(RootElement.GetAttribute("Fullscreen"));
				Options.fBGMVolume = float.Parse(RootElement.GetAttribute("BGMVolume"));
				Options.fSFXVolume = float.Parse(RootElement.GetAttribute("SFXVolume"));
				Options.fVoiceVolume = float.Parse(RootElement.GetAttribute("VoiceVolume"));
				Options.fTextSpeed = float.Parse(RootElement.GetAttribute("TextSpeed"));
				Options.fTextWindow = float.Parse(RootElement.GetAttribute("TextWindow"));
				// Enum.Parse matches the enum member name that Save writes with ToString, such as
				// Japanese.
				Options.lVoiceLanguage =(GameOptions.Language)Enum.Parse(typeof(GameOptions.Language),RootElement.GetAttribute("VoiceLanguage"));

				// And now, the globals:
				XmlNode GlobalVariablesNode = RootElement.SelectSingleNode("GlobalVariables");
				// The map is built even when there is no GlobalVariables node, in which case an
				// empty map replaces the manager's globals.
				Dictionary<string,Variable> GlobalVariableMap = new Dictionary<string,Variable>();

				if (GlobalVariablesNode != null)
				{
					XmlNode IntVariablesNode = GlobalVariablesNode.SelectSingleNode("IntVariables");
					XmlNodeList IntNodeList = IntVariablesNode.SelectNodes("GlobalInt");
					// Every child of IntVariables is read as an int variable and must carry Name,
					// CurrentValue and Global attributes.
					foreach (XmlNode N in IntVariablesNode)
					{
						string Name = N.Attributes["Name"].InnerText;
						int CurrentValue = Int32.Parse(N.Attributes["CurrentValue"].InnerText);
						bool bGlobal = Boolean.Parse(N.Attributes["Global"].InnerText);
						VariableTrigger VT = null;
						XmlAttribute TSN = N.Attributes["TriggerScriptName"];
						XmlAttribute TBN = N.Attributes["TriggerBookmarkName"];
						// A trigger is built only when both trigger attributes are present, which
						// matches Save writing both or neither.
						if (TSN!=null && TBN!=null)
						{
							VT = new VariableTrigger(Name,TSN.InnerText,TBN.InnerText);
						}
				
						VariableInt NewInt = new VariableInt(Name,CurrentValue,bGlobal,VT);
						// Ints and strings share one map, so Add throws if a name repeats within
						// or across the two lists.
						GlobalVariableMap.Add(NewInt.Name,NewInt);
					}

					XmlNode StringVariablesNode = GlobalVariablesNode.SelectSingleNode("StringVariables");
					XmlNodeList StringNodeList = StringVariablesNode.SelectNodes("GlobalString");
					foreach (XmlNode N in StringVariablesNode)
					{
						string Name = N.Attributes["Name"].InnerText;
						string Value = N.Attributes["Value"].InnerText;
						bool bGlobal = Boolean.Parse(N.Attributes["Global"].InnerText);
						VariableTrigger VT = null;
						XmlAttribute TSN = N.Attributes["TriggerScriptName"];
						XmlAttribute TBN = N.Attributes["TriggerBookmarkName"];
						if (TSN!=null && TBN!=null)
						{
							VT = new VariableTrigger(Name,TSN.InnerText,TBN.InnerText);
						}
						
						VariableString NewString = new VariableString(Name,Value,bGlobal,VT);
						GlobalVariableMap.Add(NewString.Name,NewString);
					}
				}
				// The map is assigned one frame later inside the coroutine, rather than here, so
				// that VariableManager.Instance can exist by then.
				StartCoroutine(SetVariableManagerGlobals(GlobalVariableMap));
			}
			else
			{
				// Save needs VariableManager for the globals, so the file is written now if the
				// manager exists and otherwise one frame later.
				SetDefaults();
				if (VariableManager.Instance != null)
				{
					Save();
				}
				else
				{
				    StartCoroutine(WaitThenSave());
				}
			}
		}
		else
		{
			SetDefaults();
			if (VariableManager.Instance != null)
			{
				Save();
			}
			else
			{
            	StartCoroutine(WaitThenSave());
			}
		}
	}

	IEnumerator WaitThenSave()
	{
		yield return 1;
		Save();
	}

	IEnumerator SetVariableManagerGlobals(Dictionary<string,Variable> GlobalVariableMap)
	{
		// Waits one frame, then replaces the whole global map, which discards any globals the
		// manager held before.
		yield return 1;
		VariableManager.Instance.GlobalVariableState.GlobalVariableMap = GlobalVariableMap;
	}


	/// <summary>
	/// Rebuilds the document from scratch on every call and overwrites the file, using the element
	/// and attribute names that Load reads back.
	/// </summary>
	public void Save()
	{
		String ConfigFilename = Application.persistentDataPath + "/Config.xml";

		XmlDocument Document = new XmlDocument();

		// ROOT ELEMENT
		XmlElement RootGameConfigElement = Document.CreateElement("LucyConfig");
		Document.AppendChild(RootGameConfigElement);

		RootGameConfigElement.SetAttribute("Fullscreen",Options.bFullscreen.ToString());
		RootGameConfigElement.SetAttribute("BGMVolume",Options.fBGMVolume.ToString());
		RootGameConfigElement.SetAttribute("SFXVolume",Options.fSFXVolume.ToString());
		RootGameConfigElement.SetAttribute("VoiceVolume",Options.fVoiceVolume.ToString());
		RootGameConfigElement.SetAttribute("TextSpeed",Options.fTextSpeed.ToString());
		RootGameConfigElement.SetAttribute("TextWindow",Options.fTextWindow.ToString());
		RootGameConfigElement.SetAttribute("VoiceLanguage",Options.lVoiceLanguage.ToString());

		// And now, the globals:
		XmlElement GlobalVariablesElement = Document.CreateElement("GlobalVariables");
		RootGameConfigElement.AppendChild(GlobalVariablesElement);

		XmlElement IntVariablesElement = Document.CreateElement("IntVariables");
		GlobalVariablesElement.AppendChild(IntVariablesElement);

		XmlElement StringVariablesElement = Document.CreateElement("StringVariables");
		GlobalVariablesElement.AppendChild(StringVariablesElement);


		// This requires VariableManager.Instance, which is why Load defers Save when the manager
		// is not yet present.
		Dictionary<string,Variable> GlobalVariableMap = VariableManager.Instance.GlobalVariableState.GlobalVariableMap;
		foreach (string key in GlobalVariableMap.Keys)
		{
			Variable V = GlobalVariableMap[key];
			XmlElement VariableElement;

			if (V.IsInt())
			{
				VariableElement = Document.CreateElement("GlobalInt");
			}
			else
			{
				VariableElement = Document.CreateElement("GlobalString");
			}

			// A variable that is neither int nor string gets an element built here that is never
			// appended, so it is left out of the file.
			if (V.IsInt())
			{
				VariableInt IV = (VariableInt)V;
				VariableElement.SetAttribute("Name",IV.Name);
				// Ints are written as CurrentValue and strings as Value, matching the attribute
				// names Load reads for each type.
				VariableElement.SetAttribute("CurrentValue",IV.Value.ToString());
				VariableElement.SetAttribute("Global",IV.IsGlobal().ToString());

				if (IV.Trigger!=null)
				{
					VariableElement.SetAttribute("TriggerScriptName",IV.Trigger.ScriptName);
					VariableElement.SetAttribute("TriggerBookmarkName",IV.Trigger.BookmarkName);
				}

				IntVariablesElement.AppendChild(VariableElement);
			}

			if (V.IsString())
			{
				VariableString SV = (VariableString)V;
				VariableElement.SetAttribute("Name",SV.Name);
				VariableElement.SetAttribute("Value",SV.Value);
				VariableElement.SetAttribute("Global",SV.IsGlobal().ToString());

				if (SV.Trigger!=null)
				{
					VariableElement.SetAttribute("TriggerScriptName",SV.Trigger.ScriptName);
					VariableElement.SetAttribute("TriggerBookmarkName",SV.Trigger.BookmarkName);
				}

				StringVariablesElement.AppendChild(VariableElement);
			}
		}

		// Save it.
		Document.Save(ConfigFilename);
	}

	/// <summary>
	/// Only fills the in-memory record and does not save; the callers in Load save afterwards.
	/// </summary>
	public void SetDefaults()
	{
		Options.bFullscreen = false;
		Options.fTextSpeed = 0.87f;
		Options.fTextWindow = 1.0f;
		Options.lVoiceLanguage = LanguageManager.getVoiceLanguage();
		Options.fBGMVolume = 0.235f;
		Options.fSFXVolume = 0.5f;
		Options.fVoiceVolume = 0.87f;

		// The screenmode variable is set to window one frame later, in step with bFullscreen being
		// false.
		StartCoroutine(SetWindowed());
	}

	IEnumerator SetWindowed()
	{
		yield return 1; // let the VariableManager initialize before attempting this.
		VariableManager.Instance.SetString("screenmode","window",null,true);
	}

	// Now all the accessors.
	public float TextSpeed
	{
		get
		{
			return Options.fTextSpeed;
		}
		set
		{
			Options.fTextSpeed = value;
			Save();
		}
	}

	public float BGMVolume
	{
		get
		{
			return Options.fBGMVolume;
		}
		set
		{
			Options.fBGMVolume = value;
			// BGM and SFX volumes are also pushed to AudioManager right away, while the other
			// setters only store and save.
			AudioManager.Instance.SetBGMVolume(value);
			Save();
		}
	}

	public float SFXVolume
	{
		get
		{
			return Options.fSFXVolume;
		}
		set
		{
			Options.fSFXVolume = value;
			AudioManager.Instance.SetSFXVolume(value);
			Save();
		}
	}

	public float VoiceVolume
	{
		get
		{
			return Options.fVoiceVolume;
		}
		set
		{
			Options.fVoiceVolume = value;
			Save();
		}
	}

	public GameOptions.Language VoiceLanguage
	{
		get
		{
			return Options.lVoiceLanguage;
		}
		set
		{
			Options.lVoiceLanguage = value;
			Save();
		}
	}

	public float TextWindow
	{
		get
		{
			return Options.fTextWindow;
		}
		set
		{
			Options.fTextWindow = value;
			Save();
		}
	}

	public bool Fullscreen
	{
		get
		{
			return Options.bFullscreen;
		}
		set
		{
			Options.bFullscreen = value;
			Save();
		}
	}
}
