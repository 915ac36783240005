/*
 * Provides the text encoding shared by every snapshot subclass. Vectors and colours become
 * comma-separated component lists formatted with the invariant culture, and the Decode methods
 * split on commas and parse each part back.
 */
using UnityEngine;
using System.Globalization;

public class SnapshotBase
{
	public SnapshotBase ()
	{
	}

	/// <summary>
	/// Example: (1.5, -2) becomes "1.5,-2". The invariant culture keeps the dot as the decimal
	/// point, so a comma only ever separates components.
	/// </summary>
	protected string EncodeVector2(Vector2 V)
	{
		return V.x.ToString (CultureInfo.InvariantCulture) + "," + V.y.ToString (CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Uses the first two comma-separated parts and ignores any extras. Fewer than two parts throws
	/// IndexOutOfRangeException, and non-numeric text throws FormatException.
	/// </summary>
	protected Vector2 DecodeVector2(string S)
	{
		string[] Values = S.Split (new char[] { ',' });
		return new Vector2 (float.Parse (Values[0], CultureInfo.InvariantCulture), float.Parse(Values[1], CultureInfo.InvariantCulture));
	}

	protected string EncodeVector3(Vector3 V)
	{
		return V.x.ToString (CultureInfo.InvariantCulture) + "," + V.y.ToString (CultureInfo.InvariantCulture) + "," + V.z.ToString (CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Needs at least three parts; for example "0,1.5,-3" gives (0, 1.5, -3).
	/// </summary>
	protected Vector3 DecodeVector3(string S)
	{
		string[] Values = S.Split (new char[] { ',' });
		return new Vector3 (float.Parse (Values[0], CultureInfo.InvariantCulture), float.Parse(Values[1], CultureInfo.InvariantCulture), float.Parse(Values[2], CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Components are written in r,g,b,a order, so opaque red encodes as "1,0,0,1".
	/// </summary>
	protected string EncodeColor(Color C)
	{
		return C.r.ToString(CultureInfo.InvariantCulture) + "," + C.g.ToString(CultureInfo.InvariantCulture) + "," + C.b.ToString(CultureInfo.InvariantCulture) + "," + C.a.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Needs four parts, so a three-component string throws rather than defaulting alpha.
	/// </summary>
	protected Color DecodeColor(string C)
	{
		string[] Values = C.Split (new char[] { ',' });
		return new Color(float.Parse(Values[0], CultureInfo.InvariantCulture), float.Parse(Values[1], CultureInfo.InvariantCulture), float.Parse(Values[2], CultureInfo.InvariantCulture), float.Parse(Values[3], CultureInfo.InvariantCulture));
	}
}
