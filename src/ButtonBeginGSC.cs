/*
 * Script command that waits for a button choice and then acts on it. When Finish runs with bDone
 * false, it registers the command with GameScriptManager as the button receiver. When a choice is
 * picked, ExecuteButtonCommand stores the command and its parameters, handles quit, skip, auto,
 * variable and slot commands on the spot, and sets bDone for the non-slot ones. A Finish that then
 * runs with bDone true performs jump and script commands, and every Finish ends by resetting
 * bDone.
 */
using UnityEngine;

public class ButtonBeginGSC : GameScriptCommand {

	protected bool bDone;
	protected string Command;
	protected string Parameter1;
	protected string Parameter2;

    public ButtonBeginGSC() {
    }

    public void ExecuteButtonCommand(string Cmd, string Param1, string Param2) {
        bDone = true;
        Command = Cmd;
        Parameter1 = Param1;
        Parameter2 = Param2;

        switch (Command) 
        {
            case "jump":
                break;
            case "link":
                break;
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
                break;
            case "variable":        // set variable    
                bool Global = false;
                // A leading $ marks a global variable and is stripped, so "$score" sets the global
                // variable "score".
                if (Parameter1.StartsWith("$")) {
			        Global = true;
                    Parameter1 = Parameter1.Substring(1);
		        }
                // A value starting with a quote is stored as a string with its first and last
                // characters removed, so "\"abc\"" stores abc; any other value must parse as an
                // integer.
                if (Parameter2.StartsWith("\"")) {
                    Parameter2 = Parameter2.Substring(1,Parameter2.Length-2);
                    VariableManager.Instance.SetString(Parameter1, Parameter2, null, Global);
                }
                else {  
                    VariableManager.Instance.SetInt(Parameter1, int.Parse(Parameter2), null, Global);
                }
                break;
            case "bgm":
                break;
            case "sfx":
                break;
            case "script":
                break;
            case "loadslot":
                // Slot commands clear bDone, so the following Finish skips jump and script
                // handling and registers the command as receiver again.
                bDone = false;
                GameScriptManager.Instance.LoadSaveSlot(int.Parse(Parameter1));
                break;
            case "removeslot":
                bDone = false;
                GameScriptManager.Instance.RemoveSaveSlot(int.Parse(Parameter1)); 
                break;
            case "none":
                break;
        }

    }

    // Called during preanalysis
    protected override void Begin() {
        Debug.Log("ButtonBeginGSC->Begin()");
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
        if (bDone) {
            Debug.Log("ButtonBeginGSC->Finish()");
            switch (Command) {
                case "jump":
                    Debug.Log("ButtonBeginGSC->Finish()::Jump::"+Parameter1+"::"+Parameter2);
                    // Jump receives both parameters, while the script case starts script
                    // Parameter1 at its "firstline" label.
                    GameScriptManager.Instance.Jump(Parameter1, Parameter2);
                    break;
                case "link":    
                    break;
                case "quit":
                    break;
                case "bgm":
                    break;
                case "sfx":
                    break;
                case "script":
                    GameScriptManager.Instance.Script(Parameter1, "firstline");
                    break;
                case "loadslot":
                    break;
                case "removeslot":
                    break;
                case "none":
                    break;
            }
        }
        else {
            GameScriptManager.Instance.SetButtonReceiver(this);    // will be called when choice is picked  
        }

        // After this reset, the next Finish takes the receiver-registration branch unless a new
        // choice sets bDone again.
        bDone = false;
	}

    protected override System.Type GetCommandType() {
        return typeof(ButtonBeginGSC);
    }

}
