/*
 * Triggers on a frame where the scroll-wheel axis is at -1 or lower.
 */
using UnityEngine;

public class MouseWheelDownKeyManagerTrigger : KeyManagerTrigger {

	public MouseWheelDownKeyManagerTrigger () {
	}

	public override bool WasTriggered () {
		return Input.GetAxis("Mouse ScrollWheel") <= -1.0f;
	}
		
}
