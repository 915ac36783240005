/*
 * Maps a numeric button index to a gesture from TouchInputManager. Index 0 is a tap, 1 and 11 are
 * a swipe down, 21 is a swipe up, and any other index never triggers.
 */
using UnityEngine;

public class MouseButtonKeyManagerTrigger : KeyManagerTrigger {
	private int ButtonIndex;

	public MouseButtonKeyManagerTrigger(int BI) {
		ButtonIndex = BI;
	}

	public override bool WasTriggered() {
		// The editor branch uses the same mapping as the code after it, so the result is the same
		// inside and outside the editor.
		if (Application.isEditor) {
			if (ButtonIndex==0) {
				return TouchInputManager.Instance.Tap;
			} else if (ButtonIndex==1) {
				return TouchInputManager.Instance.SwipeDown;
			} else if (ButtonIndex==11) {
				return TouchInputManager.Instance.SwipeDown;
			} else if (ButtonIndex==21) {
				return TouchInputManager.Instance.SwipeUp;
			} else {
				return false;
			}		
		}
		if (ButtonIndex==0) {
			return TouchInputManager.Instance.Tap;
		} else if (ButtonIndex==1) {
			return TouchInputManager.Instance.SwipeDown;
		} else if (ButtonIndex==11) {
			return TouchInputManager.Instance.SwipeDown;
		} else if (ButtonIndex==21) {
			return TouchInputManager.Instance.SwipeUp;
		} else {

			return false;
		}
	}

}
