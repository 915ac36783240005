/*
 * Turns one Unity KeyCode into a trigger, where four codes are answered by touch gestures and
 * every other code by the keyboard.
 */
using UnityEngine;

public class KeyCodeKeyManagerTrigger : KeyManagerTrigger
{
    public KeyCode Code;

    public KeyCodeKeyManagerTrigger(KeyCode C)
    {
        Code = C;
    }

    public override bool WasTriggered()
    {
        // A, Z, L and Space read TouchInputManager's SwipeRight, Hold, SwipeLeft and SwipeDown;
        // both sides of each editor check return the same flag, so these four physical keys are
        // not read here at all.
        if (Code == KeyCode.A)
        {
            if (Application.isEditor)
            {
                return TouchInputManager.Instance.SwipeRight;
            }
            else
            {
                return TouchInputManager.Instance.SwipeRight;
            }
        }
        else if (Code == KeyCode.Z)
        {
            if (Application.isEditor)
            {
                return TouchInputManager.Instance.Hold;
            }
            else
            {
                return TouchInputManager.Instance.Hold;
            }
        }
        else if (Code == KeyCode.L)
        {
            if (Application.isEditor)
            {
                return TouchInputManager.Instance.SwipeLeft;
            }
            else
            {
                return TouchInputManager.Instance.SwipeLeft;
            }
        }
        else if (Code == KeyCode.Space)
        {
            if (Application.isEditor)
            {
                return TouchInputManager.Instance.SwipeDown;
            }
            else
            {
                return TouchInputManager.Instance.SwipeDown;
            }
        }
        // Any other code fires on the single frame its key is released, not while it is held.
        return Input.GetKeyUp(Code);
    }
}
