// Stand-in for TouchScript: TouchManager.Instance raises TouchesBegan/Moved/Ended/Cancelled at the
// start of the frame after the host makes a touch, as a finger or a mouse would.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript
{
	public class TouchPoint
	{
		public int Id { get; internal set; }
		public Vector2 Position { get; internal set; }
	}

	public class TouchEventArgs : EventArgs
	{
		public IList<TouchPoint> Touches { get; internal set; }
	}

	public interface ITouchManager
	{
		event EventHandler<TouchEventArgs> TouchesBegan;
		event EventHandler<TouchEventArgs> TouchesMoved;
		event EventHandler<TouchEventArgs> TouchesEnded;
		event EventHandler<TouchEventArgs> TouchesCancelled;
	}

	public sealed class TouchManager : ITouchManager
	{
		static TouchManager Current = new TouchManager();
		static List<KeyValuePair<int, TouchPoint>> Queued = new List<KeyValuePair<int, TouchPoint>>();

		public event EventHandler<TouchEventArgs> TouchesBegan;
		public event EventHandler<TouchEventArgs> TouchesMoved;
		public event EventHandler<TouchEventArgs> TouchesEnded;
		public event EventHandler<TouchEventArgs> TouchesCancelled;

		public static ITouchManager Instance
		{
			get { return Current; }
		}

		// Phase 0 begins a touch, 1 moves it, 2 ends it and 3 cancels it.
		public static void Touch(int Phase, int Id, Vector2 Position)
		{
			TouchPoint P = new TouchPoint();
			P.Id = Id;
			P.Position = Position;
			Queued.Add(new KeyValuePair<int, TouchPoint>(Phase, P));
		}

		internal static void Reset()
		{
			Current = new TouchManager();
			Queued.Clear();
		}

		internal static void Dispatch()
		{
			KeyValuePair<int, TouchPoint>[] Now = Queued.ToArray();
			Queued.Clear();
			foreach (KeyValuePair<int, TouchPoint> Q in Now)
			{
				EventHandler<TouchEventArgs>[] Phases = { Current.TouchesBegan, Current.TouchesMoved, Current.TouchesEnded, Current.TouchesCancelled };
				TouchEventArgs A = new TouchEventArgs();
				A.Touches = new List<TouchPoint> { Q.Value };
				if (Phases[Q.Key] == null)
				{
					continue;
				}
				// Handlers of destroyed objects from an earlier scene hear nothing.
				foreach (EventHandler<TouchEventArgs> H in Phases[Q.Key].GetInvocationList())
				{
					UnityEngine.Object O = H.Target as UnityEngine.Object;
					if (ReferenceEquals(O, null) || !O.Dead)
					{
						H(Current, A);
					}
				}
			}
		}
	}
}
