/*
 * Base type whose WasTriggered KeyManager polls each frame for every bound key with a trigger.
 */
using UnityEngine;

public abstract class KeyManagerTrigger
{

    public abstract bool WasTriggered();
}
