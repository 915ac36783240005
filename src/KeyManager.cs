/*
 * Maps numeric input indices and named events to script-and-bookmark targets, detects key input
 * each frame and hands the collected hits to GameScriptManager. SetKey builds a KeyManagerKey and
 * picks its trigger through GetTriggerFromKey; Update polls each trigger and appends hits to
 * FireList, while TriggerEvent appends to EventFireList. Callers check CheckFireList and then call
 * ProcessFireList, which fires the pending entries and empties both lists. A global flag and
 * per-key flags filter hits in Update, and GetSnapshot and SetSnapshot save and rebuild the
 * bindings without their triggers or disable state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake and read through Instance; it stays null until a KeyManager has woken, and a
    /// later Awake overwrites it.
    /// </summary>
    protected static KeyManager kmInstance = null;

    /// <summary>
    /// Bindings keyed by input index; an index holds at most one KeyManagerKey because SetKey
    /// updates an existing entry rather than adding a second.
    /// </summary>
    protected Dictionary<int, KeyManagerKey> KeyMap;
    /// <summary>
    /// Event bindings keyed by event type string, kept unique the same way by SetEvent.
    /// </summary>
    protected Dictionary<string, EventTrigger> EventMap;

    /// <summary>
    /// Keys whose triggers fired since the last ProcessFireList; a key that triggers on several
    /// frames before processing appears once per frame, so duplicates are possible.
    /// </summary>
    protected List<KeyManagerKey> FireList;
    /// <summary>
    /// Events passed to TriggerEvent since the last ProcessFireList, in call order, with duplicates
    /// kept.
    /// </summary>
    protected List<EventTrigger> EventFireList;

    /// <summary>
    /// Global gate checked in Update: while true, no key reaches FireList, whatever its own
    /// bTemporarilyDisabled flag says.
    /// </summary>
    protected bool AllKeysTempDisabled;

    public static KeyManager Instance
    {
        get { return kmInstance; }
    }

    void Awake()
    {
        // The maps and lists are created here, so a call into the manager before Awake runs would
        // find them null.
        kmInstance = this;

        KeyMap = new Dictionary<int, KeyManagerKey>();
        EventMap = new Dictionary<string, EventTrigger>();
        FireList = new List<KeyManagerKey>();
        EventFireList = new List<EventTrigger>();

        AllKeysTempDisabled = false;
    }

    public void RemoveQueuedKeys(int KeyIndex)
    {
        // Matches are gathered into a separate list first because removing from FireList while a
        // foreach walks it would throw.
        List<KeyManagerKey> ToRemove = new List<KeyManagerKey>();
        foreach (KeyManagerKey key in FireList)
        {
            // Every pending entry for the index is dropped, including duplicates from several
            // frames; the binding in KeyMap is left untouched.
            if (key.Key == KeyIndex)
                ToRemove.Add(key);
        }

        foreach (KeyManagerKey key in ToRemove)
        {
            FireList.Remove(key);
        }

        ToRemove.Clear();
        ToRemove = null;
    }

    public void TemporarilyDisableKey(int iKey)
    {
        KeyManagerKey key;
        if (KeyMap.TryGetValue(iKey, out key))
        {
            // Only keys already bound are affected and an unbound index is ignored; the flag is
            // also lost if SetKey later removes and re-adds the index, since a new KeyManagerKey
            // starts enabled.
            key.bTemporarilyDisabled = true;
        }
    }

    public void RestoreTemporarilyDisabledKey(int iKey)
    {
        KeyManagerKey key;
        if (KeyMap.TryGetValue(iKey, out key))
        {
            key.bTemporarilyDisabled = false;
        }
    }

    public void TemporarilyDisableKeys()
    {
        // This flag is separate from the per-key flags, so restoring it leaves individually
        // disabled keys still disabled.
        AllKeysTempDisabled = true;
    }

    public void RestoreTemporarilyDisabledKeys()
    {
        AllKeysTempDisabled = false;
    }

    public void SetSnapshot(KeyManagerSnapshot Snapshot)
    {
        // Restoring a snapshot re-enables input globally, and because KeyMap is rebuilt with new
        // KeyManagerKey objects, every per-key disable flag is cleared as well.
        AllKeysTempDisabled = false;

        // Pending key hits are dropped, so hits gathered before the restore do not fire against
        // the new bindings; pending events in EventFireList are kept.
        FireList.Clear();

        // Set keys
        KeyMap = new Dictionary<int, KeyManagerKey>();
        // A null key or event list leaves the matching map empty instead of failing; each entry
        // goes through SetKey, which rebuilds its trigger from the index.
        if (Snapshot.KeyList != null)
        {
            foreach (SnapshotKeyManagerKey k in Snapshot.KeyList)
            {
                SetKey(k.Key, k.ScriptName, k.BookmarkName);
            }
        }

        // Set events
        EventMap = new Dictionary<string, EventTrigger>();
        if (Snapshot.EventList != null)
        {
            foreach (SnapshotEventTrigger e in Snapshot.EventList)
            {
                // An entry whose script and bookmark are both empty strings adds nothing, since
                // SetEvent treats that pair as removal.
                SetEvent(e.EventType, e.ScriptName, e.BookmarkName);
            }
        }
    }

    public KeyManagerSnapshot GetSnapshot()
    {
        // Only index, script and bookmark are saved; triggers are rebuilt from the index on
        // restore and disable flags are not stored.
        KeyManagerSnapshot ks = new KeyManagerSnapshot();

        ks.KeyList = new List<SnapshotKeyManagerKey>();
        // Dictionary enumeration order is not guaranteed, so the saved list order may differ from
        // the order the keys were set.
        foreach (KeyManagerKey k in KeyMap.Values)
        {
            ks.KeyList.Add(new SnapshotKeyManagerKey(k.Key, k.ScriptName, k.BookmarkName));
        }

        ks.EventList = new List<SnapshotEventTrigger>();
        foreach (EventTrigger e in EventMap.Values)
        {
            ks.EventList.Add(new SnapshotEventTrigger(e.EventType, e.ScriptName, e.BookmarkName));
        }

        return ks;
    }

    /// <summary>
    /// Passing string.Empty for both names unbinds the event; a null name is not equal to
    /// string.Empty, so it is stored as a binding.
    /// </summary>
    public void SetEvent(string Event, string SName, string BName)
    {
        if (SName == string.Empty && BName == string.Empty)
        {
            //Remove from map
            if (EventMap.ContainsKey(Event))
            {
                EventMap.Remove(Event);
            }
        }
        else
        {
            //Add to map
            EventTrigger et;
            // An existing event keeps its EventTrigger object and only has its target replaced, so
            // a reference already waiting in EventFireList fires the new target.
            if (!EventMap.TryGetValue(Event, out et))
            {
                et = new EventTrigger(Event, SName, BName);
                EventMap.Add(Event, et);
            }
            else
            {
                et.ScriptName = SName;
                et.BookmarkName = BName;
            }
        }
    }

    /// <summary>
    /// Same add, update or remove rule as SetEvent, keyed by input index instead of event type.
    /// </summary>
    public void SetKey(int Key, string SName, string BName)
    {
        if (SName == string.Empty && BName == string.Empty)
        {
            //Remove from map
            if (KeyMap.ContainsKey(Key))
            {
                // Removing a binding leaves any hits for it already in FireList; RemoveQueuedKeys
                // clears those.
                KeyMap.Remove(Key);
            }
        }
        else
        {
            //Add to map
            KeyManagerKey KMK;
            if (!KeyMap.TryGetValue(Key, out KMK))
            {
                KMK = new KeyManagerKey(Key, SName, BName);
                KeyMap.Add(Key, KMK);
                // For an index with no case in GetTriggerFromKey, Trigger is null and Update
                // skips that key.
                KMK.Trigger = GetTriggerFromKey(Key);
            }
            else
            {
                // Updating an existing key keeps its Trigger and its disable flag; only the script
                // target changes.
                KMK.ScriptName = SName;
                KMK.BookmarkName = BName;
            }
        }
    }

    /// <summary>
    /// Runs once per frame and only collects hits; nothing fires until ProcessFireList is called.
    /// </summary>
    void Update()
    {
        foreach (KeyManagerKey key in KeyMap.Values)
        {
            // WasTriggered is polled even while keys are disabled, so a hit in a disabled frame is
            // not stored and does not fire after the key is restored.
            if (key.Trigger != null && key.Trigger.WasTriggered())
            {
                if (!AllKeysTempDisabled)
                {
                    if (!key.bTemporarilyDisabled)
                    {
                        FireList.Add(key);
                    }
                    else if (key.Key==1)
                    {
                        // Index 1 is the only key that logs a dropped hit; other disabled keys
                        // drop theirs silently.
                        Debug.LogError("1 Disabled!");
                    }
                }
                else if (key.Key==1)
                {
                    Debug.LogError("1 (ALL) Disabled!");
                }
            }
        }
    }

    /// <summary>
    /// Unknown event types are ignored; a known one is appended on every call, so two calls before
    /// processing queue it twice.
    /// </summary>
    public void TriggerEvent(string Event)
    {
        EventTrigger et;
        if (EventMap.TryGetValue(Event, out et))
        {
            EventFireList.Add(et);
        }
    }

    //Returns true if at least one key or event is waiting in the fire lists
    public bool CheckFireList()
    {
        if (EventFireList.Count > 0 || FireList.Count > 0)
        {
            if (EventFireList.Count > 0)
            {
                if (EventFireList[0].EventType == "popup" && EventFireList.Count == 1) // If this is our special popup event, we need to do the normal system popup instead.
                {
                    // The lone popup event is discarded and false returned even when FireList
                    // holds keys; those keys stay pending for a later ProcessFireList.
                    EventFireList.Clear();
                    return false;
                }
            }
            // Any other mix, such as a popup event plus a second event, reports pending input and
            // leaves both lists unchanged.
            return true;
        }
        else
        {
            return false;
        }
    }

    //Returns true if keys were available
    public bool ProcessFireList()
    {
        // bKeysAvailable comes from counts taken before any firing, so it is true even when the
        // only entry is a skipped system_popup.txt event.
        int FireCount = EventFireList.Count + FireList.Count;
        bool bKeysAvailable = FireCount > 0;

        // With zero or one entry at most one of the two loops does any work; with zero entries
        // both loops are empty and false is returned.
        if (FireCount <= 1)
        {
            //Trigger the key by itself
            foreach (EventTrigger et in EventFireList)
            {
                // In this single-entry path an event bound to system_popup.txt is dropped without
                // firing; the multi-entry path below has no such filter.
                if (et.ScriptName != "system_popup.txt")
                {
                    et.Fire();
                }
            }

            foreach (KeyManagerKey key in FireList)
            {
                key.Fire();
            }
        }
        else
        {
            // EventInStack is false on entry and neither loop changes it, so every event and key
            // goes through Fire; the Queue branches run only when the flag is true.
            bool EventInStack = false;
            // Events are handled before keys, each list in the order its entries were added.
            foreach (EventTrigger et in EventFireList)
            {
                if (!EventInStack)
                {
                    et.Fire();
                }
                else
                {
                    et.Queue();
                }
            }

            // LastFireIndex records the index of the most recently fired key; a key in the queue
            // branch whose index matches it is skipped rather than queued.
            int LastFireIndex = -1;
            foreach (KeyManagerKey key in FireList)
            {
                if (!EventInStack)
                {
                    LastFireIndex = key.Key;
                    key.Fire();
                }
                else
                {
                    if (LastFireIndex != key.Key)
                    {
                        key.Queue();
                    }
                }
            }
        }

        // Both lists are emptied after firing, so each pending entry is handled by one
        // ProcessFireList call at most.
        FireList.Clear();
        EventFireList.Clear();

        return bKeysAvailable;
    }

    /// <summary>
    /// Builds a new trigger object for an input index on each call; an index with no case returns
    /// null.
    /// </summary>
    public KeyManagerTrigger GetTriggerFromKey(int K)
    {
        switch (K)
        {
            // Indices 1, 2 and 4 map to mouse buttons 0, 1 and 2, and indices 254, 201 and 200 map
            // to the same buttons, so two indices can share one input.
            case 1:
                {
                    return new MouseButtonKeyManagerTrigger(0);
                }
            case 2:
                {
                    return new MouseButtonKeyManagerTrigger(1);
                }
            // Index 3 needs LeftControl and Break both released in the same frame, because
            // AndKeyCodeKeyManagerTrigger checks both GetKeyUp results together.
            case 3:
                {
                    return new AndKeyCodeKeyManagerTrigger(KeyCode.LeftControl, KeyCode.Break);
                }
            case 4:
                {
                    return new MouseButtonKeyManagerTrigger(2);
                }
            case 8:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Backspace);
                }
            case 9:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Tab);
                }
            case 12:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Clear);
                }
            case 13:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Return);
                }
            // Indices 16 to 18 accept either the left or right key of each pair through
            // OrKeyCodeKeyManagerTrigger.
            case 16:
                {
                    return new OrKeyCodeKeyManagerTrigger(KeyCode.LeftShift, KeyCode.RightShift);
                }
            case 17:
                {
                    return new OrKeyCodeKeyManagerTrigger(KeyCode.LeftControl, KeyCode.RightControl);
                }
            case 18:
                {
                    return new OrKeyCodeKeyManagerTrigger(KeyCode.LeftAlt, KeyCode.RightAlt);
                }
            case 19:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Pause);
                }
            case 20:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.CapsLock);
                }
            case 27:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Escape);
                }
            // Space, and A, L and Z below, are answered by touch gestures inside
            // KeyCodeKeyManagerTrigger; for example index 65 gives KeyCode.A and so fires on
            // SwipeRight.
            case 32:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Space);
                }
            case 33:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.PageUp);
                }
            case 34:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.PageDown);
                }
            case 35:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.End);
                }
            case 36:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Home);
                }
            case 37:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.LeftArrow);
                }
            case 38:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.UpArrow);
                }
            case 39:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.RightArrow);
                }
            case 40:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.DownArrow);
                }
            // Several indices share one key: 41 and 42 both give Print, 43 to 45 give Insert, and
            // 47 gives F1 just as 112 does.
            case 41:
            case 42:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Print);
                }
            case 43:
            case 44:
            case 45:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Insert);
                }
            case 46:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Delete);
                }
            case 47:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F1);
                }
            case 48:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha0);
                }
            case 49:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha1);
                }
            case 50:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha2);
                }
            case 51:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha3);
                }
            case 52:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha4);
                }
            case 53:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha5);
                }
            case 54:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha6);
                }
            case 55:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha7);
                }
            case 56:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha8);
                }
            case 57:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Alpha9);
                }
            case 65:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.A);
                }
            case 66:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.B);
                }
            case 67:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.C);
                }
            case 68:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.D);
                }
            case 69:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.E);
                }
            case 70:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F);
                }
            case 71:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.G);
                }
            case 72:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.H);
                }
            case 73:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.I);
                }
            case 74:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.J);
                }
            case 75:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.K);
                }
            case 76:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.L);
                }
            case 77:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.M);
                }
            case 78:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.N);
                }
            case 79:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.O);
                }
            case 80:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.P);
                }
            case 81:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Q);
                }
            case 82:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.R);
                }
            case 83:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.S);
                }
            case 84:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.T);
                }
            case 85:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.U);
                }
            case 86:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.V);
                }
            case 87:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.W);
                }
            case 88:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.X);
                }
            case 89:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Y);
                }
            case 90:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Z);
                }
            case 91:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.LeftWindows);
                }
            case 92:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.RightWindows);
                }
            // 93 and 96 both map to Keypad0.
            case 93:
            case 96:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad0);
                }
            case 97:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad1);
                }
            case 98:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad2);
                }
            case 99:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad3);
                }
            case 100:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad4);
                }
            case 101:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad5);
                }
            case 102:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad6);
                }
            case 103:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad7);
                }
            case 104:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad8);
                }
            case 105:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Keypad9);
                }
            case 106:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadMultiply);
                }
            case 107:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadPlus);
                }
            case 108:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadEnter);
                }
            case 109:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadMinus);
                }
            case 110:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadPeriod);
                }
            case 111:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.KeypadDivide);
                }
            case 112:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F1);
                }
            case 113:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F2);
                }
            case 114:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F3);
                }
            case 115:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F4);
                }
            case 116:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F5);
                }
            case 117:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F6);
                }
            case 118:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F7);
                }
            case 119:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F8);
                }
            case 120:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F9);
                }
            case 121:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F10);
                }
            case 122:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F11);
                }
            case 123:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F12);
                }
            case 124:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F13);
                }
            case 125:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F14);
                }
            case 126:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.F15);
                }
            case 144:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.Numlock);
                }
            case 145:
                {
                    return new KeyCodeKeyManagerTrigger(KeyCode.ScrollLock);
                }
            case 200:
                {
                    return new MouseButtonKeyManagerTrigger(2);
                }
            case 201:
                {
                    return new MouseButtonKeyManagerTrigger(1);
                }
            // 202 and 203 return the wheel-up and wheel-down trigger types instead of a mouse
            // button trigger.
            case 202:
                {
                    return new MouseWheelUpKeyManagerTrigger();
                }
            case 203:
                {
                    return new MouseWheelDownKeyManagerTrigger();
                }
            case 253:
                {
                    return new MouseButtonKeyManagerTrigger(11);
                }
            case 254:
                {
                    return new MouseButtonKeyManagerTrigger(0);
                }
            case 301:
                {
                    return new MouseButtonKeyManagerTrigger(21);
                }
        }
        // Unlisted indices, such as 0, 5 to 7 or any value above 301, reach this return.
        return null;
    }
}
