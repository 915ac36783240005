/*
 * Runs parts of a game script side by side. ThreadManagerGSC owns a list of ThreadGSC objects and
 * begins them together. On each update it steps every unfinished thread, and unless it is holding
 * it also advances the main script's commands one after another. Each ThreadGSC walks its own
 * command list in order, finishing one command and beginning the next within the same update.
 * BeginThreadGSC and EndThreadGSC end on their first update, and HoldThreadGSC asks for a hold
 * while threading is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeginThreadGSC : GameScriptCommand 
{
	public BeginThreadGSC()
	{
	}
		
	protected override void Begin() 
	{
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(BeginThreadGSC);
	}
}

public class EndThreadGSC : GameScriptCommand 
{
	public EndThreadGSC()
	{
	}
		
	protected override void Begin() 
	{
	}
	
	protected override bool DoUpdate(float DT)
	{
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(EndThreadGSC);
	}
}

public class HoldThreadGSC : GameScriptCommand 
{
	public HoldThreadGSC()
	{
	}
		
	protected override void Begin() 
	{
	}
	
	protected override bool DoUpdate(float DT)
	{
		// Has effect only when GameScriptManager reports threading; otherwise the command simply
		// ends.
		if(GameScriptManager.Instance.IsThreading() == true)
		{
			GameScriptManager.Instance.MakeThreadManagerHold();
		}
		return false;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(HoldThreadGSC);
	}

	/// <summary>
	/// Returning false means that reaching this command does not make newly created CGs opaque.
	/// </summary>
	public override bool MakeAllCGsVisible()
	{
		return false;
	}
}

/// <summary>
/// A named sequence of commands run one at a time. ThreadIndex points at the running command and
/// moves forward only, except through Jump.
/// </summary>
public class ThreadGSC : GameScriptCommand 
{
	public string ThreadName;
	public List<GameScriptCommand> Commands;
	protected bool bFinishedAllCommands;
	protected bool bCompletelyFinished;
	protected int ThreadIndex;
	
	/// <summary>
	/// Variable state taken from VariableManager when the thread begins.
	/// </summary>
	public VariableState LocalVariableState;
	
	public ThreadGSC(string N)
	{
		ThreadName = N;
		Commands = new List<GameScriptCommand>();
	}
	
	/// <summary>
	/// Points each command's Thread back at this thread. Call it after filling Commands, because
	/// commands added later get no link.
	/// </summary>
	public void FinalizeCommands()
	{
		foreach(GameScriptCommand Command in Commands)
		{
			Command.Thread = this;
		}
	}

	public string GetDebug()
	{
		// Reads the running command's line number, so ThreadIndex must be in range. After the last
		// command it equals Commands.Count.
		return "ThreadName::"+ThreadName+"::"+Commands[ThreadIndex].LineNumber;
	}

	
	protected override void Begin() 
	{
		bFinishedAllCommands = false;
		ThreadIndex = 0;

		LocalVariableState = VariableManager.Instance.GetVariableState();

		// Commands must hold at least one entry, since the first is indexed directly. A save
		// snapshot is taken only here, for the first command, and only when its reader is used in
		// save games.
		if(Commands[ThreadIndex].MakeAllCGsVisible() == true)
		{
			CanvasManager.Instance.MakeNewlyCreateCGsOpaque();	
			
			if(Commands[ThreadIndex].Reader.UseInSaveGames == true)
			{
				SnapshotManager.Instance.TakeSnapshot();
			}
		}
		
		Commands[ThreadIndex].ProcessBegin(this);
	}
	
	protected override bool IsThread()
	{
		return true;
	}

	/// <summary>
	/// Moves ThreadIndex to one before the bookmark with the given name. With duplicate names the
	/// last one wins, and an unknown name leaves the index unchanged.
	/// </summary>
	public void Jump(string DesiredBookmarkName)
	{
		int Count = 0;
		foreach(GameScriptCommand Command in Commands)
		{
			if(Command is BookmarkGSC)
			{
				BookmarkGSC Book = (BookmarkGSC)Command;
				if(Book.BookmarkName == DesiredBookmarkName)
				{
					// DoUpdate adds one right after a command finishes, so a jump made while a
					// command finishes resumes at the bookmark. For example, a bookmark at index 5
					// sets 4, which then becomes 5.
					ThreadIndex = Count-1;
				}
			}
			Count++;
		}
	}

	protected override bool DoUpdate(float DT)
	{
		if(bFinishedAllCommands == false)
		{
			// One command is updated per call. When it ends it is finished and the next one is
			// begun in the same call, but that next command is first updated on the following
			// call.
			if(Commands[ThreadIndex].ProcessUpdates(DT) == false)
			{
				Commands[ThreadIndex].DoFinish();
				
				ThreadIndex++;
				if(ThreadIndex >= Commands.Count)
				{
					// Once past the last command the thread reports finished, and the manager then
					// calls DoFinish on it.
					bFinishedAllCommands = true;
				}
				else
				{
					if(Commands[ThreadIndex].MakeAllCGsVisible() == true)
					{
						CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
					}
					
					Commands[ThreadIndex].ProcessBegin(this);
				}
			}
		}
		
		return bFinishedAllCommands == false;
	}
	
	public override bool MakeAllCGsVisible()
	{
		return false;
	}
	
	protected override void Finish()
	{
		// bCompletelyFinished is set only here, which is how the manager tells that this thread
		// has already been finished.
		bFinishedAllCommands = true;
		bCompletelyFinished = true;
	}
	
	public bool IsCompletelyFinished()
	{
		return bCompletelyFinished;
	}
	
	public bool IsFinished()
	{
		return bFinishedAllCommands;
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(ThreadGSC);
	}
}

public class ThreadManagerGSC : GameScriptCommand 
{
	/// <summary>
	/// Threads is the list built from the script. WorkingThreads is a copy made in Begin that also
	/// receives threads absorbed from later managers.
	/// </summary>
	public List<ThreadGSC> Threads;
	protected List<ThreadGSC> WorkingThreads;
	/// <summary>
	/// The main-script command run alongside the threads when not holding; it is null when there is
	/// none.
	/// </summary>
	protected GameScriptCommand CurrentGSC;
	protected GameScriptReader CurrentScript;
	protected bool bHold;
	protected float StartTime;
	
	public bool StartHolding;
	
	/// <summary>
	/// After a hold stops the main line, the next popped command and its reader are kept here for
	/// the getters below.
	/// </summary>
	protected GameScriptCommand LastCommandCompleted_Next;
	protected GameScriptReader LastCommandCompleted_Reader;
	
	
	public ThreadManagerGSC()
	{
		Threads = new List<ThreadGSC>();
	}

	public override void DebugMe()
	{
		GameScriptCommand GSC = GetCurrentCommand();
		if(GSC != null)
		{
			Debug.LogWarning("ThreadManager->Current GSC::"+GetCurrentScript()+"::"+GSC.LineNumber);	
		}
		
		int Count = 0;
		if(WorkingThreads != null)
		{
			foreach(ThreadGSC Thread in WorkingThreads)
			{
				if(Thread.IsFinished() == false)
				{
					Debug.Log("Thread::"+Count+"::"+Thread.GetDebug());
				}
				else
				{
					Debug.Log("Thread::"+Count+"::Finished");
				}
				
				Count++;
			}
		}
	}
	
	protected override void Begin() 
	{
		LastCommandCompleted_Next = null;
		LastCommandCompleted_Reader = null;
		
		CurrentGSC = null;
		// The main line continues from the script that was current when the manager began.
		CurrentScript = GameScriptManager.Instance.GetCurrentScript();
		
		
		StartTime = Time.time;
		if(StartHolding == true)
		{
			SetHolding();
		}
		else
		{
			StopHolding();
		}
		
		// Copying leaves Threads unchanged when AbsorbThreads appends to the working list.
		WorkingThreads = new List<ThreadGSC>(Threads);
		
		foreach(ThreadGSC Thread in WorkingThreads)
		{
			// Every thread begins at once, with null passed to ProcessBegin.
			Thread.ProcessBegin(null);
		}
	}
	
	public override bool IsThreadable()
	{
		// A holding manager is not threadable.
		return bHold == false;
	}
	
	public override bool HasCurrentCommand()
	{
		return CurrentGSC != null;
	}
	
	public override GameScriptReader GetCurrentScript()
	{
		return CurrentScript;
	}
	public override void SetCurrentScript(GameScriptReader R)
	{
		CurrentScript = R;
	}
	public override GameScriptCommand GetCurrentCommand()
	{
		return CurrentGSC;
	}
	
	public override GameScriptReader GetNextScript()
	{
		if(CurrentScript != null)
		{
			return CurrentScript.NextScript;
		}
		return null;
	}
	
	public override void SetCurrentCommand(GameScriptCommand NewGSC)
	{
		// The current command is expected to be non-threadable. The error is logged, but the
		// command is still stored.
		if(NewGSC.IsThreadable() == true)
		{
			Debug.LogError("This should never happen!");
		}
		
		CurrentGSC = NewGSC;
	}
	
	public override void FinishCurrentCommand()
	{
		if(CurrentGSC != null)
		{
			CurrentGSC.DoFinish();
		}
	}
	
	public bool IsHolding()
	{
		return bHold;
	}
	
	public void SetHolding()
	{
		bHold = true;
	}
	
	protected void StopHolding()
	{
		bHold = false;
	}
	
	public override bool MakeAllCGsVisible()
	{
		return false;
	}
	
	/// <summary>
	/// The passed delta is ignored; the threads and the main command both use GameScriptManager's
	/// DeltaTime.
	/// </summary>
	protected override bool DoUpdate(float IgnoreMe)
	{
		bool bStillNeedThreadUpdating = false;

		//NoHoldThreads, just run all the Threads
		foreach(ThreadGSC Thread in WorkingThreads)
		{
			if(Thread.IsFinished() == false)
			{
				Thread.ProcessUpdates(GameScriptManager.Instance.DeltaTime);
				bStillNeedThreadUpdating = true;
			}
			else if(Thread.IsCompletelyFinished() == false)
			{
				// A thread that has run out of commands gets DoFinish on the next pass, and not
				// again once its Finish has set IsCompletelyFinished.
				Thread.DoFinish();
			}
		}
		
		//HoldThreads, run the CurrentGSC instead of ThreadManager
		if(bHold == false)
		{
			if(CurrentGSC != null)
			{
				//Go through commands until GSC has a BeginThread/etc. or ends	
				bool bHitThread = false;
				// Commands that end within their first update are chained in the same frame. The
				// loop stops on a command that is still running, at the end of the script, or on a
				// hold.
				while(bHitThread == false)
				{
					if(CurrentGSC == null)
					{
						Debug.LogError("ThreadManagerGSC is null!");
					}
					
					if(CurrentGSC.ProcessUpdates(GameScriptManager.Instance.DeltaTime) == false)
					{	
						// A hold switched on during this update stops the main line: the finished
						// command is closed and the next one is recorded, not begun.
						if(IsHolding() == true)
						{
							CurrentGSC.DoFinish();
	
							LastCommandCompleted_Next = CurrentScript.Pop();
							// An empty script falls back to GameScriptManager's command stack,
							// which also supplies the reader.
							if(LastCommandCompleted_Next == null)
							{
								//Empty script, pop off scriptmanagers stack
								LastCommandCompleted_Next = GameScriptManager.Instance.PopCommandFromStack(out LastCommandCompleted_Reader);
								CurrentGSC = null;
								bHitThread = true;
							}
							else
							{
								LastCommandCompleted_Reader = CurrentScript;
	
								CurrentGSC = null;
								bHitThread = true;
							}
						}
						else
						{
							GameScriptCommand FinishedGSC = CurrentGSC;
							CurrentGSC.DoFinish();
							
							// A jump or script call in Finish has begun the command it moved to already.
							if(CurrentGSC != FinishedGSC)
							{
								continue;
							}
							CurrentGSC = CurrentScript.Pop();
							
							if(CurrentGSC != null)
							{
								if(CurrentGSC.MakeAllCGsVisible() == true)
								{
									CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
								}
								
								// A nested thread manager is not run as a command. Its threads
								// join this manager, and the command after it becomes the next
								// main command.
								if(CurrentGSC is ThreadManagerGSC)
								{
				
									//we will owe this command an Update()
									ThreadManagerGSC T = (ThreadManagerGSC)CurrentGSC;
									AbsorbThreads(T);
									// Keeps this manager alive for at least one more update, since
									// the absorbed threads have not been updated yet.
									bStillNeedThreadUpdating = true;
									
									//retrieve next command
									CurrentGSC = CurrentScript.Pop();
									if(CurrentGSC == null)
									{
										Debug.LogError("Cannot find ThreadBegin/ThreadHold!");	
									}
									
								}
								else
								{
									CurrentGSC.ProcessBegin(null);	
								}
							}
							else
							{
								bHitThread = true;
							}
						}
					}			
					else
					{
						bHitThread = true;
					}
				}
			}
		}
		
		// Only threads decide the manager's lifetime: the result is true when any thread was
		// updated or absorbed, so a running main command alone does not keep the manager going.
		// With two threads, one finished and one not, it returns true.
		return bStillNeedThreadUpdating;
	}
	
	/// <summary>
	/// Begins the new manager's threads and appends them. DoUpdate calls this only after its thread
	/// loop, so the list is not changed while being enumerated.
	/// </summary>
	public void AbsorbThreads(ThreadManagerGSC NewT)
	{
		foreach(ThreadGSC Thread in NewT.Threads)
		{
			Thread.ProcessBegin(null);
		}
		
		WorkingThreads.AddRange(NewT.Threads);
	}
	
	public GameScriptReader GetLastCommandCompleted_Reader()
	{
		return LastCommandCompleted_Reader;
	}
	
	public GameScriptCommand GetLastCommandCompleted_NextCommand()
	{
		return LastCommandCompleted_Next;
	}
	
	protected override void Finish()
	{
	}
	
	protected override System.Type GetCommandType()
	{
		return typeof(ThreadManagerGSC);
	}
}
