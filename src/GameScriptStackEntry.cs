/// <summary>
/// Pairs a script reader with its current command and whether it was interrupted.
/// </summary>
public class GameScriptStackEntry
{
	public GameScriptReader Reader = null;
	public GameScriptCommand Command = null;
	public bool WasInterrupted = false;

	public GameScriptStackEntry(GameScriptReader R, GameScriptCommand C, bool I)
	{
		Reader = R;
		Command = C;
		WasInterrupted = I;
	}
}
