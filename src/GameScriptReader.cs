/*
 * Turns a text script into a chain of command objects, then walks that chain with a cursor. Awake
 * creates the bookmark table and calls ReadScript. ReadScript feeds each text line to
 * ParseCommand, which picks a command by its first token and reads its arguments through
 * SplitIntoParameters and the typed Get*Parameter helpers. ReadScript keys each command by its
 * 1-based text line in CommandList, links neighbours through their previous and next line numbers,
 * and gathers thread blocks under a ThreadManagerGSC. At runtime Begin, JumpToLineNumber, Pop and
 * the MoveTo methods move CommandLineNumber along the next links, and GetCurrentCommand follows
 * one previous link back from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a scene object whose name ReadScript copies into the ScriptName of every command it
/// parses.
/// </summary>
public class GameScriptReader : MonoBehaviour
{
 public bool bDebug = false;
 
 /// <summary>
 /// Read in MoveTo: when it is false, a command that makes all CGs visible still makes them opaque
 /// but takes no snapshot.
 /// </summary>
 public bool UseInSaveGames = true;
 
 /// <summary>
 /// When MobileGameScript is assigned, ReadScript parses it and ignores GameScript; otherwise
 /// GameScript is the one read.
 /// </summary>
 public TextAsset GameScript;
 public TextAsset MobileGameScript;
 
 public GameScriptReader NextScript;
 
 /// <summary>
 /// Keyed by the 1-based line in the script text, counting comment and blank lines, so the keys
 /// have gaps. ReadScript itself adds commands inside a thread body only to that thread's list;
 /// their ThreadManagerGSC stands at the first thread's line instead.
 /// </summary>
 protected Dictionary<int, GameScriptCommand> CommandList;
 /// <summary>
 /// Filled by ParseCommand as each bookmark line is read. Awake makes it ignore case, so 'Intro'
 /// and 'intro' are the same bookmark.
 /// </summary>
 protected Dictionary<string, BookmarkGSC> Bookmarks;
 /// <summary>
 /// Line of the first command AddToCommandList received; Begin starts the cursor here.
 /// </summary>
 protected int FirstCommandLineNumber;
 /// <summary>
 /// The cursor: the line of the command Pop will return next. After a Pop or MoveTo it holds that
 /// command's next link.
 /// </summary>
 protected int CommandLineNumber;
 // What the last Pop returned. Past the last command GetCurrentCommand has no next command to
 // follow back, and returns this.
 protected GameScriptCommand PoppedCommand;
 
 void Awake()
 {
  // The table must exist before ReadScript runs, because ParseCommand adds every bookmark line to
  // it.
  Bookmarks = new Dictionary<string, BookmarkGSC>(StringComparer.OrdinalIgnoreCase);
  ReadScript();
 }

 /// <summary>
 /// Returns null when no command is keyed at that line, for example a comment, a blank line or a
 /// command that ReadScript filed into a thread body.
 /// </summary>
 public GameScriptCommand LookupCommand(int LineNumber)
 {
  GameScriptCommand Command;
  if(CommandList.TryGetValue(LineNumber, out Command))
  {
   return Command;
  }

  return null;
 }

 /// <summary>
 /// FirstCommandLineNumber follows insertion order, not line order. A thread manager is inserted
 /// only when its threadbegin or threadhold arrives, so a command spliced in before it can be
 /// inserted first.
 /// </summary>
 protected void AddToCommandList(GameScriptCommand GSC)
 {
  if(CommandList.Count == 0) { FirstCommandLineNumber = GSC.LineNumber; }
 
  GameScriptCommand Command;
  // A ThreadManagerGSC already keyed at its line is not added again. A different object at that
  // line only logs an error.
  if(GSC.CommandType == typeof(ThreadManagerGSC) && CommandList.TryGetValue(GSC.LineNumber, out Command))
  {
   if(Command != GSC) { Debug.LogError("Adding a ThreadManager which is NOT in the CommandList but the LineNumber *is*!::" + GSC.LineNumber); }
  }
  else
  {
   CommandList.Add(GSC.LineNumber, GSC);
  }
 } 

 /// <summary>
 /// For each parsed command, links it after the previous one and sets flags on the previous command
 /// according to the pair. It then stamps the line number, script name and reader, and files the
 /// command into CommandList or into the thread block being built. Linking reads the previous
 /// command's LineNumber, which was set on that command's own pass, before this command's
 /// LineNumber is set.
 /// </summary>
 protected void ReadScript()
 {
  CommandList = new Dictionary<int, GameScriptCommand>();

  string[] TextScript;
  
  if(MobileGameScript != null)
  {
   // Splitting on '\n' alone leaves a trailing '\r' on each line of CRLF text; ParseCommand and
   // the Get*Parameter helpers trim it.
   TextScript = MobileGameScript.text.Split('\n');
  }
  else
  {
   TextScript = GameScript.text.Split('\n');
  }

  // Thread-building state. gThreadStarted stays true from a ThreadGSC until a threadhold or
  // threadbegin closes the block. gThread is the thread whose body is being collected and is null
  // after an end-thread line. gThreadManager gathers the block's threads.
  bool gThreadStarted = false;
  ThreadManagerGSC gThreadManager = null;
  ThreadGSC gThread = null;

  GameScriptCommand gPreviousCommand = null;
  // Set after a main-thread-only command is spliced in ahead of a thread manager, so the next
  // command's automatic linking cannot overwrite that splice.
  bool SkipLineNumberUpdate = false;
  // Counts every text line, including comments and blanks, so line N of the file becomes key N.
  int LineNumber = 0;
  
  foreach(string CommandText in TextScript)
  {
   LineNumber++;
   GameScriptCommand Command = ParseCommand(CommandText);
   
   if(Command != null)
   {
    //Managing the link list.
    if(gPreviousCommand != null && SkipLineNumberUpdate == false)
    {
     gPreviousCommand.NextCommandLineNumber = LineNumber;
     Command.PreviousCommandLineNumber = gPreviousCommand.LineNumber;
    }

    // A background directly followed by a fadein of the same name is marked DoNotMakeOpaque.
    // Directly means the previous parsed command; comments and blank lines in between do not
    // count.
    if(Command is FadeInGSC && gPreviousCommand is BackgroundGSC)
    {
     BackgroundGSC PrevBack = gPreviousCommand as BackgroundGSC;
     FadeInGSC FadeInBack = Command as FadeInGSC;
  
     if(PrevBack.Name == FadeInBack.Name)
     {
      PrevBack.DoNotMakeOpaque = true;
     }
    }
    
    //Doing the same as above for CG and "donotmakeopaque" commands.
    if(Command is DoNotMakeOpaqueGSC && gPreviousCommand is CGGSC)
    {
     // Unlike the fadein rules, no name is compared: any donotmakeopaque right after a CG marks
     // that CG.
     CGGSC PrevCG = gPreviousCommand as CGGSC;
     
     PrevCG.DoNotMakeOpaque = true;
    }
    
    // The same name-matched rule as for backgrounds, applied to a CG followed by its own fadein.
    if(Command is FadeInGSC && gPreviousCommand is CGGSC)
    {
     CGGSC PrevCG = gPreviousCommand as CGGSC;
     FadeInGSC FadeInCG = Command as FadeInGSC;
  
     if(PrevCG.Name == FadeInCG.Name)
     {
      PrevCG.DoNotMakeOpaque = true;
     }
    }
    
    // A text or textconnect directly followed by textnewline, textcolor or delay gets
    // bDoneWaitInAutoMode set. The three blocks differ only in the type of the following command.
    if(Command is LineBreakGSC && gPreviousCommand != null)
    {
     if(gPreviousCommand is TextGSC)
     {
      TextGSC PrevText = gPreviousCommand as TextGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }

     if(gPreviousCommand is TextConnectGSC)
     {
      TextConnectGSC PrevText = gPreviousCommand as TextConnectGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }
    }

    if(Command is TextColorGSC && gPreviousCommand != null)
    {
     if(gPreviousCommand is TextGSC)
     {
      TextGSC PrevText = gPreviousCommand as TextGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }

     if(gPreviousCommand is TextConnectGSC)
     {
      TextConnectGSC PrevText = gPreviousCommand as TextConnectGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }
    }

    if(Command is DelayGSC && gPreviousCommand != null)
    {
     if(gPreviousCommand is TextGSC)
     {
      TextGSC PrevText = gPreviousCommand as TextGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }

     if(gPreviousCommand is TextConnectGSC)
     {
      TextConnectGSC PrevText = gPreviousCommand as TextConnectGSC;
      PrevText.bDoneWaitInAutoMode = true;
     }
    }

    gPreviousCommand = Command;
    
    // The line number must be set before the thread logic and AddToCommandList, which both key on
    // it.
    Command.LineNumber = LineNumber;
    // Every command keeps this reader; MoveTo reads UseInSaveGames through it.
    Command.ScriptName = gameObject.name;
    Command.Reader = this;
    // Cleared here on every command, so a skip set by a splice below affects only the one command
    // parsed after it.
    SkipLineNumberUpdate = false;
   }
   
   // Thread mode: from a ThreadGSC until a threadhold or threadbegin, commands go into threads
   // rather than CommandList.
   if(gThreadStarted)
   {
    if(Command != null)
    {
     //Enforcing that the first thing following a ThreadGSC must be a command that only has the ability to be in a Thread.
     if(gThread == null)
     {
      // With no thread open, the next command decides what happens: another thread line opens a
      // new thread, threadhold or threadbegin closes the block, and any other command is moved out
      // to the main chain.
      if(Command is ThreadGSC)
      {
       // Later threads keep their own line numbers; only the first thread's line and previous link
       // pass to the manager.
       gThread = (ThreadGSC)Command;
       gThreadManager.Threads.Add(gThread);
      }
      else if(Command is HoldThreadGSC)
      {
       // threadhold closes the block. The manager enters CommandList at the first thread's line
       // with StartHolding set, and it links directly to the threadhold command.
       AddToCommandList(gThreadManager);

       gThreadStarted = false;
       
       gThreadManager.StartHolding = true;
       gThreadManager.NextCommandLineNumber = Command.LineNumber;
       // Replaces the link to the last end-thread line set during ordinary linking, so walking
       // back from threadhold reaches the manager.
       Command.PreviousCommandLineNumber = gThreadManager.LineNumber;
       
       AddToCommandList(Command);
      }
      else if(Command is BeginThreadGSC)
      {
       // threadbegin closes the block in the same way as threadhold, but with StartHolding false.
       AddToCommandList(gThreadManager);

       gThreadStarted = false;
       
       gThreadManager.StartHolding = false;
       gThreadManager.NextCommandLineNumber = Command.LineNumber;
       Command.PreviousCommandLineNumber = gThreadManager.LineNumber;
       
       GameScriptCommand Previous;
       if(CommandList.TryGetValue(gThreadManager.PreviousCommandLineNumber, out Previous))
       {
        if(Previous.NextCommandLineNumber != gThreadManager.LineNumber)
        {
         Previous.NextCommandLineNumber = gThreadManager.LineNumber;
        }
       }
       
       AddToCommandList(Command);
      }
      //There's a small chance we'll find something that can only be done on the main thread, like TransparencyGSC or TriggerVariableGSC.
      //When this happens we will *silently* jump out of Thread creation mode.
      else if(Command != null)
      {
       AddToCommandList(Command);
       Command.PreviousCommandLineNumber = gThreadManager.PreviousCommandLineNumber;
       Command.NextCommandLineNumber = gThreadManager.LineNumber;
       gThreadManager.PreviousCommandLineNumber = Command.LineNumber;
       CommandList[Command.PreviousCommandLineNumber].NextCommandLineNumber = Command.LineNumber;
       SkipLineNumberUpdate = true;
      }
     }
     //Determining the end of each thread.
     else if(!(Command is EndThreadGSC))
     {
      // Any command other than an end-thread, including another thread line, joins the open
      // thread's body.
      gThread.Commands.Add(Command);
     }
     else
     {
      //We found the end of the current thread.
      gThread.FinalizeCommands();
      // Clearing gThread sends the next command to the choice above: open another thread, close
      // the block, or splice into the main chain.
      gThread = null;
     }
    }
   }
   else if(Command != null)
   {
    // Outside thread mode a thread line opens a block; every other command goes straight into
    // CommandList.
    if(Command is ThreadGSC)
    {
     gThreadStarted = true;
     gThread = ((ThreadGSC)Command);

     // The manager takes over the thread line's place in the chain, with its line number and
     // previous link.
     gThreadManager = new ThreadManagerGSC();
     gThreadManager.LineNumber = gThread.LineNumber;
     gThreadManager.PreviousCommandLineNumber = gThread.PreviousCommandLineNumber;
     
     // The first thread keeps no line of its own: it gets -1 for both its line and its previous
     // link.
     gThread.LineNumber = -1;
     gThread.PreviousCommandLineNumber = -1;
     gThreadManager.Threads.Add(gThread);
    }
    else
    {
     AddToCommandList(Command);
    }
   }
  }
}

 /// <summary>
 /// Splits a whole script line, command name included, so element 0 is the name and arguments start
 /// at index 1. Once MaxParameters arguments exist, the remaining text is appended whole, so the
 /// last argument can contain spaces. Example: 'sfx a "b c" d e' with 3 gives sfx, a, "b c" and 'd
 /// e'.
 /// </summary>
 protected string[] SplitIntoParameters(string s, int MaxParameters)
 {
  bool Done = false;
  List<string> ParameterList = new List<string>();
  string Parameters = s;
  while(Parameters.Length > 0)
  {
   if(ParameterList.Count == MaxParameters)
   {
    ParameterList.Add(Parameters);
    Parameters = string.Empty;
   }
   else
   {
    int Index;

    // A token starting with a double quote runs to the next quote and keeps both quotes; Index is
    // that closing quote.
    if(Parameters.StartsWith("\""))
    {
     Index = Parameters.IndexOf('\"', 1);
    }
    else
    {
     // Index is the last character before the space. A missing space gives -2, and a space at
     // position 0 gives -1; both take the rest as one final token. So in 'move a  5' the double
     // space makes ' 5' the last argument.
     Index = Parameters.IndexOf(' ') - 1;
    }

    string Parameter = Parameters;

    if(Index > -1)
    {
     // For both kinds of token, Substring(0, Index+1) is the token itself and Substring(Index+2)
     // skips the single separator after it.
     Parameter = Parameters.Substring(0, Index+1);
    }
    else
    {
     Parameters = string.Empty;
     Done = true;
    }

    ParameterList.Add(Parameter);

    if(!Done)
    {
     // When the closing quote is the last character, Index+2 is past the end, so the remainder
     // becomes empty instead of going out of range.
     Parameters = Index + 2 <= Parameters.Length ? Parameters.Substring(Index+2) : string.Empty;
    }
   }
  }
  
  // An empty line still yields one element, so callers always get an array with at least element
  // 0.
  if(ParameterList.Count == 0)
  {
   ParameterList.Add(string.Empty);
  }

  return ParameterList.ToArray();
 }

 //Finds the first token before a white space
 protected string GetCommandName(string s)
 {
  // A line starting with a space gives an empty name, which ParseCommand drops silently. Only
  // spaces separate tokens, so a tab stays part of the name.
  int PosOfFirstWhiteSpace = s.IndexOf(' ');

  if(PosOfFirstWhiteSpace > -1)
  {
   return s.Substring(0, PosOfFirstWhiteSpace);
  }

  return s;
 }

 //big switch - lookup and create command for parameters
 protected GameScriptCommand ParseCommand(string s)
 {
  GameScriptCommand Command = null;

  // Only lines starting exactly with // are comments. An indented // line has an empty name and is
  // dropped by the empty case instead.
  if(s.StartsWith("//"))
  {
   //Skip commented lines.
   return Command;
  }

  string[] Params;
  string CommandName = GetCommandName(s);
  
  // Only a command with no arguments, such as 'hold\r', carries the line ending in its name.
  CommandName = CommandName.TrimEnd('\n');
  CommandName = CommandName.TrimEnd('\r');
  
  // Names are matched with case, so 'CG' and 'omakeCG' need their capitals and 'cg' gets the
  // unknown-command warning.
  switch(CommandName)
  {
  case "capturescreenshot":
   Command = new CaptureScreenshotGSC();
   break;
  
  case "donotmakeopaque":
   Command = new DoNotMakeOpaqueGSC();
   break;
  
  case "androidoff":
   Command = new AndroidOffGSC();
   break;

  case "androidon":
   Command = new AndroidOnGSC();
   break;
  
  case "textboxhide":
   Params = SplitIntoParameters(s, 1);
   Command = new TextBoxHideGSC(GetIntParameter(1, Params));
   break;

  case "textboxarea":
   Params = SplitIntoParameters(s, 4);
   Command = new TextBoxAreaGSC(GetIntParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params));
   break;

  case "textboxskin":
   Params = SplitIntoParameters(s, 1);
   Command = new TextBoxSkinGSC(GetStringParameter(1, Params));
   break;

  case "textarea":
   Params = SplitIntoParameters(s, 4);
   Command = new TextAreaGSC(GetIntParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params));
   break;

  case "clear":
   Command = new ClearGSC();
   break;

  case "backlog":
   Params = SplitIntoParameters(s, 6);
   Command = new BacklogGSC(GetStringParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetIntParameter(5, Params), GetStringParameter(6, Params));
   break;

  case "hidebacklog":
   Command = new HideBacklogGSC();
   break;

  case "backlogclear":
   Command = new BacklogClearGSC();
   break;

  case "backlog첫setting":
   Params = SplitIntoParameters(s, 5);
   Command = new BacklogBlankSettingGSC(GetIntParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetStringParameter(5, Params));
   break;

  case "setkey":
   Params = SplitIntoParameters(s, 3);
   Command = new SetKeyGSC(GetIntParameter(1, Params), GetStringParameter(2, Params), GetStringParameter(3, Params));
   break;

  case "tempdisablekey":
   Params = SplitIntoParameters(s, 1);
   // A missing or non-numeric key number falls back to 0, which names no key.
   Command = new TempDisableKeyGSC(GetIntParameter(1, Params));
   break;

  case "tempdisablekeys":
   Command = new TempDisableKeyGSC();
   break;

  case "restorekey":
   Params = SplitIntoParameters(s, 1);
   Command = new RestoreTempDisabledKeyGSC(GetIntParameter(1, Params));
   break;
   
  case "restorekeys":
   Command = new RestoreTempDisabledKeyGSC();
   break;

  case "gamestatus":
   Params = SplitIntoParameters(s, 1);
   Command = new GameStatusGSC(GetStringParameter(1, Params));
   break;

  case "backlogsetting":
   Params = SplitIntoParameters(s, 4);
   Command = new BacklogSettingGSC(GetIntParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params));
   break;
   
  case "copyvariable":
   Params = SplitIntoParameters(s, 2);
   string VariableNameDest = GetStringParameter(1, Params);
   string VariableNameSource = GetStringParameter(2, Params);

   // $ marks a name as a variable reference: it is stripped and the matching flag is passed as
   // true. 'copyvariable $a b' gives destination 'a' flagged and source 'b' unflagged.
   bool VariableDestUsed = VariableNameDest.StartsWith("$");
   bool VariableSourceUsed = VariableNameSource.StartsWith("$");
   if(VariableDestUsed && VariableSourceUsed)
   {
    Command = new CopyVariableGSC(VariableNameDest.Substring(1), VariableNameSource.Substring(1), VariableDestUsed, VariableSourceUsed);
   }
   else if(VariableDestUsed)
   {
    Command = new CopyVariableGSC(VariableNameDest.Substring(1), VariableNameSource, VariableDestUsed, VariableSourceUsed);
   }
   else if(VariableSourceUsed)
   {
    Command = new CopyVariableGSC(VariableNameDest, VariableNameSource.Substring(1), VariableDestUsed, VariableSourceUsed);
   }
   else
   {
    Command = new CopyVariableGSC(VariableNameDest, VariableNameSource, VariableDestUsed, VariableSourceUsed);
   }
   break;
   
  case "variable":
   // Argument 2 is not read, and argument 3 takes the rest of the line. A value starting with a
   // quote is passed with its quotes kept, as the splitter leaves them; any other value is parsed
   // as an int, with non-numeric text giving 0.
   Params = SplitIntoParameters(s, 3);
   string VariableName = GetStringParameter(1, Params);
   string VariableValueString = GetStringParameter(3, Params);
   bool VariableUsed = VariableName.StartsWith("$");

   if(VariableValueString.StartsWith("\""))
   {
    if(VariableUsed)
    {
     Command = new VariableGSC(VariableName.Substring(1), VariableValueString, false, true);
    }
    else
    {
     Command = new VariableGSC(VariableName, VariableValueString, false, false);
    }
   }
   else
   {
    if(VariableUsed)
    {
     Command = new VariableGSC(VariableName.Substring(1), GetIntParameter(3, Params), false, true);
    }
    else
    {
     Command = new VariableGSC(VariableName, GetIntParameter(3, Params), false, false);
    }
   }
   break;
   
   case "localvariable":
    // The same parsing as variable, except that the third constructor flag is true instead of
    // false.
    Params = SplitIntoParameters(s, 3);
    string LocalVariableName = GetStringParameter(1, Params);
    string LocalVariableValueString = GetStringParameter(3, Params);
    bool LocalVariableUsed = LocalVariableName.StartsWith("$");
    
    if(LocalVariableValueString.StartsWith("\""))
    {
     if(LocalVariableUsed)
     {
      Command = new VariableGSC(LocalVariableName.Substring(1), LocalVariableValueString, true, true);
     }
     else
     {
      Command = new VariableGSC(LocalVariableName, LocalVariableValueString, true, false);
     }
    }
    else
    {
     if(LocalVariableUsed)
     {
      Command = new VariableGSC(LocalVariableName.Substring(1), GetIntParameter(3, Params), true, true);
     }
     else
     {
      Command = new VariableGSC(LocalVariableName, GetIntParameter(3, Params), true, false);
     }
    }
    break;
  
  case "delay":
   Params = SplitIntoParameters(s, 1);
   Command = new DelayGSC(GetFloatParameter(1, Params));
   break;

  case "delayasset":
   Params = SplitIntoParameters(s, 1);
   Command = new DelayAssetGSC(GetStringParameter(1, Params));
   break;

  case "CG":
   Params = SplitIntoParameters(s, 6);
   // With x and y both blank, the constructor without a position is used; if only one is given,
   // the other parses as 0. Argument 6 falls back to 999 when it is missing, empty or not a
   // number.
   string CGX = GetStringParameter(3, Params);
   string CGY = GetStringParameter(4, Params);
   
   if(CGX == string.Empty && CGY == string.Empty)
   {
    Command = new CGGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetBoolParameter(5, Params), GetIntParameter(6, Params,999));
   }
   else
   {
    Command = new CGGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetBoolParameter(5, Params), GetIntParameter(6, Params,999));
   }
   break;
   
  case "label":
   Params = SplitIntoParameters(s, 8);
   // Arguments 2 and 3 fall back to -999 when missing or non-numeric; the other numbers fall back
   // to 0.
   Command = new LabelGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), GetIntParameter(6, Params), GetIntParameter(7, Params), GetStringParameter(8, Params));
   break;

  case "labelproperties":
   Params = SplitIntoParameters(s, 4);
   Command = new LabelPropertiesGSC(GetStringParameter(1, Params), GetIntParameter(2, Params), GetBoolParameter(3, Params), GetStringParameter(4, Params));
   break;

  case "buttonclear":
   Command = new ButtonClearGSC(false);
   break;

  case "systembuttonclear":
   Command = new ButtonClearGSC(true);
   break;

  case "button":
   Params = SplitIntoParameters(s, 13);
   // Argument 6 picks one of three constructor shapes: the five listed types read arguments up to
   // 11, jump and variable up to 13, and any other type up to 12. 'none' is used for 10 and 11
   // only when the line is too short; a blank argument that is present gives an empty string.
   string ButtonType = GetStringParameter(6, Params);

   if(ButtonType == "quit" || ButtonType == "none" || ButtonType == "backlog" || ButtonType == "nextpage" || ButtonType == "previouspage")
   {
    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), ButtonType, GetStringParameter(7, Params), GetStringParameter(8, Params), GetStringParameter(9, Params), GetStringParameter(10, Params, "none"), GetStringParameter(11, Params, "none"));
   }
   else if(ButtonType == "jump" || ButtonType == "variable")
   {
    string ButtonSecondaryVariable = GetStringParameter(7, Params);
    string ButtonVariable = GetStringParameter(8, Params);

    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), ButtonType, ButtonSecondaryVariable, ButtonVariable, GetStringParameter(9, Params), GetStringParameter(10, Params), GetStringParameter(11, Params), GetStringParameter(12, Params), GetStringParameter(13, Params));
   }
   else
   {
    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), ButtonType, GetStringParameter(7, Params), GetStringParameter(8, Params), GetStringParameter(9, Params), GetStringParameter(10, Params), GetStringParameter(11, Params), GetStringParameter(12, Params));
   }
   break;

  case "systembutton":
   Params = SplitIntoParameters(s, 13);
   // Uses the same three shapes as button and sets System. In the first shape here, missing
   // arguments 10 and 11 become empty strings rather than 'none'.
   string SysButtonType = GetStringParameter(6, Params);

   if(SysButtonType == "quit" || SysButtonType == "none" || SysButtonType == "backlog" || SysButtonType == "nextpage" || SysButtonType == "previouspage")
   {
    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), SysButtonType, GetStringParameter(7, Params), GetStringParameter(8, Params), GetStringParameter(9, Params), GetStringParameter(10, Params), GetStringParameter(11, Params)) { System = true };
   }
   else if(SysButtonType == "jump" || SysButtonType == "variable")
   {
    string ButtonSecondaryVariable = GetStringParameter(7, Params);
    string ButtonVariable = GetStringParameter(8, Params);

    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), SysButtonType, ButtonSecondaryVariable, ButtonVariable, GetStringParameter(9, Params), GetStringParameter(10, Params), GetStringParameter(11, Params), GetStringParameter(12, Params), GetStringParameter(13, Params)) { System = true };
   }
   else
   {
    Command = new ButtonGSC(GetStringParameter(1, Params), GetIntParameter(2, Params, -999), GetIntParameter(3, Params, -999), GetIntParameter(4, Params), GetIntParameter(5, Params), SysButtonType, GetStringParameter(7, Params), GetStringParameter(8, Params), GetStringParameter(9, Params), GetStringParameter(10, Params), GetStringParameter(11, Params), GetStringParameter(12, Params)) { System = true };
   }
   break;
   
   case "trackbar":
   Params = SplitIntoParameters(s, 6);

   int XPos = GetIntParameter(1, Params);
   int YPos = GetIntParameter(2, Params);
   int WorldWidth = GetIntParameter(3, Params);
   int WorldHeight = GetIntParameter(4, Params);
   string TrackbarType = GetStringParameter(5, Params);
   string FileName = GetStringParameter(6, Params);
   
   Command = new TrackbarGSC(XPos, YPos, WorldWidth, WorldHeight, TrackbarType, FileName);
   break;

  case "buttonbegin":
   Command = new ButtonBeginGSC();
   break;

  case "buttonhold":
   Command = new ButtonHoldGSC();
   break;

  case "transparency":
   Params = SplitIntoParameters(s, 2);
   Command = new TransparencyGSC(GetStringParameter(1, Params), GetIntParameter(2, Params));
   break;

  case "null":
   Command = new NullGSC();
   break;

  case "fadein":
   Params = SplitIntoParameters(s, 2);
   Command = new FadeInGSC(GetStringParameter(1, Params), GetIntParameter(2, Params));
   break;

  case "fadeout":
   Params = SplitIntoParameters(s, 2);
   Command = new FadeOutGSC(GetStringParameter(1, Params), GetIntParameter(2, Params));
   break;

  case "sfx":
   Params = SplitIntoParameters(s, 3);
   Command = new SFXGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetStringParameter(3, Params));
   break;

  case "voice":
   Params = SplitIntoParameters(s, 2);
   // Voice lines use the SFXGSC overload that takes true in place of a third string.
   Command = new SFXGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), true);
   break;

  case "bgm":
   Params = SplitIntoParameters(s, 3);
   Command = new BGMGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;

  case "text":
   // With a limit of 1, the whole rest of the line, spaces included, becomes the text.
   Params = SplitIntoParameters(s, 1);
   Command = new TextGSC(GetStringParameter(1, Params));
   break;
   
  case "textclear":
   Command = new TextClearGSC();
   break;
   
  case "textnewline":
   Command = new LineBreakGSC();
   break;

  case "textconnect":
   Params = SplitIntoParameters(s, 1);
   string Dialogue = GetStringParameter(1, Params);

   if(s.StartsWith("textconnect  "))
   {
    Dialogue = " " + Dialogue;
   }

   Command = new TextConnectGSC(Dialogue);
   break;

  case "textspeed":
   Params = SplitIntoParameters(s, 1);
   Command = new TextSpeedGSC(GetIntParameter(1, Params));
   break;

  case "textbold":
   Params = SplitIntoParameters(s, 1);
   Command = new TextBoldGSC(GetBoolParameter(1, Params));
   break;

  case "textfade":
   Params = SplitIntoParameters(s, 1);
   Command = new TextFadeGSC(GetBoolParameter(1, Params));
   break;

  case "textparagraph":
   Params = SplitIntoParameters(s, 1);
   Command = new TextParagraphGSC(GetStringParameter(1, Params));
   break;

  case "textfont":
   Params = SplitIntoParameters(s, 1);
   Command = new TextFontGSC(GetStringParameter(1, Params));
   break;

  case "textsize":
   Params = SplitIntoParameters(s, 1);
   Command = new TextSizeGSC(GetIntParameter(1, Params));
   break;

  case "textcolor":
   Params = SplitIntoParameters(s, 4);
   // Each channel must be 0 to 255; anything else, such as 300 or -1, falls back to 0.
   Command = new TextColorGSC(GetByteParameter(1, Params), GetByteParameter(2, Params), GetByteParameter(3, Params), GetByteParameter(4, Params));
   break;

  case "textshadow":
   Params = SplitIntoParameters(s, 1);
   Command = new TextShadowGSC(GetIntParameter(1, Params));
   break;
   
  case "textshadowcolor":
   Params = SplitIntoParameters(s, 4);
   Command = new TextShadowColorGSC(GetByteParameter(1, Params), GetByteParameter(2, Params), GetByteParameter(3, Params), GetByteParameter(4, Params));
   break;
  
  case "textspacing":
   Params = SplitIntoParameters(s, 1);
   Command = new TextSpacingGSC(GetIntParameter(1, Params));
   break;

  case "hold":
   Command = new HoldGSC();
   break;

  case "if":
   Params = SplitIntoParameters(s, 8);
   Command = new IfGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetStringParameter(3, Params), GetStringParameter(4, Params), GetStringParameter(5, Params), GetStringParameter(6, Params), GetStringParameter(7, Params), GetStringParameter(8, Params));
   break;

  case "triggervariable":
   Params = SplitIntoParameters(s, 3);
   Command = new TriggerVariableGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetStringParameter(3, Params));
   break;

  case "backgroundanimationfadein":
   Params = SplitIntoParameters(s, 2);
   Command = new BackgroundAnimationFadeInGSC(GetStringParameter(1, Params), GetIntParameter(2, Params));
   break;

  case "backgroundanimationfadeout":
   Params = SplitIntoParameters(s, 2);
   Command = new BackgroundAnimationFadeOutGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;

  case "background":
   Params = SplitIntoParameters(s, 2);
   Command = new BackgroundGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;

  case "size":
   Params = SplitIntoParameters(s, 4);
   Command = new SizeGSC(GetStringParameter(1, Params), GetFloatParameter(2, Params), GetFloatParameter(3, Params), GetIntParameter(4, Params));
   break;

  case "move":
   Params = SplitIntoParameters(s, 5);
   Command = new MoveGSC(GetStringParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetIntParameter(5, Params));
   break;

  case "shake":
   Params = SplitIntoParameters(s, 5);
   Command = new ShakeGSC(GetStringParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetIntParameter(5, Params));
   break;

  case "layerorder":
   Params = SplitIntoParameters(s, 2);
   Command = new LayerOrderGSC(GetStringParameter(1, Params), GetIntParameter(2, Params));
   break;

  case "bookmark":
   Params = SplitIntoParameters(s, 1);
   // A duplicate name, compared without case, only logs a warning: the first bookmark stays in the
   // table, and the duplicate still becomes an ordinary command in the chain.
   BookmarkGSC BM = new BookmarkGSC(GetStringParameter(1, Params));
   if(Bookmarks.ContainsKey(BM.BookmarkName))
   {
    Debug.LogWarning("Duplicate bookmark in gamescript:" + gameObject.name + "::" + BM.BookmarkName);
   }
   else
   {
    Bookmarks.Add(BM.BookmarkName, BM);
   }

   Command = BM;
   break;

  case "jump":
   Params = SplitIntoParameters(s, 2);
   Command = new JumpGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;

  case "script":
   Params = SplitIntoParameters(s, 2);
   Command = new ScriptGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;
   
  case "thread":
   Params = SplitIntoParameters(s, 1);
   // A bare 'thread' line with no name ends the current thread; a line with any name starts a new
   // one.
   string Name = GetStringParameter(1, Params);
   if(Name == null) { Command = new EndThreadGSC(); }
   else if(Name != string.Empty && Name != " ") { Command = new ThreadGSC(Name); }
   else { Command = new EndThreadGSC(); }
   break;
   
  case "threadbegin":
   Command = new BeginThreadGSC();
   break;
   
  case "threadhold":
   Command = new HoldThreadGSC();
   break;
   
  case "omakeadd":
   Params = SplitIntoParameters(s, 2);
   Command = new OMakeAddGSC(GetStringParameter(1, Params), GetStringParameter(2, Params));
   break;

  case "omakeCG":
   Params = SplitIntoParameters(s, 6);
   Command = new OMakeCGGSC(GetStringParameter(1, Params), GetIntParameter(2, Params), GetIntParameter(3, Params), GetIntParameter(4, Params), GetIntParameter(5, Params), GetStringParameter(6, Params));
   break;

  case "startcoordinate":
   Params = SplitIntoParameters(s, 2);
   Command = new StartCoordinateGSC(GetIntParameter(1, Params, 0), GetIntParameter(2, Params, 0));
   break;

  case "screencolor":
   Params = SplitIntoParameters(s, 4);
   Command = new ScreenColorGSC(GetIntParameter(1, Params, 0), GetIntParameter(2, Params, 0), GetIntParameter(3, Params, 0), GetIntParameter(4, Params, 0));
   break;

  case "ignorecamera":
   Params = SplitIntoParameters(s, 1);
   Command = new IgnoreCameraGSC(GetBoolParameter(1, Params));
   break;

  case "cameraignore":
   Params = SplitIntoParameters(s, 1);
   // Both spellings build the same command.
   Command = new IgnoreCameraGSC(GetBoolParameter(1, Params));
   break;

  case "popup":
   Params = SplitIntoParameters(s, 1);
   Command = new PopupGSC(GetStringParameter(1, Params));
   break;

  case "event":
   Params = SplitIntoParameters(s, 3);
   Command = new EventGSC(GetStringParameter(1, Params), GetStringParameter(2, Params), GetStringParameter(3, Params));
   break;
   
  case "input":
   Params = SplitIntoParameters(s, 15);
   Command = new InputGSC(GetStringParameter(1, Params), GetIntParameter(2, Params),GetIntParameter(3, Params), GetIntParameter(4, Params),GetIntParameter(5, Params), GetIntParameter(6, Params),GetStringParameter(7, Params), GetStringParameter(8, Params),GetStringParameter(9, Params),GetIntParameter(10, Params), GetIntParameter(11, Params), GetIntParameter(12, Params), GetIntParameter(13, Params), GetIntParameter(14, Params), GetStringParameter(15, Params));
   break;

  // An empty name, from a blank line or a line starting with a space, gives no command and no
  // warning.
  case "":
   break;

  // Unknown names still return null, so ReadScript treats the line like a blank one.
  default: Debug.LogWarning("Unknown command:" + CommandName + "."); break;
  }
  
  return Command;
 }

 /// <summary>
 /// 'firstline' is matched exactly, with case. Unlike a named bookmark, it also moves the cursor,
 /// because Begin pops the first command. Other names go through the case-ignoring table, and an
 /// unknown name returns null.
 /// </summary>
 public GameScriptCommand GetBookmark(string BookmarkName)
 {
  if(BookmarkName == "firstline")
  {
   return Begin();
  }
  BookmarkGSC BM;
  
  if(Bookmarks.TryGetValue(BookmarkName, out BM))
  {
   return BM;
  }

  return null;
 }

 /// <summary>
 /// Logs each element with its index; element 0 is the command name.
 /// </summary>
 protected void DebugParams(string[] Params)
 {
  int ParamIndex = 0;
  foreach(string s in Params)
  {
   Debug.Log("Param:" + ParamIndex + ":" + s);
   ParamIndex++;
  }
 }
 
 protected string GetStringParameter(int Index, string[] Params)
 {
  return GetStringParameter(Index, Params, string.Empty);
 }

 /// <summary>
 /// Indices count from 1 because element 0 is the command name. Default applies only when the array
 /// is too short. An element that is empty or a single space returns string.Empty, even when
 /// Default is something else such as 'none'.
 /// </summary>
 protected string GetStringParameter(int Index, string[] Params, string Default)
 {
  if(Params.Length <= Index)
  {
   return Default;
  }
  
  string ParamS = Params[Index];
  ParamS = ParamS.TrimEnd('\n');
  ParamS = ParamS.TrimEnd('\r');

  if(ParamS == string.Empty || ParamS == " ")
  {
   return string.Empty;
  }
  else
  {
   return ParamS;
  }
 }

 protected float GetFloatParameter(int Index, string[] Params)
 {
  return GetFloatParameter(Index, Params, 0.0f);
 }
 
 protected float GetFloatParameter(int Index, string[] Params, float Default)
 {
  if(Params.Length <= Index)
  {
   return Default;
  }
 
  string ParamS = Params[Index];
  ParamS = ParamS.TrimEnd('\n');
  ParamS = ParamS.TrimEnd('\r');
 
  float F;
  
  // Scripts write a decimal point on every device, so the invariant culture reads them. Failure
  // returns Default.
  if(float.TryParse(ParamS, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out F))
  {
   return F;
  }

  return Default;
 }

 protected byte GetByteParameter(int Index, string[] Params)
 {
  return GetByteParameter(Index, Params, 0);
 }

 protected byte GetByteParameter(int Index, string[] Params, byte Default)
 {
  if(Params.Length <= Index)
  {
   return Default;
  }

  string ParamS = Params[Index];
  ParamS = ParamS.TrimEnd('\n');
  ParamS = ParamS.TrimEnd('\r');

  byte B;
  
  // byte.TryParse rejects negatives and values above 255, which then return Default.
  if(byte.TryParse(ParamS, out B))
  {
   return B;
  }

  return Default;
 }

 protected int GetIntParameter(int Index, string[] Params)
 {
  return GetIntParameter(Index, Params, 0);
 }

 /// <summary>
 /// Missing, empty and non-numeric arguments all return Default, which is how the -999 and 999
 /// fallbacks reach the constructors.
 /// </summary>
 protected int GetIntParameter(int Index, string[] Params, int Default)
 {
  if(Params.Length <= Index)
  {
   return Default;
  }

  string ParamS = Params[Index];
  ParamS = ParamS.TrimEnd('\n');
  ParamS = ParamS.TrimEnd('\r');

  int I;
  
  if(int.TryParse(ParamS, out I))
  {
   return I;
  }

  return Default;
 }

 /// <summary>
 /// Only an exact uppercase Y is true. 'y', 'yes', 'N' and a missing argument are all false.
 /// </summary>
 protected bool GetBoolParameter(int Index, string[] Params)
 {
  if(Params.Length <= Index)
  {
   return false;
  }
  
  string ParamS = Params[Index];
  ParamS = ParamS.TrimEnd('\n');
  ParamS = ParamS.TrimEnd('\r');

  if(ParamS == "Y")
  {
   return true;
  }

  return false;
 }

 /// <summary>
 /// Rewinds the cursor to FirstCommandLineNumber and pops, returning the first command and leaving
 /// the cursor on that command's next line.
 /// </summary>
 public GameScriptCommand Begin()
 {
  CommandLineNumber = FirstCommandLineNumber;

  return Pop();
 }

 /// <summary>
 /// If no command is keyed at LineNumber, Pop returns null, clears PoppedCommand and leaves the
 /// cursor on that line.
 /// </summary>
 public GameScriptCommand JumpToLineNumber(int LineNumber)
 {
  CommandLineNumber = LineNumber;
  
  return Pop();
 }

 /// <summary>
 /// Moves the cursor past GSC before starting it, so with consistent links GetCurrentCommand then
 /// returns GSC. When GSC reports that it makes all CGs visible, newly created CGs are made opaque.
 /// ResumeInterruption chooses Resume over a fresh ProcessBegin(null).
 /// </summary>
 public void MoveTo(GameScriptCommand GSC, bool ResumeInterruption)
 {
  CommandLineNumber = GSC.NextCommandLineNumber;
  
  if(GSC.MakeAllCGsVisible())
  {
   CanvasManager.Instance.MakeNewlyCreateCGsOpaque();

   // Reads UseInSaveGames from the reader stored in the command during ReadScript.
   if(GSC.Reader.UseInSaveGames)
   {
    SnapshotManager.Instance.TakeSnapshot();
   }
  }

  if(ResumeInterruption)
  {
   GSC.Resume();
  }
  else
  {
   GSC.ProcessBegin(null);
  }
 }
 
 /// <summary>
 /// Moves the cursor as MoveTo does, but never takes a snapshot. A command reporting IsThreadable
 /// is cast to ThreadManagerGSC and handed to GameScriptManager instead of being started here. A
 /// threadbegin or threadhold reaching the other branch only logs an error.
 /// </summary>
 public void MoveToThreadManager(GameScriptCommand GSC, bool ResumeInterruption)
 {
  CommandLineNumber = GSC.NextCommandLineNumber;
  
  if(GSC.MakeAllCGsVisible())
  {
   CanvasManager.Instance.MakeNewlyCreateCGsOpaque();
  }
  
  if(GSC.IsThreadable())
  {
   GameScriptManager.Instance.AbsorbThreadManager((ThreadManagerGSC)GSC);
  }
  else
  {
   if(GSC is BeginThreadGSC || GSC is HoldThreadGSC)
   {
    Debug.LogError("This should never happen!?");
   }
   else if(ResumeInterruption)
   {
    GSC.Resume();
   }
   else
   {
    GSC.ProcessBegin(null);
   }
  }
 }

 public GameScriptCommand GetCurrentCommand()
 {
  if(CommandLineNumber != -1)
  {
   return CommandList[CommandList[CommandLineNumber].PreviousCommandLineNumber];
  }

  return PoppedCommand;
 }

 /// <summary>
 /// On a hit, moves the cursor to the command's next line and stores the command in PoppedCommand.
 /// On a miss, it returns null, clears PoppedCommand and leaves the cursor where it is, so repeated
 /// calls keep returning null.
 /// </summary>
 public GameScriptCommand Pop()
 {
  GameScriptCommand Command;
  
  if(CommandList.TryGetValue(CommandLineNumber, out Command))
  {
   CommandLineNumber = Command.NextCommandLineNumber;
   PoppedCommand = Command;
   
   return Command;
  }

  PoppedCommand = null;
  return null;
 }
}
