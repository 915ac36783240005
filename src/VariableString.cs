/// <summary>
/// A text variable; Value may be null only if it was constructed that way.
/// </summary>
public class VariableString : Variable
{
	public string Name;
	public string Value;

	/// <summary>
	/// Initializes a new instance of the <see cref="VariableString"/> class.
	/// </summary>
	/// <param name="N">N.</param>
	/// <param name="V">V.</param>
	/// <param name="bG">If set to <c>true</c> b g.</param>
	/// <param name="VT">VT.</param>
	public VariableString(string N, string V, bool bG, VariableTrigger VT)
	{
		Name = N;
		Value = V;
		bGlobal = bG;
		Trigger = VT;
	}

	/// <summary>
	/// Determines whether this instance is string.
	/// </summary>
	/// <returns><c>true</c> if this instance is string; otherwise, <c>false</c>.</returns>
	public override bool IsString()
	{
		return true;
	}

	/// <summary>
	/// Determines whether this instance is int.
	/// </summary>
	/// <returns><c>true</c> if this instance is int; otherwise, <c>false</c>.</returns>
	public override bool IsInt()
	{
		return false;
	}
}
