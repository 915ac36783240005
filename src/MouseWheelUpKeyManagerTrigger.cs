/*
 * Triggers on a frame where the scroll-wheel axis is at +1 or higher.
 */
using UnityEngine;

public class MouseWheelUpKeyManagerTrigger : KeyManagerTrigger {

	public MouseWheelUpKeyManagerTrigger () {
	}

	public override bool WasTriggered () {
		return Input.GetAxis("Mouse ScrollWheel") >= +1.0f;
	}
		
}
