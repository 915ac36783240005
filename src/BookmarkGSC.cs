/*
 * Script command that records a bookmark name, trimming surrounding whitespace and logging a
 * warning when trimming changed it; it has no other runtime effect.
 */
using UnityEngine;

public class BookmarkGSC : GameScriptCommand {

    public string BookmarkName;

    public BookmarkGSC(string Name) {
        string Trimmed = Name.Trim();
        // For example, "  intro " becomes "intro" because the trimmed length differs from the
        // original.
        if (Trimmed.Length != Name.Length) {        // oh no, had whitespace
            Debug.LogWarning("Corrected bookmark from \"" + Name + "\" to \"" + Trimmed + "\"");
            Name = Trimmed;
        }

        BookmarkName = Name;
    }

    protected override void Begin() {
    }

    protected override bool DoUpdate(float DT) {
        return false;
    }

    protected override void Finish() {
    }

    protected override System.Type GetCommandType() {
        return typeof(BookmarkGSC);
    }
}
