/*
 * Subscribes to TouchScript's touch events in Awake and tracks each active touch by id in
 * TouchMap. When a touch ends, TouchInputTouch classifies it and the gesture is queued. Update
 * also queues a Hold for any touch held past MinimumHoldDuration without drifting beyond
 * MaximumTapDelta, and it drops that touch so its release produces no Tap. Each Update clears all
 * flags, sets one flag per queued gesture type and empties the queue, so a flag lasts only until
 * the next Update. The public properties read and clear a flag, so only the first reader sees
 * true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Wraps TouchScript to produce gestures.
/// </summary>
public class TouchInputManager : MonoBehaviour
{
	public enum GestureType
	{
		Tap,
		Hold,
		SwipeLeft, 
		SwipeRight,
		SwipeUp,
		SwipeDown,
	}

	/// <summary>
	/// Seconds a touch must stay down before Update treats it as a Hold; the test is a strict
	/// greater-than.
	/// </summary>
	public const float MinimumHoldDuration = 1.0f;

	protected static TouchInputManager timInstance;
	protected Dictionary<int, TouchInputTouch> TouchMap;
	/// <summary>
	/// Holds touches to drop after the Update loop, because TouchMap cannot be changed while its
	/// values are being enumerated.
	/// </summary>
	protected List<TouchInputTouch> RemoveList;

	protected bool bTap;
	protected bool bHold;
	protected bool bSwipeLeft;
	protected bool bSwipeRight;
	protected bool bSwipeUp;
	protected bool bSwipeDown;

	protected List<GestureType> PendingGestures;

	public static TouchInputManager Instance 
	{ 
		get 
		{
			return timInstance;
		}
	}

	public bool Tap
	{
		get
		{
			// Read-and-clear: a second read before the next Update returns false.
			bool bOld = bTap;
			bTap = false;
			return bOld;
		}
	}

	public bool Hold
	{
		get
		{
			bool bOld = bHold;
			bHold = false;
			return bOld;
		}
	}

	public bool SwipeLeft
	{
		get
		{
			bool bOld = bSwipeLeft;
			bSwipeLeft = false;
			return bOld;
		}
	}

	public bool SwipeRight
	{
		get
		{
			bool bOld = bSwipeRight;
			bSwipeRight = false;
			return bOld;
		}
	}

	public bool SwipeUp
	{
		get
		{
			bool bOld = bSwipeUp;
			bSwipeUp = false;
			return bOld;
		}
	}

	public bool SwipeDown
	{
		get
		{
			bool bOld = bSwipeDown;
			bSwipeDown = false;
			return bOld;
		}
	}
		
	/// <summary>
	/// Cancels all.
	/// </summary>
	public void CancelAll()
	{
		// Once tracked touches are dropped, their later end events find no entry and produce no
		// gesture.
		TouchMap.Clear();
		PendingGestures.Clear();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		timInstance = this;

		TouchMap = new Dictionary<int, TouchInputTouch>();
		PendingGestures = new List<GestureType>();
		RemoveList = new List<TouchInputTouch>();

		TouchScript.TouchManager.Instance.TouchesBegan += TouchBegan;
		TouchScript.TouchManager.Instance.TouchesMoved += TouchMoved;
		TouchScript.TouchManager.Instance.TouchesCancelled += TouchCancelled;
		TouchScript.TouchManager.Instance.TouchesEnded += TouchEnded;
	}

	/// <summary>
	/// Touches the began.
	/// </summary>
	/// <param name="Obj">Object.</param>
	/// <param name="A">The alpha component.</param>
	private void TouchBegan(object Obj, TouchScript.TouchEventArgs A)
	{
		foreach (TouchScript.TouchPoint TP in A.Touches)
		{
			TouchInputTouch Touch = new TouchInputTouch();
			Touch.Id = TP.Id;
			Touch.StartPosition = TP.Position;
			Touch.CurrentPosition = TP.Position;

			// Dictionary.Add throws if a begin event arrives for an id that is already tracked.
			TouchMap.Add(Touch.Id, Touch);
		}
	}

	/// <summary>
	/// Touches the moved.
	/// </summary>
	/// <param name="Obj">Object.</param>
	/// <param name="A">The alpha component.</param>
	private void TouchMoved(object Obj, TouchScript.TouchEventArgs A)
	{
		foreach (TouchScript.TouchPoint TP in A.Touches)
		{
			TouchInputTouch Touch;
			if (TouchMap.TryGetValue(TP.Id, out Touch))
			{
				Touch.CurrentPosition = TP.Position;
			}
		}
	}

	/// <summary>
	/// Touches the cancelled.
	/// </summary>
	/// <param name="Obj">Object.</param>
	/// <param name="A">The alpha component.</param>
	private void TouchCancelled(object Obj, TouchScript.TouchEventArgs A)
	{
		foreach (TouchScript.TouchPoint TP in A.Touches)
		{
			TouchMap.Remove(TP.Id);
		}
	}

	/// <summary>
	/// Touches the ended.
	/// </summary>
	/// <param name="Obj">Object.</param>
	/// <param name="A">The alpha component.</param>
	private void TouchEnded(object Obj, TouchScript.TouchEventArgs A)
	{
		foreach (TouchScript.TouchPoint TP in A.Touches)
		{
			TouchInputTouch Touch;
			if (TouchMap.TryGetValue(TP.Id, out Touch))
			{

				// Classified from the position reported at the end event, not the last moved
				// position.
				PendingGestures.Add(Touch.GetGestureType(TP));
				TouchMap.Remove(TP.Id);
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		bTap = false;
		bHold = false;
		bSwipeLeft = false;
		bSwipeRight = false;
		bSwipeUp = false;
		bSwipeDown = false;

		foreach (TouchInputTouch Touch in TouchMap.Values)
		{
			// Example: at 60 fps each frame adds about 0.0167 s, so Duration passes 1.0 after
			// roughly 60 frames.
			Touch.Duration += Time.deltaTime;

			if (Touch.Duration > MinimumHoldDuration)
			{
				Vector2 Diff = Touch.CurrentPosition - Touch.StartPosition;
				// A touch that has drifted further stays tracked and is classified when it ends.
				if (Diff.magnitude <= TouchInputTouch.MaximumTapDelta)
				{
					PendingGestures.Add(GestureType.Hold);
					RemoveList.Add(Touch);
				}
			}
		}
			
		foreach (TouchInputTouch Touch in RemoveList)
		{
			TouchMap.Remove(Touch.Id);
		}
		RemoveList.Clear();

		// Several gestures of one type in a frame collapse into a single true flag.
		foreach (GestureType G in PendingGestures)
		{
			switch (G)
			{
			case GestureType.Hold:
				bHold = true;
				break;
			case GestureType.Tap:
				bTap = true;
				break;
			case GestureType.SwipeLeft:
				bSwipeLeft = true;
				break;
			case GestureType.SwipeRight:
				bSwipeRight = true;
				break;
			case GestureType.SwipeUp:
				bSwipeUp = true;
				break;
			case GestureType.SwipeDown:
				bSwipeDown = true;
				break;
			}
		}

		PendingGestures.Clear();
	}

}
