/*
 * Copies a variable's value, after resolving variable names inside both names. The second name is
 * the source and the first is the destination. The source's type, looked up with its own global
 * flag, decides whether the value is copied as a string or as an int. The destination's global
 * flag decides where the value is written. Everything happens in Begin, and the command ends on
 * its first update.
 */
using System;
using UnityEngine;

public class CopyVariableGSC : GameScriptCommand
{
    public enum VariableType
    {
        VString,
        VInt
    }

    public string VariableName1;
    public string VariableName2;

    protected bool bGlobal1;
    protected bool bGlobal2;

    public CopyVariableGSC(string VarName1, string VarName2, bool bGlob1, bool bGlob2)
    {
        VariableName1 = VarName1;
        VariableName2 = VarName2;
        bGlobal1 = bGlob1;
        bGlobal2 = bGlob2;
    }

    protected override void Begin()
    {
        string ProcessedVariableName1 = ProcessVariableNamesInString(VariableName1);
        string ProcessedVariableName2 = ProcessVariableNamesInString(VariableName2);

        // Only the source's type check uses bGlobal2; the value reads that follow pass only the
        // name.
        Variable V = VariableManager.Instance.GetVariable(ProcessedVariableName2, bGlobal2);

        if (V.IsString())
        {
            string s = VariableManager.Instance.GetStringValue(ProcessedVariableName2);
            VariableManager.Instance.SetString(ProcessedVariableName1, s, null, bGlobal1);
        }
        else
        {
            int iv = VariableManager.Instance.GetIntValue(ProcessedVariableName2);

            VariableManager.Instance.SetInt(ProcessedVariableName1, iv, null, bGlobal1);
        }
    }

    protected override bool DoUpdate(float DT)
    {
        return false;
    }

    protected override void Finish()
    {
    }

    protected override Type GetCommandType()
    {
        return typeof(CopyVariableGSC);
    }
}
