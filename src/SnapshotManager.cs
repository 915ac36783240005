/*
 * A singleton that coordinates saving and loading. TakeSnapshot gathers each manager's snapshot
 * into an in-memory XML document, and SaveGame later writes that held document and the screenshot
 * bytes to files named by page and slot. LoadGame reads such a file and hands each manager its own
 * part, with GameScriptManager halted while the state changes. SaveGame relies on CurrentSnapshot
 * already being set by TakeSnapshot or LoadSnapshot, and on ScreenshotManager having captured a
 * frame.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class SnapshotManager : MonoBehaviour {

	protected Snapshot CurrentSnapshot;
	protected static SnapshotManager smInstance;

	public static SnapshotManager Instance {
		get {return smInstance;}
	}

	// Use this for initialization
	private void Awake () {
		smInstance = this;
	}

	public void TakeSnapshot() {
		CurrentSnapshot = CreateSnapshot();
	}

	public string GetFilenameFromPageAndSlot(int iPage, int iSlot) {
		// For example, page 2 and slot 3 give "Save2_3.xml" in the persistent data folder. The
		// screenshot name below uses the same numbering.
		return Application.persistentDataPath+"/Save"+iPage+"_"+iSlot+".xml";
	}

	public string GetScreenshotFilenameFromPageAndSlot(int iPage, int iSlot) {
		return Application.persistentDataPath+"/Screen"+iPage+"_"+iSlot+".jpg";
	}

	public bool SaveGameExists(int iPage, int iSlot) {
		string Filename = GetFilenameFromPageAndSlot(iPage,iSlot); 
		return File.Exists(Filename);
	}

	public string SaveGameName(int iPage, int iSlot) {
		XmlDocument doc = new XmlDocument();
		// With no resolver, the load does not fetch external DTDs or entities.
		doc.XmlResolver = null;
		doc.Load(GetFilenameFromPageAndSlot(iPage,iSlot));
		XmlNode Root = doc.DocumentElement;
		// Throws if the file is missing or has no Name attribute, so call SaveGameExists first.
		// The name is the one CreateSnapshot copied from the variable saveslotname.
		return Root.Attributes["Name"].InnerText;
	}

	public string SaveGameDate(int iPage, int iSlot) {
		string Filename = GetFilenameFromPageAndSlot(iPage,iSlot);
		// The file's creation time is used as the save date, shown as year.month.day and 24-hour
		// time.
		return File.GetCreationTime(Filename).ToString("yyyy.MM.dd HH:mm:ss");
	}

	public void LoadSnapshot(string Filename) {
		XmlDocument doc = new XmlDocument();
		// DocumentElement is read from doc after Load, so this relies on Snapshot.Load filling the
		// same document that was passed to the constructor.
		CurrentSnapshot = new Snapshot(doc);
		CurrentSnapshot.Load(Filename);
		XmlElement Root = doc.DocumentElement;

		// Scripts are halted before any manager is restored and resumed only after all of them,
		// with GameScriptManager's own state set last.
		GameScriptManager.Instance.Halt ();

		VariableManagerSnapshot VMSnapshot = VariableManagerSnapshot.ReadSnapshot(doc, Root);
		VariableManager.Instance.SetSnapshot(VMSnapshot);

		ImageManagerSnapshot IMSnapshot = ImageManagerSnapshot.ReadSnapshot(doc, Root);
		ImageManager.Instance.SetSnapshot(IMSnapshot);

		CanvasManagerSnapshot CMSnapshot = CanvasManagerSnapshot.ReadSnapshot(doc,Root);
		CanvasManager.Instance.SetSnapshot(CMSnapshot);

		InGamePanelSnapshot IGPSnapshot = InGamePanelSnapshot.ReadSnapshot(doc,Root);
		InGamePanel.Instance.SetSnapshot(IGPSnapshot);

		AudioManagerSnapshot AMSnapshot = AudioManagerSnapshot.ReadSnapshot(doc,Root);
		AudioManager.Instance.SetSnapshot(AMSnapshot);

		KeyManagerSnapshot KeyMSnapshot = KeyManagerSnapshot.ReadSnapshot(doc, Root);
		KeyManager.Instance.SetSnapshot(KeyMSnapshot);

		GameScriptManagerSnapshot GSMSnapshot = GameScriptManagerSnapshot.ReadSnapshot(doc,Root);
		GameScriptManager.Instance.SetSnapshot(GSMSnapshot);

		GameScriptManager.Instance.Resume ();

	}

	protected Snapshot CreateSnapshot() {
		XmlDocument doc = new XmlDocument();
		XmlElement Root = doc.CreateElement("Snapshot");
		// This Name attribute is what SaveGameName reads back from the file.
		Root.SetAttribute("Name",VariableManager.Instance.GetStringValue("saveslotname"));
		doc.AppendChild(Root);

		// Halting scripts while each manager reports its state keeps the pieces from a single
		// moment.
		GameScriptManager.Instance.Halt ();

		ImageManagerSnapshot IMSnapshot = ImageManager.Instance.GetSnapshot();
		IMSnapshot.WriteElement(doc,Root);

		CanvasManagerSnapshot CMSnapshot = CanvasManager.Instance.GetSnapshot();
		CMSnapshot.WriteElement(doc,Root);

		VariableManagerSnapshot VMSnapshot = VariableManager.Instance.GetSnapshot();
		VMSnapshot.WriteElement(doc,Root);

		InGamePanelSnapshot IGPSnapshot = InGamePanel.Instance.GetSnapshot();
		IGPSnapshot.WriteElement(doc,Root);

		AudioManagerSnapshot AMSnapshot = AudioManager.Instance.GetSnapshot();
		AMSnapshot.WriteElement(doc,Root);

		GameScriptManagerSnapshot GSMSnapshot = GameScriptManager.Instance.GetSnapshot ();
		GSMSnapshot.WriteElement(doc,Root);

		KeyManagerSnapshot KeyMSnapshot = KeyManager.Instance.GetSnapshot();
		KeyMSnapshot.WriteElement(doc, Root);

		GameScriptManager.Instance.Resume ();

		// Nothing is written to disk here. SaveGame writes this document later.
		return new Snapshot(doc);
	}

	// Save Functions ---------------------------------------------------------------------------------

	public void DeleteGame(int iPage, int iSlot) {
		// Both files are removed, and each one only if it exists, so deleting an empty slot does
		// nothing.
		string Filename = GetFilenameFromPageAndSlot(iPage,iSlot);
		if (File.Exists(Filename)) {
			File.Delete(Filename);
		}

		string ScreenshotFilename = GetScreenshotFilenameFromPageAndSlot(iPage,iSlot);
		if (File.Exists(ScreenshotFilename)) {
			File.Delete(ScreenshotFilename);
		}
	}

	public void LoadGame(int iPage, int iSlot) {
		string Filename = GetFilenameFromPageAndSlot(iPage,iSlot);
		// A missing save file is ignored silently.
		if (File.Exists(Filename)) {
			LoadSnapshot(Filename);
		}
	}

	public void SaveGame(int iPage, int iSlot) {
		// Writes the snapshot held in CurrentSnapshot, not the current game state. After
		// LoadSnapshot, that is the loaded game until TakeSnapshot runs again.
		CurrentSnapshot.Save(GetFilenameFromPageAndSlot(iPage,iSlot));
		ScreenshotManager.Instance.SaveScreenshot(GetScreenshotFilenameFromPageAndSlot(iPage,iSlot));
	}
}
