using UnityEngine;
using System;

/// <summary>
/// Singleton holding the variable state. Reads look in the global map before the local one, and
/// names starting with "%" are reserved and computed, never stored.
/// </summary>
public class VariableManager : MonoBehaviour
{
	protected static VariableManager vmInstance;

	public VariableState GlobalVariableState;

	/// <summary>
	/// The save/load page the reserved "%slotdate" and "%saveslotname" names refer to; starts at 1.
	/// </summary>
	protected int LoadSaveGamePage = 1;

	public static VariableManager Instance 
	{ 
		get 
		{
			return vmInstance;
		}
	} 

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		vmInstance = this;
		GlobalVariableState = new VariableState();
	}

	/// <summary>
	/// Gets the variable state.  Used by GameScriptManager to save the current variable state on LabelJump.
	/// </summary>
	/// <returns>The variable state.</returns>
	public VariableState GetVariableState()
	{
		return GlobalVariableState;
	}

	/// <summary>
	/// Sets the snapshot.
	/// </summary>
	/// <param name="Snapshot">The snapshot.</param>
	public void SetSnapshot(VariableManagerSnapshot Snapshot)
	{
		VariableState CurrentState = GlobalVariableState;

		CurrentState.VariableMap.Clear();
		CurrentState.VariableTriggerMap.Clear();

		foreach (SnapshotVariableInt SVI in Snapshot.IntList)
		{
			VariableInt VI = new VariableInt(SVI.Name, SVI.CurrentValue, SVI.bGlobal, SVI.Trigger);
			CurrentState.VariableMap.Add(SVI.Name, VI);
		}
		foreach (SnapshotVariableString SVS in Snapshot.StringList)
		{
			VariableString VS = new VariableString(SVS.Name, SVS.CurrentValue, SVS.bGlobal, SVS.Trigger);
			CurrentState.VariableMap.Add(SVS.Name, VS);
		}

		// Standalone triggers are applied after the variables are added, so a trigger whose name
		// matches a restored variable is attached to that variable instead of being stored
		// separately.
		foreach (SnapshotVariableTrigger SVT in Snapshot.TriggerList)
		{
			SetTrigger(SVT.VariableName, SVT.ScriptName, SVT.BookmarkName);
		}
	}

	/// <summary>
	/// Gets the snapshot.
	/// </summary>
	/// <returns>The snapshot.</returns>
	public VariableManagerSnapshot GetSnapshot()
	{
		VariableState CurrentState = GlobalVariableState;

		VariableManagerSnapshot Snap = new VariableManagerSnapshot();

		foreach (string Key in CurrentState.VariableMap.Keys)
		{
			Variable V = CurrentState.VariableMap[Key];

			if (V.IsInt()) 
			{ 
				VariableInt VI = (VariableInt) V;
				Snap.IntList.Add(new SnapshotVariableInt(VI.Name, VI.Value, VI.IsGlobal(), VI.Trigger));
			}
			if (V.IsString()) 
			{ 
				VariableString VS = (VariableString) V;
				Snap.StringList.Add(new SnapshotVariableString(VS.Name, VS.Value, VS.IsGlobal(), VS.Trigger));
			}
				
		}

		foreach (string Key in CurrentState.VariableTriggerMap.Keys)
		{
			VariableTrigger VT = CurrentState.VariableTriggerMap[Key];
			Snap.TriggerList.Add(new SnapshotVariableTrigger(VT.VariableName, VT.ScriptName, VT.BookmarkName));
		}
			
		return Snap;
	}

	/// <summary>
	/// Gets the int value.
	/// </summary>
	/// <returns>The int value.</returns>
	/// <param name="VarName">Variable name.</param>
	public int GetIntValue(string VarName)
	{
		return GetIntValue(VarName, GlobalVariableState);
	}

	/// <summary>
	/// Gets the string value.
	/// </summary>
	/// <returns>The string value.</returns>
	/// <param name="VarName">Variable name.</param>
	public string GetStringValue(string VarName)
	{
		return GetStringValue(VarName, GlobalVariableState);
	}

	/// <summary>
	/// Gets the reserved string value.  Used for reading in the saveslotname, saveslotdate using percentage symbol followed by the name.
	/// </summary>
	/// <returns>The reserved string value.</returns>
	/// <param name="VarName">Variable name.</param>
	protected string GetReservedStringValue(string VarName)
	{
		if (VarName.StartsWith("%slotdate"))
		{
			// The slot number follows the prefix: "%slotdate3" reads slot 3 of the current page. A
			// non-numeric suffix makes Int32.Parse throw.
			return GameScriptManager.Instance.GetSaveSlotDate(LoadSaveGamePage, Int32.Parse(VarName.Substring(9)));
		}
		else if (VarName.StartsWith("%saveslotname"))
		{
			return GameScriptManager.Instance.GetSaveSlotName(LoadSaveGamePage, Int32.Parse(VarName.Substring(13)));
		}
		// Saveload
		else if (VarName == "%page")
		{
			return LoadSaveGamePage.ToString();
		}

		// An unknown reserved name gives String.Empty rather than null.
		return String.Empty;
	}

	/// <summary>
	/// Gets the reserved int value.
	/// </summary>
	/// <returns>The reserved int value.</returns>
	/// <param name="VarName">Variable name.</param>
	protected int GetReservedIntValue(string VarName)
	{
		// No reserved int names exist; every "%" name read as an int gives -1.
		return -1;
	}

	/// <summary>
	/// Gets or sets Which SaveLoad page is the user currently on
	/// </summary>
	/// <value>The save game page.</value>
	public int SaveGamePage
	{
		get { return LoadSaveGamePage;}
		set { LoadSaveGamePage = value;}
	}

	/// <summary>
	/// Gets the value of the integer variable.
	/// </summary>
	/// <returns>The int value.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="CurrentState">Current state.</param>
	public int GetIntValue(string VarName, VariableState CurrentState)
	{
		if (VarName.StartsWith("%"))
		{
			return GetReservedIntValue(VarName);
		}

		// A null state falls back to GlobalVariableState; every overload that takes a state does
		// the same.
		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		Variable Var;
		if (CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var))
		{
			if (Var.IsInt())
			{
				VariableInt VI = (VariableInt) Var;
				if (VI != null)
				{
					return VI.Value;
				}
				else
				{
					Debug.LogError("No int named:" + VarName);
				}
			}
			else
			{
				Debug.LogError("No int named:" + VarName);
			}
		}
		else if (CurrentState.VariableMap.TryGetValue(VarName, out Var))
		{
			if (Var.IsInt())
			{
				VariableInt VI = (VariableInt) Var;
				if (VI != null)
				{
					return VI.Value;
				}
				else
				{
					Debug.LogError("No string named:" + VarName);
				}
			}
			else
			{
				Debug.LogError("No string named:" + VarName);
			}
		}
		return -1;
	}

	/// <summary>
	/// Gets the string value.
	/// </summary>
	/// <returns>The string value.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="CurrentState">Current state.</param>
	public string GetStringValue(string VarName, VariableState CurrentState)
	{
		if (VarName.StartsWith("%"))
		{
			return GetReservedStringValue(VarName);
		}

		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		Variable Var;
		if (CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var))
		{
			if (Var.IsString())
			{
				VariableString VS = (VariableString) Var;
				if (VS != null)
				{
					return VS.Value;
				}
				else
				{
					Debug.LogError("No string named:" + VarName);
				}
			}
			else
			{
				Debug.LogError("No string named:" + VarName);
			}
		}
		else if (CurrentState.VariableMap.TryGetValue(VarName, out Var))
		{
			if (Var.IsString())
			{
				VariableString VS = (VariableString) Var;
				if (VS != null)
				{
					return VS.Value;
				}
				else
				{
					Debug.LogError("No string named:" + VarName);
				}
			}
			else
			{
				Debug.LogError("No string named:" + VarName);
			}
		}
		return null;
	}

	/// <summary>
	/// Gets the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="bGlobal">If set to <c>true</c> global.</param>
	public Variable GetVariable(string VarName, bool bGlobal)
	{
		return GetVariable(VarName, GlobalVariableState, bGlobal);
	}

	/// <summary>
	/// Gets the variable.
	/// </summary>
	/// <returns>The variable.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="CurrentState">Current state.</param>
	/// <param name="bGlobal">If set to <c>true</c> b global.</param>
	public Variable GetVariable(string VarName, VariableState CurrentState, bool bGlobal)
	{
		Variable Var;
		if (!bGlobal)
		{
			if (CurrentState == null)
			{
				CurrentState = GlobalVariableState;
			}

			if (CurrentState.VariableMap.TryGetValue(VarName, out Var))
			{
				return Var;
			}
		}
		else
		{
			if (CurrentState == null)
			{
				CurrentState = GlobalVariableState;
			}

			if (CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var))
			{
				return Var;
			}
		}

		return null;
	}

	/// <summary>
	/// Sets the trigger.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="TriggerName">Trigger name.</param>
	/// <param name="BookmarkName">Bookmark name.</param>
	public void SetTrigger(string VarName, string TriggerName, string BookmarkName)
	{
		SetTrigger(VarName, TriggerName, BookmarkName, GlobalVariableState);
	}

	/// <summary>
	/// Sets the trigger.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="TriggerName">Trigger name.</param>
	/// <param name="BookmarkName">Bookmark name.</param>
	/// <param name="CurrentState">Current state.</param>
	public void SetTrigger(string VarName, string TriggerName, string BookmarkName, VariableState CurrentState)
	{
		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		Variable Var;
		if (CurrentState.VariableMap.TryGetValue(VarName, out Var) || CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var))
		{
			Var.AddTrigger(VarName, TriggerName, BookmarkName);
		}
		else
		{
			VariableTrigger VT;
			if (CurrentState.VariableTriggerMap.TryGetValue(VarName, out VT))
			{
				// An empty script name removes a pending trigger; on an existing variable, both
				// names must be empty to clear it.
				if (TriggerName == string.Empty)
				{
					CurrentState.VariableTriggerMap.Remove(VarName);
				}
				else
				{
					VT.ScriptName = TriggerName;
					VT.BookmarkName = BookmarkName;
				}
			}
			else
			{
				// The first registration for a missing variable is stored even if the script name
				// is empty.
				CurrentState.VariableTriggerMap.Add(VarName, new VariableTrigger(VarName, TriggerName, BookmarkName));
			}
		}
	}
		
	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value</param>
	/// <param name="RTD">R.</param>
	public void SetString(string VarName, string Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal)
	{
		SetString(VarName, Val, RTD, bGlobal, GlobalVariableState);
	}

	/// <summary>
	/// Sets the string.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	/// <param name="CurrentState">Current state.</param>
	public void SetString(string VarName, string Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal, VariableState CurrentState)
	{
		if (VarName == "language")
		{
			Debug.LogError("Changing Language::" + Val);
		}
		// Strips one pair of surrounding quotes, with or without one trailing space: "\"abc\"" and
		// "\"abc\" " both become abc. Val must not be null, since StartsWith is called on it.
		if (Val.Length > 1 && Val.StartsWith("\"") && Val.EndsWith("\""))
		{
			Val = Val.Substring(1,Val.Length -2);
		}
		else if (Val.Length > 2 && Val.StartsWith("\"") && Val.EndsWith("\" "))
		{
			Val = Val.Substring(1,Val.Length -3);
		}


		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		Variable Var;
		bool bResult = false;
		if (bGlobal)
		{
			bResult = CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var);
		}
		else
		{
			bResult = CurrentState.VariableMap.TryGetValue(VarName, out Var);
		}
		if (bResult)
		{
			// The trigger fires before the value changes, and it fires even when the stored
			// variable turns out to be of the wrong type.
			Var.CheckTriggers(RTD);

			if (Var.IsString())
			{
				VariableString VS = (VariableString) Var;
				if (VS != null)
				{
					VS.Value = Val;
					if (bGlobal)
					{
						// Global values are persisted immediately through GameOptionsManager on
						// every change.
						GameOptionsManager.Instance.Save();
					}
				}
				else
				{
					Debug.LogError("Matching variable exists but it is not of type String::" + VarName);
				}
			}
			else
			{
				Debug.LogError("Matching variable exists but it is not of type String::" + VarName);
			}
		}
		else
		{
			// The variable is created only when the name is absent from the chosen map; a
			// same-named variable in the other map is not checked.
			AddNewString(VarName, Val, RTD, bGlobal, CurrentState);
		}
	}

	/// <summary>
	/// Adds the new string.
	/// This wrapper function does not pass in a VariableState to use
	/// It defaults to the GlobalVariableState.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	protected Variable AddNewString(string VarName, string Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal)
	{
		return AddNewString(VarName, Val, RTD, bGlobal, GlobalVariableState);
	}

	/// <summary>
	/// Adds the new string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	/// <param name="CurrentState">Current state.</param>
	protected Variable AddNewString(string VarName, string Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal, VariableState CurrentState)
	{
		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		VariableString VS = new VariableString(VarName, Val, bGlobal, null);
		if (bGlobal)
		{
			CurrentState.GlobalVariableMap.Add(VarName, VS);
			GameOptionsManager.Instance.Save();
		}
		else
		{
			CurrentState.VariableMap.Add(VarName, VS);
		}

		VariableTrigger VT;
		if (CurrentState.VariableTriggerMap.TryGetValue(VarName, out VT))
		{
			VS.Trigger = VT;
			// A pending trigger is removed once adopted, so it moves onto the variable rather than
			// being kept in both places.
			CurrentState.VariableTriggerMap.Remove(VarName);
			VS.CheckTriggers(RTD);
		}

		return VS;
	}

	/// <summary>
	/// Sets the integer.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	public void SetInt(string VarName, int Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal)
	{
		SetInt(VarName, Val, RTD, bGlobal, GlobalVariableState);
	}

	/// <summary>
	/// Sets the int.
	/// </summary>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	/// <param name="CurrentState">Current state.</param>
	public void SetInt(string VarName, int Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal, VariableState CurrentState)
	{
		Variable Var;
		bool bResult = false;
		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}

		if (bGlobal)
		{
			bResult = CurrentState.GlobalVariableMap.TryGetValue(VarName, out Var);
		}
		else
		{
			bResult = CurrentState.VariableMap.TryGetValue(VarName, out Var);
		}
		if (bResult)
		{
			Var.CheckTriggers(RTD);

			if (Var.IsInt())
			{
				VariableInt VI = (VariableInt) Var;
				if (VI != null)
				{
					VI.Value = Val;
					if (bGlobal)
					{
						GameOptionsManager.Instance.Save();
					}
				}
				else
				{
					Debug.LogError("Matching variable exists but it is not of type Int::" + VarName);
				}
			}
			else
			{
				Debug.LogError("Matching variable exists but it is not of type Int::" + VarName);
			}
		}
		else
		{
			AddNewInt(VarName, Val, RTD, bGlobal, CurrentState);
		}
	}

	/// <summary>
	/// Adds the new int.
	/// This wrapper function does not pass in a VariableState to use.  It uses GlobalVariableState.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	protected Variable AddNewInt(string VarName, int Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal)
	{
		return AddNewInt(VarName, Val, RTD, bGlobal, GlobalVariableState);
	}
		
	/// <summary>
	/// Adds the new int.
	/// </summary>
	/// <returns>The int.</returns>
	/// <param name="VarName">Variable name.</param>
	/// <param name="Val">Value.</param>
	/// <param name="RTD">R.</param>
	/// <param name="CurrentState">Current state.</param>
	protected Variable AddNewInt(string VarName, int Val, VariableGSC.ReceiveTriggerDelegate RTD, bool bGlobal, VariableState CurrentState)
	{
		if (CurrentState == null)
		{
			CurrentState = GlobalVariableState;
		}
		VariableInt VI = new VariableInt(VarName, Val, bGlobal, null);
		if (bGlobal)
		{
			CurrentState.GlobalVariableMap.Add(VarName, VI);
			GameOptionsManager.Instance.Save();
		}
		else
		{
			CurrentState.VariableMap.Add(VarName, VI);
		}

		VariableTrigger VT;
		if (CurrentState.VariableTriggerMap.TryGetValue(VarName, out VT))
		{
			VI.Trigger = VT;
			CurrentState.VariableTriggerMap.Remove(VarName);
			VI.CheckTriggers(RTD);
		}

		return VI;
	}
} 
