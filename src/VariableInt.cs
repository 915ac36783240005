/// <summary>
/// An integer variable; Name duplicates the dictionary key it is stored under.
/// </summary>
public class VariableInt : Variable
{
	public string Name;
	public int Value;

	/// <summary>
	/// Initializes a new instance of the <see cref="VariableInt"/> class.
	/// </summary>
	/// <param name="N">N.</param>
	/// <param name="I">The value.</param>
	/// <param name="bG">If set to <c>true</c> b g.</param>
	/// <param name="VT">VT.</param>
	public VariableInt(string N, int I, bool bG, VariableTrigger VT)
	{
		Name = N;
		Value = I;
		bGlobal = bG;
		Trigger = VT;
	}

	/// <summary>
	/// Determines whether this instance is string.
	/// </summary>
	/// <returns><c>true</c> if this instance is string; otherwise, <c>false</c>.</returns>
	public override bool IsString()
	{
		return false;
	}

	/// <summary>
	/// Determines whether this instance is int.
	/// </summary>
	/// <returns><c>true</c> if this instance is int; otherwise, <c>false</c>.</returns>
	public override bool IsInt()
	{
		return true;
	}
}
