/// <summary>
/// Holds a script name and a line number for one backlog entry.
/// </summary>
public class BacklogEntry {
    public BacklogEntry(string SN, int LN) {
        ScriptName = SN;
        LineNumber = LN;
    }

    public string ScriptName;
    public int LineNumber;
}
