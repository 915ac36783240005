/*
 * Key trigger that reports no activation: WasTriggered returns false on every call.
 */
using UnityEngine;

public class GestureKeyManagerTrigger : KeyManagerTrigger
{
    public GestureKeyManagerTrigger()
    {

    }

    public override bool WasTriggered()
    {
        return false;
    }
}
