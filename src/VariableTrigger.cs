using UnityEngine;

/// <summary>
/// Names the script and bookmark to run when a variable's value is set.
/// </summary>
public class VariableTrigger
{
	public string VariableName;
	public string ScriptName;
	public string BookmarkName;

	/// <summary>
	/// Initializes a new instance of the <see cref="VariableTrigger"/> class.
	/// </summary>
	/// <param name="VName">V.</param>
	/// <param name="SName">S.</param>
	/// <param name="BName">Bookmark name.</param>
	public VariableTrigger(string VName, string SName, string BName)
	{
		VariableName = VName;
		ScriptName = SName;
		BookmarkName = BName;
	}
}
