/*
 * Fires only when both keys are released in the same frame, since each GetKeyUp result holds for a
 * single frame.
 */
using UnityEngine;

public class AndKeyCodeKeyManagerTrigger : KeyManagerTrigger
{
    public KeyCode Code1;
    public KeyCode Code2;

    public AndKeyCodeKeyManagerTrigger(KeyCode C1, KeyCode C2)
    {
        Code1 = C1;
        Code2 = C2;
    }

    public override bool WasTriggered()
    {
        return (Input.GetKeyUp(Code1) && Input.GetKeyUp(Code2));
    }
}
