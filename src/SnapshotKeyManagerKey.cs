/*
 * Saved key binding: an integer key mapped to a script and a bookmark.
 */
using UnityEngine;

public class SnapshotKeyManagerKey {
	public int			Key;
	public string		ScriptName;
	public string		BookmarkName;

	public SnapshotKeyManagerKey(int K, string S, string B) {
		Key = K;
		ScriptName = S;
		BookmarkName = B;
	}
}
