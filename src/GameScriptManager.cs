/*
 * Runs a program of script commands. It holds the current reader and current command, and Update
 * advances them each frame. Flow moves between readers by bookmark jumps, by calls that push a
 * return point onto a stack, and by each reader's NextScript link. Readers are looked up by
 * GameObject name in a map built once in Awake, so Script, QueueScript and SetSnapshot all depend
 * on those names. When the current command is a thread manager, jumps, bookmarks and button
 * presses act on its inner reader and command instead of this class's own fields. The class also
 * keeps the backlog, skip and auto modes, snapshots, and save-slot actions with confirmation
 * popups.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameScriptManager : MonoBehaviour {
    /// <summary>
    /// Largest number of backlog entries in one chunk before GetBacklogText starts another; the
    /// test is strictly greater, so each full chunk holds 251 entries.
    /// </summary>
    protected const int LinesPerText = 250;
    /// <summary>
    /// Set in Awake and read through Instance; if several managers wake, the last one to run Awake
    /// is the one returned.
    /// </summary>
    protected static GameScriptManager gsmInstance;
    /// <summary>
    /// Reader that Awake makes current; AndBegin starts its first command one frame later.
    /// </summary>
    public GameScriptReader StartingScript;
    /// <summary>
    /// Reader whose commands run when the current command is not a thread manager; with a thread
    /// manager current, Script and Jump change the manager's inner reader and leave this field as
    /// it is.
    /// </summary>
    protected GameScriptReader CurrentScript;
    /// <summary>
    /// Command updated each frame; when IsThreadable is true it is a thread manager, and button
    /// presses, jumps and bookmarks go to its inner command and reader.
    /// </summary>
    protected GameScriptCommand CurrentGSC;
    protected List<GameScriptStackEntry> GameScriptStack; // stores the pre-'script' script for return - the one that the script was called from.
    /// <summary>
    /// Set by Update just before it chooses the next command, and cleared by Jump and Script; if
    /// either runs before Update's later check, Update keeps the command they set instead of
    /// choosing one.
    /// </summary>
    protected bool bFinishingCurrentCommand;

    // script mapping.
    protected Dictionary<string, GameScriptReader> ScriptMap;

    // backlog.
    protected List<BacklogEntry> Backlog;

	/// <summary>
	/// While true, Update neither updates nor advances commands; the inner loop also stops once a
	/// command sets it.
	/// </summary>
	protected bool bHalted;
    protected bool bSkipMode;
    protected bool bAutoMode;
    protected float fDeltaTime;

    /// <summary>
    /// Button command that ButtonExecutes falls back to when the current command is not a button
    /// command; it is used once and then cleared.
    /// </summary>
    protected ButtonBeginGSC ButtonBeginReceiver;

    public static GameScriptManager Instance {
        get {
            return gsmInstance;
        }
    }

    /// <summary>
    /// Logs each stored return point as reader object name and command line number, bottom of the
    /// stack first.
    /// </summary>
    public void DebugStack() {
        Debug.Log("Debug Stack");
        foreach (GameScriptStackEntry E in GameScriptStack) {
            Debug.Log("Entry::" + E.Reader.gameObject.name + "::" + E.Command.LineNumber);
        }
    }

    /// <summary>
    /// False when no command is current yet, so this can be asked before the first command has
    /// begun.
    /// </summary>
    public bool IsThreading() {

        if (CurrentGSC != null && CurrentGSC.IsThreadable()) return true;
        return false;
    }
    private void Awake() {
        // Other objects reach this manager through Instance, so it is set before anything else
        // here.
        gsmInstance = this;
		bHalted = false;

        GameScriptStack = new List<GameScriptStackEntry>();
        Backlog = new List<BacklogEntry>();
        // Must exist before AndBegin runs, since SetSnapshot, Script and QueueScript look readers
        // up by name.
        ScriptMap = PopulateScriptMap();
        CurrentScript = StartingScript;

        // The first command is not begun here; AndBegin waits one frame first.
        StartCoroutine(AndBegin());
    }

    public void ClearBacklog() {
        Backlog.Clear();
    }

    /// <summary>
    /// Stores only the reader name and line number; the text is rebuilt from the command later in
    /// GetBacklogText.
    /// </summary>
    public void AddToBacklog(string ScriptName, int LineNumber) {
        Backlog.Add(new BacklogEntry(ScriptName, LineNumber));
    }

    /// <summary>
    /// Rebuilds the log by looking each entry's command up again and joining its AddToLog text into
    /// chunks. Entries whose line no longer resolves to a command are skipped and not counted. For
    /// 600 resolving entries the chunks hold 251, 251 and 98 entries. A reader name missing from
    /// the map makes the dictionary lookup throw.
    /// </summary>
    public string[] GetBacklogText() {
        List<string> ResultList = new List<string>();
        string StringResult = string.Empty;
        int LineCount = 0;
        foreach (BacklogEntry B in Backlog) {
            GameScriptCommand GSC = ScriptMap[B.ScriptName].LookupCommand(B.LineNumber);
            if (GSC != null) {
                StringResult += GSC.AddToLog();
                LineCount++;

                if (LineCount > LinesPerText) {
                    ResultList.Add(StringResult);
                    StringResult = string.Empty;
                    LineCount = 0;
                }
            }
        }
        // Adds the last partial chunk; with no resolving entries the result is an empty array.
        if (LineCount > 0) ResultList.Add(StringResult);

        return ResultList.ToArray();
    }

    // For Debugging.
    public string GetCurrentScriptAndLineNumber() {
        // Throws if called before the first command has begun, since CurrentGSC is still null
        // then.
        return CurrentScript.name + "::" + CurrentGSC.LineNumber;
    }

    // For button handlers
    public GameScriptReader GetCurrentScript() {
        return CurrentScript;
    }

	/// <summary>
	/// Update does nothing while halted, but the current command and stack are kept, so Resume
	/// carries on from the same place.
	/// </summary>
	public void Halt(){
		bHalted = true;
	}
	
	public void Resume(){
		bHalted = false;
	}

    /// <summary>
    /// Captures reader names and line numbers rather than object references, so SetSnapshot can
    /// resolve them again through the script map. The stack keeps its order, bottom first, and the
    /// backlog goes into a new list so later additions don't change the snapshot.
    /// </summary>
    public GameScriptManagerSnapshot GetSnapshot() {

        GameScriptManagerSnapshot Snapshot = new GameScriptManagerSnapshot();

        Snapshot.ScriptName = CurrentScript.name;
        Snapshot.LineNumber = CurrentGSC.LineNumber;

        Snapshot.Stack = new List<SnapshotStackEntry>();
        foreach (GameScriptStackEntry E in GameScriptStack) {
            SnapshotStackEntry SSE = new SnapshotStackEntry();
            SSE.ScriptName = E.Reader.name;
            SSE.CommandLineNumber = E.Command.LineNumber;
            SSE.WasInterrupted = E.WasInterrupted;
            Snapshot.Stack.Add(SSE);
        }

        Snapshot.Backlog = new List<BacklogEntry>(Backlog);

        return Snapshot;
    }

    /// <summary>
    /// Rebuilds the return stack by resolving each entry's reader name and jumping that reader to
    /// the stored line. The stack is replaced even when the snapshot holds none, leaving it empty;
    /// then the backlog, and in the branch with a backlog the current reader and line, are
    /// restored.
    /// </summary>
    public void SetSnapshot(GameScriptManagerSnapshot Snapshot) {
        GameScriptStack = new List<GameScriptStackEntry>();
        if (Snapshot.Stack != null)
        {
            foreach (SnapshotStackEntry E in Snapshot.Stack) {
                GameScriptReader R = ScriptMap[E.ScriptName];
                // JumpToLineNumber moves the reader and returns the command at that line, which
                // becomes the return point.
                GameScriptCommand CMD = R.JumpToLineNumber(E.CommandLineNumber);
                GameScriptStack.Add(new GameScriptStackEntry(R, CMD, E.WasInterrupted));
            }
        }

        if (Snapshot.Backlog == null) {
            Backlog = new List<BacklogEntry>();
        } else {
            Backlog = new List<BacklogEntry>(Snapshot.Backlog);
            CurrentScript = ScriptMap[Snapshot.ScriptName];
            CurrentGSC = CurrentScript.JumpToLineNumber(Snapshot.LineNumber);
            // The restored command starts with ProcessBegin, as a newly reached command would.
            CurrentGSC.ProcessBegin(null);
        }
    }

    /// <summary>
    /// Keys are the GameObject names of each GameScriptReader on this object or its children; two
    /// readers with the same object name make Dictionary.Add throw. Inactive children are not
    /// returned by GetComponentsInChildren with its default argument.
    /// </summary>
    protected Dictionary<string, GameScriptReader> PopulateScriptMap() {
        Dictionary<string, GameScriptReader> Result = new Dictionary<string, GameScriptReader>();

        GameScriptReader[] Scripts = GetComponentsInChildren<GameScriptReader>();
        foreach (GameScriptReader S in Scripts) {
            Result.Add(S.gameObject.name, S);
        }

        return Result;
    }

    private IEnumerator AndBegin() {
        // Waits one frame, so the first command begins after the scene's objects have run Awake.
        yield return 1;
        CurrentGSC = CurrentScript.Begin();
        CurrentGSC.ProcessBegin(null);
    }
    public bool SkipMode {
        get {
            return bSkipMode;
        }
    }

    /// <summary>
    /// N and F turn skip off; any other string, null included, turns it on, runs game time four
    /// times faster through Time.timeScale and keeps the screen awake.
    /// </summary>
    public void SetSkipMode(string P) {
        if (P == "N" || P == "F") {
            // The two keys are restored only if skip was on, matching the disable done when it was
            // turned on.
            if (bSkipMode) {
                KeyManager.Instance.RestoreTemporarilyDisabledKey(27);
                KeyManager.Instance.RestoreTemporarilyDisabledKey(201);
            }

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            bSkipMode = false;
            Time.timeScale = 1.0f;
        } else {
            bSkipMode = true;
            Time.timeScale = 4.0f;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            KeyManager.Instance.TemporarilyDisableKey(27);
            KeyManager.Instance.TemporarilyDisableKey(201);
        }
    }

    public bool AutoMode {
        get {
            return bAutoMode;
        }
    }
    /// <summary>
    /// Returns 2 whichever mode is set.
    /// </summary>
    public float AutoDelayTime() {
        return 2f;
    }
    /// <summary>
    /// "N" and "F" turn the mode off and give the screen back its system sleep setting, as skip
    /// does; any other value turns it on and keeps the screen awake.
    /// </summary>
    public void SetAutoMode(string P) {
        if (P == "N" || P == "F") {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            bAutoMode = false;
        } else {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            bAutoMode = true;
        }
    }


    public float DeltaTime {
        get {
            return fDeltaTime;
        }
    }

    /// <summary>
    /// Zeroes the time passed to ProcessUpdates; Update reads the field on each pass of its loop,
    /// so commands processed after this call in the same frame get zero.
    /// </summary>
    public void ResetDeltaTime() {
        fDeltaTime = 0f;
    }

    /// <summary>
    /// With a thread manager current, returns the script name of its inner command rather than the
    /// manager's own.
    /// </summary>
    public string GetCurrentCommandScriptName() {
        if (!CurrentGSC.IsThreadable()) {
            return CurrentGSC.ScriptName;
        } else {
            return CurrentGSC.GetCurrentCommand().ScriptName;
        }
    }

    /// <summary>
    /// Removes and returns the top return point, giving its reader through R. On an empty stack it
    /// logs an error and returns null with R set to null.
    /// </summary>
    public GameScriptCommand PopCommandFromStack(out GameScriptReader R) {
        if (GameScriptStack.Count > 0) {
            int Index = GameScriptStack.Count - 1;
            GameScriptStackEntry TopEntry = GameScriptStack[Index];
            GameScriptStack.RemoveAt(Index);

            R = TopEntry.Reader;
            return TopEntry.Command;
        } else {
            Debug.LogError("Stack is Empty!");
        }
        R = null;
        return null;
    }

	/// <summary>
	/// Runs the current command, and each following one that finishes at once, within one frame. F5
	/// and F1 save to and load from page 1, slot 1, and J dumps the current thread manager.
	/// </summary>
	void Update () {

		if (Input.GetKeyDown(KeyCode.F5)) {
			SnapshotManager.Instance.SaveGame (1, 1);
		}
		if (Input.GetKeyDown(KeyCode.F1)) {
			SnapshotManager.Instance.LoadGame (1, 1);
		}
        if (Input.GetKeyDown(KeyCode.J)) {
            if (CurrentGSC.IsThreadable()) {
                ThreadManagerGSC TM = (ThreadManagerGSC)CurrentGSC;
                TM.DebugMe();
            }
        }

		if( !bHalted && CurrentGSC != null){
			// Taken once per frame; each command the loop below runs receives this value.
			fDeltaTime = Time.deltaTime;
            // Set when a holding thread manager has already moved the reader to its resume
            // command, so the begin step further down is not repeated for it.
            bool DoLoop = false;
			
			bool DoThisFrame = true;
            // Each pass either leaves the current command running, which ends the frame, or moves
            // to another command and tries it at once.
            while (DoThisFrame && !bHalted) {

                // ProcessUpdates returns false once the command has nothing left to update.
                bool DoneProcessingUpdates = !CurrentGSC.ProcessUpdates(fDeltaTime);
                bool ReadyForNewCommand = CurrentGSC.ReadyForNewCommand();
                if (DoneProcessingUpdates || ReadyForNewCommand) {

                    // #1 - We have completely run out of this script - the thread is dead but we never told
                    // the ThreadManager to continue - we can have this Thread - and the Reader to tell the
                    // ThreadManager to continue to the command after that.
                    if (DoneProcessingUpdates && CurrentGSC.IsThreadable() && !ReadyForNewCommand) {
                        GameScriptReader Reader = CurrentGSC.GetCurrentScript();
                        GameScriptCommand Command = CurrentGSC.GetCurrentCommand();

                        // KnockNext
                        CurrentGSC.DoFinish();

                        CurrentScript = Reader;
                        CurrentGSC = Command;

                        // After a dead thread, a snapshot is taken whenever the reader it hands
                        // back takes part in save games.
                        if (CurrentScript.UseInSaveGames) {
                            SnapshotManager.Instance.TakeSnapshot();
                        }
                    } else {
                        bFinishingCurrentCommand = true;
                        // Set by case #2, which has already finished the thread manager and chosen
                        // the next command, so the DoFinish step below is not run a second time.
                        bool SkipLooping = false;

                        // #2 - We've run out of a thread on a ThreadManager - pop back to the encapsulating reader.
                        // note ProcessUpdates says that this script is over - but the thread manager does not know about it yet
                        // the script that was LAST run is in the Reader at the TM, the index of the command to be run NEXT is in
                        // the TM.
                        if (DoneProcessingUpdates && CurrentGSC.IsThreadable()) {
                            // Reader and command are read before FinishCurrentCommand and
                            // DoFinish, so they still give the manager's inner position.
                            GameScriptReader Reader = CurrentGSC.GetCurrentScript();
                            GameScriptCommand Command = CurrentGSC.GetCurrentCommand();

                            CurrentGSC.FinishCurrentCommand();

                            // KnockNext
                            CurrentGSC.DoFinish();

                            CurrentScript = Reader;
                            CurrentGSC = Command;

                            if (Reader == null || Command == null) {
                                if (Reader != null) {
                                    Debug.Log("Command not available::" + Reader.name);
                                }
                            }


                            SkipLooping = true;
                        }
                        // #3 - we're in a ThreadManager that is ready for a new Command... but we haven't run out of Script in the current Thread.
                        GameScriptCommand NewCommand = null;
                        if (!DoneProcessingUpdates && CurrentGSC.IsThreadable()) {

                            if (!ReadyForNewCommand) {
                                Debug.LogError("How did we get here!? - We're not ready for a new command and we did not complete the thread manager. Why have we stopped updating?");
                            }

							if(!CurrentGSC.WasInterrupted()){
                                // An interrupted inner command keeps its place, so nothing is
                                // popped and NewCommand stays null.
                                NewCommand = CurrentGSC.GetCurrentScript().Pop();
							}
                        }
                        // #4 - We have no command left to run on the Reader...
                        else if (CurrentScript.GetCurrentCommand() == null) {
                            // Pop supplies the reader's next command when the reader holds no
                            // current command.
                            NewCommand = CurrentScript.Pop();
                        }
                        // #5 - The last command executed has a new command to move to...
                        else if (!CurrentScript.GetCurrentCommand().WasInterrupted()) {
                            NewCommand = CurrentScript.Pop();
                        }
                        // If the manager has been halted during Pop or the calls above, this
                        // frame's loop ends after this pass.
                        if( bHalted )
                        {
                            DoThisFrame = false;
                        }

                        // If we've just consumed a ThreadManager - we could be starting 'holding'
                        // or we could not - we might find that the thread manager does not start
                        // holding - in which case we need to pop into the ThreadManager to get back to
                        // the correct command. This feels like the ThreadManager needs to be re-written
                        // from a class that happens under GameScriptManager to being in GameScriptManager
                        // itself.

                        if (DoneProcessingUpdates && !SkipLooping) {
                            CurrentGSC.DoFinish();
                            if (CurrentGSC is ThreadManagerGSC) {
                                ThreadManagerGSC TMGSC = CurrentGSC as ThreadManagerGSC;
                                if (!TMGSC.StartHolding) {
                                    if (TMGSC.IsHolding()) {
                                        NewCommand = TMGSC.GetLastCommandCompleted_NextCommand();

                                        CurrentScript = TMGSC.GetLastCommandCompleted_Reader();
                                        CurrentGSC = NewCommand;
                                        if (CurrentGSC.MakeAllCGsVisible()) {
                                            CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
                                            if (CurrentGSC.Reader.UseInSaveGames) {
                                                SnapshotManager.Instance.TakeSnapshot();
                                            }
                                        }

                                        // The reader moves without ProcessBegin; DoLoop then stops
                                        // the step below from beginning NewCommand a second time.
                                        CurrentScript.MoveTo(CurrentGSC, false);

                                        DoLoop = true;
                                        if (NewCommand == null) {
                                            Debug.LogError("This ThreadManager did not start holding, was asked to start holding but does not have the last command it completed. This is bad!! It doesn't know where to continue!");
                                        }
                                    } else {
                                        if (NewCommand == null) {
                                            Debug.LogError("This ThreadManager as never holding. It should continue after the last command that it ran internally (The ThreadManager's CurrentGSC) but it has not acquired this automatically!");
                                        }
                                    }
                                } else {
                                    if (NewCommand == null) {
                                        Debug.LogError("This ThreadManager was always holding. It does not seem to have a next command though!");
                                    }
                                }
                            }
                        }


                        //note - the game is not going to continue running this script unless it jumps again / or another command is executed later.
                        // we never know what the commands we just jumped to are going to do.
                        //because of the two 'NewCommand==null' logic breakages above and the other IF statement - we don't need to test for CurrentGSC.IsThreadable()
                        // anymore, but we still need to explicitly test for CurrentScript == null and not CurrentGSC.GetCurrentScript.
						if(!bHalted && bFinishingCurrentCommand){
							bFinishingCurrentCommand = false;
							
	                        if (NewCommand != null) {
                                // A thread manager still running stays current; only its inner
                                // command and reader move.
                                if (!DoneProcessingUpdates) {
                                        // If we move on to a 'Begin' without updating the background, the stack will dump - nothing
                                        // has been clicked, we have not gone to a new command, nothing has been done but the screen dims...
                                    if (NewCommand.MakeAllCGsVisible()) {
                                        CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
                                    }
                                    CurrentGSC.SetCurrentCommand(NewCommand);

                                    CurrentGSC.GetCurrentScript().MoveTo(NewCommand, false);

                                } else {
									if(DoLoop){
										DoLoop = false;
									}else{
	                                    // A finished command is replaced and the new one begins at
	                                    // once; the loop then tries it in this same frame.
	                                    CurrentGSC = NewCommand;
	                                    if (CurrentGSC.MakeAllCGsVisible()) {
	                                        CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
                                        if (CurrentGSC.Reader.UseInSaveGames) {
                                            SnapshotManager.Instance.TakeSnapshot();
                                        }
                                        }

	                                    CurrentGSC.ProcessBegin(null);
									}
                                }
                            } else if (GameScriptStack.Count < 1) {

                                // Inside a running thread manager it is the manager's inner reader
                                // that moves on to its NextScript.
                                if (!DoneProcessingUpdates) {

                                    if (CurrentGSC.GetNextScript() != null) {
                                        CurrentGSC.SetCurrentScript(CurrentGSC.GetCurrentScript().NextScript);
                                        CurrentGSC.SetCurrentCommand(CurrentGSC.GetCurrentScript().Begin());
                                        CurrentGSC.GetCurrentCommand().ProcessBegin(null);
                                    } else {
                                        Debug.LogError("Run out of script! Script::" + CurrentScript.name + " has no next script!");
                                        // Debug.Break pauses the editor; halting keeps later
                                        // frames from updating a command with nothing after it.
                                        Debug.Break();
                                        bHalted = true;
                                        DoThisFrame = false;
                                    }
                                } else {
                                    if (CurrentScript.NextScript != null) {
                                        CurrentScript = CurrentScript.NextScript;
                                        CurrentGSC = CurrentScript.Begin();
                                        CurrentGSC.ProcessBegin(null);
                                    } else {
                                        Debug.LogError("Run out of script! Script::" + CurrentScript.name + " has no next script!");
                                        Debug.Break();
                                        bHalted = true;
                                        DoThisFrame = false;
                                    }
                                }
                            } else {

                                // A return point exists, so it is popped and resumed without
                                // ProcessBegin; MoveTo receives the interrupted state stored with
                                // it, which QueueScript always gives as false.
                                int Index = GameScriptStack.Count - 1;
                                GameScriptStackEntry TopEntry = GameScriptStack[Index];
                                GameScriptStack.RemoveAt(Index);

                                if (DoneProcessingUpdates) {
                                    CurrentScript = TopEntry.Reader;
                                    CurrentGSC = TopEntry.Command;
                                    CurrentScript.MoveTo(CurrentGSC, TopEntry.WasInterrupted);
                                } else {
                                    // Within a running thread manager the return point becomes its
                                    // inner position, and MoveToThreadManager moves that reader.
                                    CurrentGSC.SetCurrentScript(TopEntry.Reader);
                                    CurrentGSC.SetCurrentCommand(TopEntry.Command);
                                    TopEntry.Reader.MoveToThreadManager(TopEntry.Command, TopEntry.WasInterrupted);
                                }
                            }
                        }
                        // Cleared at the end of each pass so a resume from one pass does not
                        // suppress a begin in the next.
                        DoLoop = false;
                    }
                } else {
                    DoThisFrame = false;
                }
            }
        }
	}

    /// <summary>
    /// Threads only.
    /// </summary>
    /// <param name="NewTM"></param>
    public void AbsorbThreadManager(ThreadManagerGSC NewTM) {
        // Merges NewTM's threads into the current thread manager, then takes two commands from its
        // inner reader. A HoldThreadGSC first makes the manager hold and a BeginThreadGSC needs
        // nothing more; the second command is begun and set as the manager's inner command. Any
        // other first command, or no second one, is logged.
        Debug.LogError("GameScriptManager->AbsorbThreadManager()");
        // need to merge new TM into current GSC.
        if (CurrentGSC.IsThreadable()) {
            ThreadManagerGSC TM = (ThreadManagerGSC)CurrentGSC;
            if (TM != null) {
                TM.AbsorbThreads(NewTM);

                GameScriptCommand NewCommand = CurrentGSC.GetCurrentScript().Pop();
                if (NewCommand is HoldThreadGSC) {
                    Debug.LogWarning("NewCommand is HoldThreadGSC - Making existing ThreadManager hold!");
                    GameScriptManager.Instance.MakeThreadManagerHold();
                } else if (NewCommand is BeginThreadGSC) {

                } else {
                    Debug.LogError("Did not expect this!");
                }

                // GET THE NEXT COMMAND AFTER
                NewCommand = CurrentGSC.GetCurrentScript().Pop();
                if (NewCommand != null) {
                    NewCommand.ProcessBegin(null);
                    CurrentGSC.SetCurrentCommand(NewCommand);
                } else {
                    Debug.LogError("Did not expect this!");
                }
            } else {
                Debug.LogError("Cannot absorb threads. The CurrentGSC is *not* a ThreadManager.");
            }
        } else {
            Debug.LogError("Cannot absorb threads. The CurrentGSC is *not* a ThreadManager.");
        }
    }

    /// <summary>
    /// Registers the button command that a later ButtonExecutes uses when the current command is
    /// not a button command.
    /// </summary>
    public void SetButtonReceiver(ButtonBeginGSC ButtonBegin) {
        ButtonBeginReceiver = ButtonBegin;
    }

    /// <summary>
    /// Sets holding on the current thread manager; with any other current command it only logs.
    /// </summary>
    public void MakeThreadManagerHold() {
        if (CurrentGSC.IsThreadable()) {
            ThreadManagerGSC TM = (ThreadManagerGSC)CurrentGSC;
            if (TM != null) {
                TM.SetHolding();
            } else {
                Debug.LogError("Cannot absorb threads. The CurrentGSC is *not* a ThreadManager.");
            }
        } else {
            Debug.LogError("Cannot absorb threads. The CurrentGSC is *not* a ThreadManager.");
        }
    }

    // Moves to end of frame for old command, next frame onto this new one.
    public void Jump(string BookmarkName) {
        // Looks the bookmark up in the reader running now, CurrentScript or the thread manager's
        // inner reader, and makes its command current with MoveTo and no ProcessBegin. Clearing
        // bFinishingCurrentCommand makes Update keep this target instead of choosing its own next
        // command. A missing bookmark is logged and nothing moves.
        GameScriptCommand Command = null;
        if (!CurrentGSC.IsThreadable()) {
            Command = CurrentScript.GetBookmark(BookmarkName);
        } else {
            Command = CurrentGSC.GetCurrentScript().GetBookmark(BookmarkName);
        }
        if (Command == null) {
            if (!CurrentGSC.IsThreadable()) {
                Debug.LogError("Cannot find bookmark:" + BookmarkName + " in script:" + CurrentScript.gameObject.name);
            } else {
                Debug.LogError("Cannot find bookmark:" + BookmarkName + " in script:" + CurrentGSC.GetCurrentScript().gameObject.name);
            }
        } else {
            if (!CurrentGSC.IsThreadable()) {
                CurrentGSC = Command;
                CurrentScript.MoveTo(CurrentGSC, false);
                bFinishingCurrentCommand = false;
            } else {
                CurrentGSC.SetCurrentCommand(Command);
                CurrentGSC.GetCurrentScript().MoveTo(Command, false);
                bFinishingCurrentCommand = false;
            }
        }
    }

    /// <summary>
    /// Pushes the return point for a script call. Outside a thread manager it is the reader's
    /// current command, with its interrupted state; inside one it is the next command taken from
    /// the inner reader by Pop. Nothing is pushed when there is no such command.
    /// </summary>
    protected void AddNewStackEntry() {
        if (!CurrentGSC.IsThreadable()) {
            GameScriptCommand Command = CurrentScript.GetCurrentCommand();

            if (Command != null) {
                GameScriptStack.Add(new GameScriptStackEntry(CurrentScript, Command, Command.WasInterrupted()));
            }
        } else {
            //we want to:
            // #1 - Add the reader of the command after the current index in the ThreadManager - the same behaviour that happens to the
            // singleton GSC.
            // And not add the behaviour for the following command - this means that a returning script should do the thread manager thing instead
            GameScriptCommand NextCommand = CurrentGSC.GetCurrentScript().Pop();
            if (CurrentGSC != null && NextCommand != null) {
                GameScriptStack.Add(new GameScriptStackEntry(CurrentGSC.GetCurrentScript(), NextCommand, NextCommand.WasInterrupted()));
            }
        }
    }

    /// <summary>
    /// Routes a button press to the current command when it is a ButtonBeginGSC or ButtonHoldGSC,
    /// checking the thread manager's inner command when one is current. Otherwise it goes to the
    /// receiver set by SetButtonReceiver, which is then cleared so it serves one press; with no
    /// receiver the press is dropped.
    /// </summary>
    public void ButtonExecutes(string ButtonType, string Parameter1, string Parameter2) {

        if (!CurrentGSC.IsThreadable()) {
            if (CurrentGSC.CommandType == typeof(ButtonBeginGSC)) {
                ButtonBeginGSC BBGSC = (ButtonBeginGSC)CurrentGSC;
                BBGSC.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);
            } else if (CurrentGSC.CommandType == typeof(ButtonHoldGSC)) {
                ButtonHoldGSC BHGSC = (ButtonHoldGSC)CurrentGSC;
                BHGSC.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);
            } else if (ButtonBeginReceiver != null) {
                Debug.LogError("ButtonBeginReceiver::Stack a command for later");
                ButtonBeginReceiver.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);
                ButtonBeginReceiver = null;
            }
        } else {
            if (CurrentGSC.GetCurrentCommand().CommandType == typeof(ButtonBeginGSC)) {
                ButtonBeginGSC BBGSC = (ButtonBeginGSC)CurrentGSC.GetCurrentCommand();
                BBGSC.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);

            } else if (CurrentGSC.GetCurrentCommand().CommandType == typeof(ButtonHoldGSC)) {
                ButtonHoldGSC BHGSC = (ButtonHoldGSC)CurrentGSC.GetCurrentCommand();
                BHGSC.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);
            } else if (ButtonBeginReceiver != null) {
                ButtonBeginReceiver.ExecuteButtonCommand(ButtonType, Parameter1, Parameter2);
                ButtonBeginReceiver = null;
            }
        }
    }

    /// <summary>
    /// Like Script but pushes no return point, so when the target flow runs out Update continues
    /// with any earlier return point or the reader's NextScript.
    /// </summary>
    public void Jump(string Filename, string BookmarkName) {
        Script(Filename, BookmarkName, false);
    }
    /// <summary>
    /// Pushes the bookmark in the named reader as a return point without leaving the current flow,
    /// so Update resumes there once the current flow has nothing left. An unknown reader name makes
    /// the dictionary lookup throw.
    /// </summary>
    public void QueueScript(string Filename, string BookmarkName) {
        // we need to get the current command and add it to the stack now, not wait until the end
        // of the existing script!
        Debug.LogError("QueueScript::" + Filename + "::" + BookmarkName);
        GameScriptReader R = ScriptMap[Filename];
        GameScriptStack.Add(new GameScriptStackEntry(R, R.GetBookmark(BookmarkName), false));
    }
    /// <summary>
    /// Calls the named script after pushing the current position, so the flow returns here when the
    /// called one ends.
    /// </summary>
    public void Script(string Filename, string BookmarkName) {
        Script(Filename, BookmarkName, true);
    }

    /// <summary>
    /// Page and slot waiting for deletion; the popup callback receives only the answer, so they are
    /// kept here.
    /// </summary>
    protected int iRemoveSlot;
    protected int iRemovePage;
    public void RemoveSaveSlot(int iSlot) {
        // The page comes from the %page variable as text, and int.Parse throws if it is not a
        // whole number. Nothing happens for an empty slot.
        int iPage = int.Parse(VariableManager.Instance.GetStringValue("%page"));
        if(SaveSlotExists(iPage, iSlot)) {
            iRemovePage = iPage;
            iRemoveSlot = iSlot;
            // Keys stay disabled until RemoveYesNo runs, which restores them whatever the answer.
            KeyManager.Instance.TemporarilyDisableKeys();
            CanvasManager.Instance.Popup(LanguageManager.getDeleteMessage(), RemoveYesNo);
        }
    }

    /// <summary>
    /// Only a yes deletes; the slot labels and images are then refreshed to show the empty slot.
    /// </summary>
    void RemoveYesNo(bool bAnswer) {
        KeyManager.Instance.RestoreTemporarilyDisabledKeys();
        CanvasManager.Instance.HidePopup();

        if (bAnswer) {
            SnapshotManager.Instance.DeleteGame(iRemovePage, iRemoveSlot);

            CanvasManager.Instance.UpdateLabelCaptions();
            CanvasManager.Instance.UpdateDynamicImages();
        }
    }

    /// <summary>
    /// Page and slot to load once LoadYesNo confirms.
    /// </summary>
    protected int iLoadSlot;
    protected int iLoadPage;
    /// <summary>
    /// An empty slot does nothing; an occupied one asks for confirmation first.
    /// </summary>
    public void LoadSaveSlot(int iSlot) {
        int iPage = int.Parse(VariableManager.Instance.GetStringValue("%page"));
        if (SaveSlotExists(iPage, iSlot)) {
            iLoadPage = iPage;
            iLoadSlot = iSlot;
            KeyManager.Instance.TemporarilyDisableKeys();
            CanvasManager.Instance.Popup(LanguageManager.getLoadMessage(), LoadYesNo);
        }
    }

    void LoadYesNo(bool bAnswer) {
        KeyManager.Instance.RestoreTemporarilyDisabledKeys();
        CanvasManager.Instance.HidePopup();

        if (bAnswer) {
            SnapshotManager.Instance.LoadGame(iLoadPage, iLoadSlot);
        }
    }

    /// <summary>
    /// Page and slot to overwrite once SaveYesNo confirms.
    /// </summary>
    protected int iSavePage;
    protected int iSaveSlot;
    public void SaveSaveSlot(int iSlot) {
        int iPage = int.Parse(VariableManager.Instance.GetStringValue("%page"));

        // An occupied slot needs confirmation; an empty one is saved at once and the display
        // refreshed.
        if (SaveSlotExists(iPage, iSlot)) {
            // check if its taken if so ask to confirm.

            iSavePage = iPage;
            iSaveSlot = iSlot;
            KeyManager.Instance.TemporarilyDisableKeys();
            CanvasManager.Instance.Popup(LanguageManager.getOverWriteMessage(), SaveYesNo);

        } else {
            SnapshotManager.Instance.SaveGame(iPage, iSlot);

            // need to update displays as well.
            CanvasManager.Instance.UpdateLabelCaptions();
            CanvasManager.Instance.UpdateDynamicImages();
        }
    }

    void SaveYesNo(bool bAnswer) {
        KeyManager.Instance.RestoreTemporarilyDisabledKeys();
        CanvasManager.Instance.HidePopup();

        if (bAnswer) {
            SnapshotManager.Instance.SaveGame(iSavePage, iSaveSlot);
            // need to update displays as well.
            CanvasManager.Instance.UpdateLabelCaptions();
            CanvasManager.Instance.UpdateDynamicImages();
        }
    }

    /// <summary>
    /// Save pages run from 1 to 10; moving on from page 10 leaves it at 10.
    /// </summary>
    public void NextPage() {
        int Page = VariableManager.Instance.SaveGamePage;
        Page += 1;
        if (Page > 10) Page = 10;
        VariableManager.Instance.SaveGamePage = Page;
    }

    /// <summary>
    /// Moving back from page 1 leaves it at 1.
    /// </summary>
    public void PreviousPage() {
        int Page = VariableManager.Instance.SaveGamePage;
        Page -= 1;
        if (Page < 1) Page = 1;
        VariableManager.Instance.SaveGamePage = Page;
    }

    /// <summary>
    /// Returns a dash for an empty slot instead of asking the snapshot manager.
    /// </summary>
    public string GetSaveSlotDate(int iPage, int iSlot) {
        if (SaveSlotExists(iPage, iSlot)) {
            return SnapshotManager.Instance.SaveGameDate(iPage, iSlot);
        } else {
            return "-";
        }
    }

    /// <summary>
    /// Returns a dash for an empty slot, as GetSaveSlotDate does.
    /// </summary>
    public string GetSaveSlotName(int iPage, int iSlot) {
        if(SaveSlotExists(iPage, iSlot)) {
            return SnapshotManager.Instance.SaveGameName(iPage, iSlot);
        } else {
            return "-";
        }
    }

    public bool SaveSlotExists(int iPage, int iSlot) {
        return SnapshotManager.Instance.SaveGameExists(iPage, iSlot);
    }

	// Moves to end of frame for old command, next frame onto this new one.
	public void Script(string Filename, string BookmarkName, bool AddToStack){

        // Moves to a bookmark in a named reader, pushing the caller's position first when
        // AddToStack is set, so it records where to return before the reader changes. The name
        // none.txt is ignored, and currentscript keeps the running reader so only the bookmark
        // moves. An unknown reader name is logged and the current reader and command stay as they
        // were.
        if (Filename == "none.txt") return;

		if(AddToStack){
            AddNewStackEntry();
		}
		
		GameScriptReader NewScript;
        bool SelfScript = false;
        if (Filename == "currentscript") SelfScript = true;

        bool GotScript = ScriptMap.TryGetValue(Filename, out NewScript);
        if (!GotScript && !SelfScript) {
            Debug.LogError("Cannot find script:" + Filename + " from current Script::" + CurrentScript.name);
        } else {
            if (!SelfScript) {
                if (!CurrentGSC.IsThreadable()) {
                    CurrentScript = NewScript;
                } else {
                    CurrentGSC.SetCurrentScript(NewScript);
                }
            }

            GameScriptCommand Command = null;

            // A bookmark needs at least two characters; null, empty and one-character names start
            // the reader from its beginning instead.
            if( BookmarkName != null && BookmarkName.Length > 1) {
                if (!CurrentGSC.IsThreadable()) {
                    Command = CurrentScript.GetBookmark(BookmarkName);
                } else {
                    Command = CurrentGSC.GetCurrentScript().GetBookmark(BookmarkName);
                }
                if (Command == null) {
                    Debug.LogError("Cannot find bookmark:" + BookmarkName + " in script:" + CurrentScript.gameObject.name);
                }
            }
            // A found bookmark becomes current without ProcessBegin, as in Jump; starting from the
            // beginning calls ProcessBegin at once. Outside a thread manager a snapshot is taken
            // only when that first command makes CGs visible and its reader takes part in save
            // games.
            if (Command != null) {
                if (!CurrentGSC.IsThreadable()) {
                    CurrentGSC = Command;
                    CurrentScript.MoveTo(CurrentGSC, false);
                } else {
                    CurrentGSC.SetCurrentCommand(Command);
                    CurrentGSC.GetCurrentScript().MoveTo(Command, false);
                }
            } else {
                if (!CurrentGSC.IsThreadable()) {
                    CurrentGSC = CurrentScript.Begin();
                    if (CurrentGSC.MakeAllCGsVisible()) {
                        CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
                        if (CurrentGSC.Reader.UseInSaveGames) {
                            SnapshotManager.Instance.TakeSnapshot();
                        }
                    }
                    CurrentGSC.ProcessBegin(null);
                } else {
                    CurrentGSC.SetCurrentCommand(CurrentGSC.GetCurrentScript().Begin());
                    if (CurrentGSC.GetCurrentCommand().MakeAllCGsVisible()) {
                        CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
                    }
                    CurrentGSC.GetCurrentCommand().ProcessBegin(null);
                }
            }
            // Tells Update not to choose a next command for the command that made this call.
            bFinishingCurrentCommand = false;
        }
	}

}
