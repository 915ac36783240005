/*
 * Records one touch's id, start and latest positions and held time, and classifies a finished
 * touch from its start-to-end vector: short moves are taps, otherwise the larger axis picks the
 * swipe, with ties going vertical.
 */
using UnityEngine;

public class TouchInputTouch
{
	public enum SwipeDirection 
	{
		None_Direction,
		Left, 
		Right,
		Up,
		Down,
	}

	/// <summary>
	/// The maximum length of a tap's movement.
	/// </summary>
	public const float MaximumTapDelta = 100.0f;

	public int Id;
	public Vector2 StartPosition;
	public Vector2 CurrentPosition;
	public float Duration;

	/// <summary>
	/// Gets the type of the gesture.
	/// </summary>
	/// <returns>The gesture type.</returns>
	/// <param name="TP">T.</param>
	public TouchInputManager.GestureType GetGestureType(TouchScript.TouchPoint TP)
	{
		Vector2 Diff = TP.Position - StartPosition;
		if (Diff.magnitude <= MaximumTapDelta)
		{
			return TouchInputManager.GestureType.Tap;
		}
		else
		{
			if (Mathf.Abs(Diff.x) > Mathf.Abs(Diff.y))
			{
				if (Diff.x > 0.0f)
				{
					return TouchInputManager.GestureType.SwipeRight;
				}
				else
				{
					// Leftward moves up to 200 units still count as taps; for example (-150, 20)
					// has length about 151 and returns Tap.
					if (Diff.magnitude <= 200.0f)
					{
						return TouchInputManager.GestureType.Tap;
					}
					return TouchInputManager.GestureType.SwipeLeft;
				}
			}
			else
			{
				if (Diff.y > 0.0f)
				{
					return TouchInputManager.GestureType.SwipeUp;
				}
				else
				{
					return TouchInputManager.GestureType.SwipeDown;
				}
			}
		}
	}
}
