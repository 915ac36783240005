/// <summary>
/// Base class for a named value that may carry one trigger, a script and bookmark pair reported to
/// the caller's delegate.
/// </summary>
public abstract class Variable
{
	protected bool bGlobal;
	public VariableTrigger Trigger;


	/// <summary>
	/// Determines whether this instance is string.
	/// </summary>
	/// <returns><c>true</c> if this instance is string; otherwise, <c>false</c>.</returns>
	public abstract bool IsString();

	/// <summary>
	/// Determines whether this instance is int.
	/// </summary>
	/// <returns><c>true</c> if this instance is int; otherwise, <c>false</c>.</returns>
	public abstract bool IsInt();


	/// <summary>
	/// Determines whether this instance is global.
	/// </summary>
	/// <returns><c>true</c> if this instance is global; otherwise, <c>false</c>.</returns>
	public bool IsGlobal()
	{
		return bGlobal;
	}

	/// <summary>
	/// Adds the trigger.
	/// </summary>
	/// <param name="VName">Variable name.</param>
	/// <param name="SName">Script name.</param>
	/// <param name="BName">Bookmark name.</param>
	public void AddTrigger(string VName, string SName, string BName)
	{
		// Used when you set a variable without commit, then read from it and it triggers.
		if ((SName == string.Empty) && (BName == string.Empty))
		{
			Trigger = null;
		}
		else
		{
			Trigger = new VariableTrigger(VName, SName, BName);
		}
	}


	/// <summary>
	/// Checks the triggers.
	/// </summary>
	/// <param name="RTD">R.</param>
	public void CheckTriggers(VariableGSC.ReceiveTriggerDelegate RTD)
	{
		if (Trigger != null && RTD != null)
		{
			RTD(Trigger.ScriptName, Trigger.BookmarkName);
		}
	}
}
