/*
 * Holds the script while the player uses buttons. Begin clears and disables key 1 and empties the
 * recorded command, and DoUpdate keeps the command active until bDone is set. ExecuteButtonCommand
 * receives a button's command and parameters. It applies settings, variables, save slots and page
 * turns at once and keeps holding for those; other commands set bDone so the hold ends. Finish
 * then carries out jump and script, and Resume ends the hold with no command.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ButtonHoldGSC : GameScriptCommand
{
    protected bool bDone;

    protected string Command;
    protected string Parameter1;
    protected string Parameter2;

    protected List<UIButton> PausedButtons;

    public ButtonHoldGSC()
    {
    }

    /// <summary>
    /// Lets this command be interrupted; Resume then ends it.
    /// </summary>
    public override bool IsInterruptable()
    {
        return true;
    }

    /// <summary>
    /// A script button pointing at none.txt is ignored entirely, so the hold and any recorded
    /// command stay as they were.
    /// </summary>
    public void ExecuteButtonCommand(string Cmd, string Param1, string Param2)
    {
        if (Cmd == "script" && Param1 == "none.txt")
        {
            return;
        }

        // Pending touch input is cancelled before the command is recorded.
        TouchInputManager.Instance.CancelAll();

        // Ending the hold is the default. The cases below that clear bDone keep the hold active so
        // the player can keep pressing buttons on the same screen.
        bDone = true;
        Command = Cmd;
        Parameter1 = Param1;
        Parameter2 = Param2;

        switch (Command)
        {
            // jump and script only record their parameters here; Finish acts on them after the
            // hold ends.
            case "jump":
                break;

            case "link":
                {
                    break;
                }

            case "quit":
                Application.Quit();
                break;

            case "skip":
                GameScriptManager.Instance.SetSkipMode(Parameter1);
                break;

            case "auto":
                GameScriptManager.Instance.SetAutoMode(Parameter1);
                break;

            case "screenmode":
                // The choice is stored in the global screenmode variable and applied to
                // Screen.fullScreen. Any value but fullscreen means windowed.
                bDone = false;
                VariableManager.Instance.SetString("screenmode", Param1, null, true);
                if (Param1 == "fullscreen")
                {
                    Screen.fullScreen = true;
                }
                else
                {
                    Screen.fullScreen = false;
                }
                CanvasManager.Instance.UpdateVariableButtons();
                break;

            case "variable":
                bDone = false;
                // A leading $ marks a global variable and is stripped. A value starting with a
                // double quote is stored as a string with its first and last characters removed,
                // so "yes" becomes yes. Any other value must parse as an int, such as 3, or
                // Int32.Parse throws.
                bool Global = false;
                if (Parameter1.StartsWith("$"))
                {
                    Global = true;
                    Parameter1 = Parameter1.Substring(1);
                }
                if (Parameter2.StartsWith("\""))
                {
                    Debug.LogError("Set Variable::" + Parameter1 + "::" + Parameter2);
                    Parameter2 = Parameter2.Substring(1, Parameter2.Length - 2);
                    VariableManager.Instance.SetString(Parameter1, Parameter2, null, Global);
                }
                else
                {
                    VariableManager.Instance.SetInt(Parameter1, Int32.Parse(Parameter2), null, Global);
                }
                CanvasManager.Instance.UpdateVariableButtons();
                break;

            case "bgm":
                break;

            case "sfx":
                break;

            case "script":
                break;

            // Slot commands parse Parameter1 as the slot number and keep the hold active.
            case "loadslot":
                GameScriptManager.Instance.LoadSaveSlot(Int32.Parse(Parameter1));
                bDone = false;
                break;

            case "slotremove":
                GameScriptManager.Instance.RemoveSaveSlot(Int32.Parse(Parameter1));
                bDone = false;
                break;

            case "saveslot":
                GameScriptManager.Instance.SaveSaveSlot(Int32.Parse(Parameter1));
                bDone = false;
                break;

            case "nextpage":
                // After a page change, label captions and dynamic images are refreshed for the new
                // page.
                GameScriptManager.Instance.NextPage();
                bDone = false;
                CanvasManager.Instance.UpdateLabelCaptions();
                CanvasManager.Instance.UpdateDynamicImages();
                break;

            case "previouspage":
                GameScriptManager.Instance.PreviousPage();
                bDone = false;
                CanvasManager.Instance.UpdateLabelCaptions();
                CanvasManager.Instance.UpdateDynamicImages();
                break;

            case "none":
                break;

            default:
                break;
        }
    }

    protected override void Begin()
    {
        // Queued presses of key 1 are discarded and the key is disabled for the hold. The recorded
        // command is reset, so a hold that ends without a button press leaves Finish nothing to
        // act on.
        KeyManager.Instance.RemoveQueuedKeys(1);
        KeyManager.Instance.TemporarilyDisableKey(1);
        bDone = false;
        Command = string.Empty;
        Parameter1 = string.Empty;
        Parameter2 = string.Empty;
    }

    /// <summary>
    /// Stays active until a button command or Resume sets bDone.
    /// </summary>
    protected override bool DoUpdate(float DT)
    {
        return !bDone;
    }

    public override void Interrupt()
    {
        base.Interrupt();
    }

    /// <summary>
    /// Resuming after an interruption ends the hold, with no command, and gives key 1 back.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        bDone = true;
        KeyManager.Instance.RestoreTemporarilyDisabledKey(1);
    }

    protected override void Finish()
    {
        KeyManager.Instance.RemoveQueuedKeys(1);
        // The key is re-enabled here when a button command was recorded; Resume, which leaves the
        // command empty, re-enables it itself.
        if (Command != string.Empty)
        {
            KeyManager.Instance.RestoreTemporarilyDisabledKey(1);
        }
        switch (Command)
        {
            case "jump":
                // Jumps using both recorded parameters.
                GameScriptManager.Instance.Jump(Parameter1, Parameter2);
                break;

            case "link":
                {
                    break;
                }

            case "quit":
                break;

            case "bgm":
                break;

            case "sfx":
                break;

            case "script":
                // Starts the script named in Parameter1 from its first line.
                GameScriptManager.Instance.Script(Parameter1, "firstline");
                break;

            case "loadslot":
                break;

            case "slotremove":
                break;

            case "slotsave":
                break;

            case "none":
                break;

            default:
                break;
        }
    }

    protected override Type GetCommandType()
    {
        return typeof(ButtonHoldGSC);
    }
}
