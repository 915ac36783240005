/*
 * Works out a comparison once in Begin and stores it in bResult, then acts on it in Finish: on
 * true it jumps to the first script and bookmark pair, on false to the second. DoUpdate returns
 * false, so there is nothing to wait for between the two steps. The left name must resolve to a
 * variable, and its type, string or int, decides which DoComparison overload runs. The right side
 * is tried first as a variable and then as a literal. A leading $ on either name is stripped at
 * construction and recorded in bGlobal1 or bGlobal2 for the lookup.
 */
using UnityEngine;

/// <summary>
/// Compares a variable with a variable or a literal, then jumps to Script1/Book1 if true, or to
/// Script2/Book2 if false. The Unused argument is ignored.
/// </summary>
public class IfGSC : GameScriptCommand
{
	/// <summary>
	/// Left operand name with any single leading $ removed. It may hold {{...}} placeholders, which
	/// Begin expands before the lookup.
	/// </summary>
	public string VariableName1;
	/// <summary>
	/// Expected to be one of =, !=, &lt;, &gt;, &lt;=, &gt;=. String comparisons accept only = and
	/// !=, and any other value logs an error and yields false.
	/// </summary>
	public string Comparator;
	/// <summary>
	/// Right operand: a variable name, a quoted string literal or an int literal. A leading $ is
	/// removed here too.
	/// </summary>
	public string VariableName2;
    /// <summary>
    /// The value "currentscript" in either script name makes Finish jump within the running script
    /// instead of calling Script.
    /// </summary>
    public string ScriptName1;
    public string BookmarkName1;
    public string ScriptName2;
    public string BookmarkName2;

    /// <summary>
    /// Passed as the second argument to VariableManager.GetVariable for the matching operand. It is
    /// true only when the name was written with a leading $.
    /// </summary>
    protected bool bGlobal1;
    protected bool bGlobal2;

    /// <summary>
    /// Set by Begin and read by Finish. Every path that logs an error or returns early leaves it
    /// false, so such paths take the false branch.
    /// </summary>
    private bool bResult;

	public IfGSC( string V1, string Comp, string V2, string Script1, string Book1, string Unused, string Script2, string Book2 )
	{
        bGlobal1 = false;
        bGlobal2 = false;

        VariableName1 = V1;
        // Only one $ is removed. For example, "$$x" becomes "$x" with bGlobal1 true.
        if ( VariableName1.StartsWith("$") )
        {
            VariableName1 = VariableName1.Substring(1);
            bGlobal1 = true;
        }

        Comparator = Comp;

        VariableName2 = V2;
        if (VariableName2.StartsWith("$"))
        {
            VariableName2 = VariableName2.Substring(1);
            bGlobal2 = true;
        }

        ScriptName1 = Script1;
        BookmarkName1 = Book1;
        ScriptName2 = Script2;
        BookmarkName2 = Book2;
	}

    override protected void Begin()
    {
        // Reset first so a reused command does not carry an earlier outcome.
        bResult = false;

        // Process for variables it might have
        string VN1 = ProcessVariableNamesInString(VariableName1);

        // Try it as a string Variable
        Variable V = VariableManager.Instance.GetVariable(VN1, bGlobal1);

        // Did we have a variable with that name:
        if (V == null)
        {
            // not a variable yet, lets test to see if it returns a variable
            string VN2 = ProcessVariableNamesInString( VariableName2 );
            Variable Vb = VariableManager.Instance.GetVariable(VN2, bGlobal2);

            // With no left variable, a right side that names a variable ends Begin here with
            // bResult false.
            if (Vb != null)
            {
                // oooo we are comparing to another variable with no variable name 1?!?
                // Okay... bummer!
                return;
            }
            else
            {
                // no variable, move on - but it might still be an integer expression of some kind
                int LiteralInt;
                // When neither side is a variable, an int on the right is compared against 0
                // standing in for the left. For example, unknown "x" with "<" and "5" gives 0 < 5,
                // which is true. A non-numeric right side gives false.
                if (int.TryParse(VN2, out LiteralInt) == true)
                {
                    bResult = DoComparison(0, Comparator, LiteralInt);
                }
                else
                {
                    bResult = false;
                }
            }
        }
        else
        {
            // Was it a string
            if ( V.IsString() == true )
            {
                VariableString Vs = (VariableString)V;
                if (Vs == null)
                {
                    Debug.LogError("Cannot find string variable:" + VN1);
                }
                else
                {
                    // Do the comparison:
                    // Comparing to:
                    string VN2 = ProcessVariableNamesInString(VariableName2);

                    // Try it as a variable:
                    
                    Variable Vb = VariableManager.Instance.GetVariable(VN2, bGlobal2);

                    // A right side written in quotes is always treated as a literal, even if its
                    // expanded text matches a variable name.
                    if (VariableName2.StartsWith("\"") == false && Vb != null)
                    {
                        // A right-hand variable that exists but is not a string logs an error and
                        // leaves bResult false.
                        if (Vb.IsString() == false)
                        {
                            Debug.LogError("Cannot find string variable:" + VN2);
                        }
                        else
                        {
                            VariableString VarStr = (VariableString)Vb;
                            if (VarStr == null)
                            {
                                Debug.LogError("Cannot find string variable:" + VN2);
                            }
                            else
                            {
                                // This resolves to the VariableString/string overload, comparing
                                // the left variable's value with the right variable's value.
                                bResult = DoComparison(Vs, Comparator, VarStr.Value);
                            }
                        }
                    }
                    else
                    {
                        // Also try it as a literal string:
                        string LiteralValue = string.Empty;
                        
                        // Only a value quoted at both ends yields a literal. An unquoted name that
                        // is no variable, such as abc, is compared against the empty string.
                        if ( VN2.StartsWith("\"") == true && VN2.EndsWith("\"") == true )
                        {
                            LiteralValue = VN2.Substring(1, VN2.Length - 2);
                        }

                        bResult = DoComparison(Vs, Comparator, LiteralValue);
                    }
                }
            }

            // This is a separate if rather than an else, so a variable that is neither a string
            // nor an int leaves bResult false.
            if ( V.IsInt() == true )
            {
                VariableInt Vi = (VariableInt)V;
                if (Vi == null)
                {
                    Debug.LogError("Cannot find int variable:" + VN1);
                }
                else
                {
                    // Do the comparison:
                    // Comparing to:
                    string VN2 = ProcessVariableNamesInString(VariableName2);
                    
                    // Try it as a variable:
                    Variable Vb = VariableManager.Instance.GetVariable(VN2, bGlobal2);

                    // A right-hand variable takes precedence over an int literal. If it exists but
                    // is not an int, the comparison is skipped with an error.
                    if ( Vb != null)
                    {
                        if (Vb.IsInt() == false)
                        {
                            Debug.LogError("Cannot find int variable:" + VN2);
                        }
                        else
                        {
                            VariableInt VarInt = (VariableInt)Vb;
                            if (VarInt == null)
                            {
                                Debug.LogError("Cannot find int variable:" + VN2);
                            }
                            else
                            {
                                bResult = DoComparison(Vi, Comparator, VarInt.Value);
                            }
                        }
                    }
                    else
                    {
                        // Try it as a literal int:
                        int LiteralInt;
                        // For example, left int 3 with ">=" and "3" parses and gives 3 >= 3, which
                        // is true. A right side such as "3a" logs an error and leaves false.
                        if (int.TryParse(VN2, out LiteralInt) == true)
                        {
                            bResult = DoComparison(Vi, Comparator, LiteralInt);
                        }
                        else
                        {
                            Debug.LogError("Cannot parse int:" + VN2);
                        }
                    }
                }
	        }
        }
    }

    /// <summary>
    /// Evaluated as Val1 Comparator Val2. In Begin it is reached only on the path where the left
    /// side is no variable and 0 stands in for it.
    /// </summary>
    protected bool DoComparison(int Val1, string Comparator, int Val2)
    {
        // NOTE: Comparator seams to be with the operand - so it is Val1 Comparator Val2

        switch (Comparator)
        {
            case "=":
                {
	                return (Val1 == Val2 ? true : false);
	            }
            case "!=":
                return (Val1 != Val2 ? true : false);
	        
            case "<":
                return (Val1 < Val2 ? true : false);
	        
            case ">":
                return (Val1 > Val2 ? true : false);
	        
            case "<=":
                return (Val1 <= Val2 ? true : false);
	        
            case ">=":
                return (Val1 >= Val2 ? true : false);
	        
            default:
                Debug.LogError("Unrecognized comparator:: " + Comparator);
                break;

        }

        return false;
    }

    protected bool DoComparison(int Val1, string Comparator, VariableInt V2)
    {
        switch (Comparator)
        {
            case "=":
                return (Val1 == V2.Value ? true : false);

            case "!=":
                return (Val1 != V2.Value ? true : false);

            case "<":
                return (Val1 < V2.Value ? true : false);

            case ">":
                return (Val1 > V2.Value ? true : false);

            case "<=":
                return (Val1 <= V2.Value ? true : false);

            case ">=":
                return (Val1 >= V2.Value ? true : false);

            default:
                Debug.LogError("Unrecognized comparator:: " + Comparator);
                break;

        }

        return false;
    }

    protected bool DoComparison(string Val1, string Comparator, VariableString V2)
    {
        switch (Comparator)
        {
            case "=":
                return (Val1 == V2.Value ? true : false);

            case "!=":
                return (Val1 != V2.Value ? true : false);

            default:
                Debug.LogError("Unrecognized comparator:: " + Comparator);
                break;

        }

        return false;
    }

    /// <summary>
    /// Uses C# string ==, which is ordinal and case-sensitive, so "Yes" and "yes" are unequal.
    /// </summary>
    protected bool DoComparison(VariableString Vb, string Comparator, string Value)
    {
        switch (Comparator)
        {
            case "=":
                return ( Vb.Value == Value ? true : false );

            case "!=":
                return ( Vb.Value != Value ? true : false );

            default:
                Debug.LogError("Unrecognized comparator:: " + Comparator);
                break;
        }

        return false;
    }

    /// <summary>
    /// Used on both paths where the left side is an int variable, with Vb.Value on the left. For
    /// example, value 2 with "&lt;" and 5 gives true.
    /// </summary>
    protected bool DoComparison(VariableInt Vb, string Comparator, int Value)
    {
        switch (Comparator)
        {
            case "=":
                return (Vb.Value == Value ? true : false);

            case "!=":
                return (Vb.Value != Value ? true : false);

            case "<":
                return (Vb.Value < Value ? true : false);

            case ">":
                return (Vb.Value > Value ? true : false);

            case "<=":
                return (Vb.Value <= Value ? true : false);

            case ">=":
                return (Vb.Value >= Value ? true : false);

            default:
                Debug.LogError("Unrecognized comparator:: " + Comparator);
                break;
        }

        return false;
    }


	/// <summary>
	/// Returns false because the result was already fixed in Begin.
	/// </summary>
	override protected bool DoUpdate( float DT )
	{
		return false;
	}

	override protected void Finish()
    {
        // True branch: "currentscript" jumps to BookmarkName1 on the command's own thread when it
        // has one, otherwise within the script named by ScriptName. Any other name calls Script
        // with that name and bookmark.
        if (bResult == true)
        {
            string VN1 = ProcessVariableNamesInString(VariableName1);
            
            string Script1 = ScriptName1;
            if (ScriptName1 == "currentscript")
            {
                Script1 = ScriptName;
                if (MyThread != null)
                {
                    MyThread.Jump(BookmarkName1);
                }
                else
                {
                    GameScriptManager.Instance.Jump(Script1, BookmarkName1);
                }
            }
            else
            {
                GameScriptManager.Instance.Script(Script1, BookmarkName1);
            }
        }
        else
        {
            // What if ScriptName2 is 'currentscript'
            string VN1 = ProcessVariableNamesInString(VariableName1);

            // The false branch is optional. An empty ScriptName2 makes no jump and no Script call.
            if (ScriptName2 != string.Empty)
            {
                string Script2 = ScriptName2;
                // Mirrors the true branch's handling of "currentscript".
                if (ScriptName2 == "currentscript")
                {
                    if (MyThread != null)
                    {
                        MyThread.Jump(BookmarkName2);
                    }
                    else
                    {
                        Script2 = ScriptName;
                        GameScriptManager.Instance.Jump(Script2, BookmarkName2);
                    }
                }
                else
                {
                    GameScriptManager.Instance.Script(Script2, BookmarkName2);
                }
            }
        }

    }

    override protected System.Type GetCommandType()
	{
		return typeof( IfGSC );
	}
}
