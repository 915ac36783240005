using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Base of every script command: ProcessBegin sets up and calls Begin, ProcessUpdates drives
/// DoUpdate each frame until it returns false, then DoFinish runs Finish.
/// </summary>
public abstract class GameScriptCommand
{
    public int NextCommandLineNumber = -1;
    public int PreviousCommandLineNumber = -1;

    public const float MaximumExecutionTime = 10f;

    public int LineNumber; // Line number in encompasing file, used for back log
    public string ScriptName; // Name of script we are in, used for back log
    public GameScriptReader Reader;

    protected bool bBegun;
    protected bool bInterrupted;

    public ThreadGSC Thread;
    protected ThreadGSC MyThread;
    
    public float ExecutionTime;

    protected GameScriptCommand()
    {
    }

    /// <summary>
    /// An interrupted command skips logging and Finish, so any jump or cleanup in Finish does not
    /// happen for it.
    /// </summary>
    public void DoFinish()
    {
        if (bInterrupted == false)
        {
            if (IsLoggable())
            {
                LogMe();
            }

            bBegun = false;
            Finish();
        }

        // Pending key events are processed here only when no thread is running, matching the check
        // in ProcessUpdates.
        if (bInterrupted == true)
        {
            if (GameScriptManager.Instance.IsThreading() == false)
            {
                KeyManager.Instance.ProcessFireList();
            }
        }
    }

    protected virtual bool IsLoggable()
    {
        return false;
    }

    protected virtual void LogMe()
    {
        // This command should be put into the back log
        GameScriptManager.Instance.AddToBacklog(ScriptName, LineNumber);
    }

    public virtual string AddToLog()
    {
        return string.Empty;
    }

    public virtual void DebugMe()
    {
    }

    /// <summary>
    /// Resets per-run state so a command object can be begun again, with the timer starting from
    /// zero.
    /// </summary>
    public void ProcessBegin(ThreadGSC T)
    {
        MyThread = T;
        bInterrupted = false;
        bBegun = true;
        ExecutionTime = 0f;

        Begin();
    }

    // Some such as Hold, may be interrupted as things happen
    public virtual bool IsInterruptable()
    {
        return false;
    }

    // Some such as Hold, may be interrupted as things happen
    public virtual void Interrupt()
    {
        bInterrupted = true;
    }

    public virtual void Resume()
    {
        bInterrupted = false;
    }

    // Override this function if the derived command can be threaded
    public virtual bool IsThreadable()
    {
        return false;
    }

    // describes whether a thread can accept a new command before it's new in progress command
    // has finished.  Not all threadable commands need to do this.
    public bool ReadyForNewCommand()
    {
        if (IsThreadable() == false)
        {
            return false;
        }

        return !HasCurrentCommand();
    }

    // Override this function if the derived command can be threaded
    public virtual bool HasCurrentCommand()
    {
        return true;
    }

    public bool WasInterrupted()
    {
        return bInterrupted;
    }

    // Returns true when done processing.
    public bool ProcessUpdates(float DT)
    {
        ExecutionTime += DT;

        // Certain commands are abortable by others
        if (IsInterruptable() == true)
        {
            if (KeyManager.Instance.CheckFireList() == true)
            {
                if (GameScriptManager.Instance.IsThreading() == false)
                {
                    // Don't interrupt commands because of sound effects on a thread:
                    Interrupt();
                    return false;
                }
            }
        }

        return DoUpdate(DT);
    }

    public virtual GameScriptReader GetCurrentScript() 
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    public virtual void SetCurrentScript(GameScriptReader R)
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    // move the command cursor to the next script
    public virtual void GoToNextScript()
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    public virtual GameScriptReader GetNextScript()
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    public virtual GameScriptCommand GetCurrentCommand()
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }
    
    public virtual void SetCurrentCommand(GameScriptCommand NewGSC)
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    public virtual void FinishCurrentCommand()
    {
        throw new System.Exception("This command cannot have a currentcommand!");
    }

    // is this command a thread
    protected virtual bool IsThread()
    {
        return false;
    }

    abstract protected void Begin();
    abstract protected bool DoUpdate(float DT);
    abstract protected void Finish();
    abstract protected System.Type GetCommandType();

    public System.Type CommandType
    {
        get { return GetCommandType(); }
    }

    public virtual string GetCommandSummary()
    {
        return "GameScriptCommand::";
    }

    /// <summary>
    /// Tries the canvas image first and falls back to a background, so a name present in both
    /// removes only the canvas image.
    /// </summary>
    protected virtual void RemoveAsset(string Name)
    {
        string NamePP = ProcessVariableNamesInString(Name);

        // its either an image or a background - lets not make this difference in these commands
        // simply take the name and discover what we should remove
        if (CanvasManager.Instance.RemoveImage(NamePP) == false)
        {
            ImageManager.Instance.RemoveBackground(NamePP);
        }
    }

    public virtual bool MakeAllCGsVisible()
    {
        return true;
    }

    /// <summary>
    /// Replaces each {{name}} with its value, leftmost first. For example, "a{{$x}}b" with x = 5
    /// becomes "a5b". A quoted middle part loses its quotes and a leading $ is stripped before the
    /// lookup. A "}}" that comes before the first "{{" gives a negative length and Substring
    /// throws.
    /// </summary>
    public string ProcessVariableNamesInString(string In)
    {
        VariableState VState = null;

        if (Thread != null)
        {
            VState = Thread.LocalVariableState;
        }

        string RetVal = In;

        // Loops until no pair is left, so a value that itself holds {{...}} is expanded again on
        // the next pass.
        while (RetVal.Contains("{{") == true && RetVal.IndexOf("}}", RetVal.IndexOf("{{")) >= 0)
        {
            int FoundFirst = RetVal.IndexOf("{{");
            int FoundSecond = RetVal.IndexOf("}}", FoundFirst);

            string FirstPart = RetVal.Substring(0, FoundFirst);
            int MiddleStart = FoundFirst + 2;
            int MiddleLength = FoundSecond - MiddleStart;
            string MiddlePart = RetVal.Substring(MiddleStart, MiddleLength);
            string LastPart = RetVal.Substring(FoundSecond + 2);

            // first try the middle part as a literal:
            string VariableValue = MiddlePart;

            // is this middle part wrapped in quote marks? - that's a big clue rather than having to do all the next
            if (VariableValue.StartsWith("\"") == true && VariableValue.EndsWith("\"") == true)
            {
                // this middle value is already a literal, just remove the quote marks and we are all good to go - At least for strings
                VariableValue = MiddlePart.Substring(1, MiddlePart.Length - 2);
            }

            // attempt to remove any variable prefixes
            if (VariableValue.StartsWith("$") == true)
            {
                VariableValue = VariableValue.Substring(1);
            }

            // maybe it is a literal, otherwise its a variable; an int shows its value
            Variable Var = VariableManager.Instance.GetVariable(VariableValue, VState, true) ?? VariableManager.Instance.GetVariable(VariableValue, VState, false);
            if (Var != null && Var.IsInt())
            {
                VariableValue = ((VariableInt)Var).Value.ToString();
            }
            else
            {
                VariableValue = VariableManager.Instance.GetStringValue(VariableValue, VState);
            }

            RetVal = FirstPart + VariableValue + LastPart;
        }

        return RetVal;
    }
}
