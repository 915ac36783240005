/*
 * Triggers when either of two keys is released. GetKeyUp is true only on the frame the key is let
 * go.
 */
using UnityEngine;

public class OrKeyCodeKeyManagerTrigger : KeyManagerTrigger {
	public KeyCode Code1;
	public KeyCode Code2;

	public OrKeyCodeKeyManagerTrigger(KeyCode C1, KeyCode C2) {
		Code1 = C1 ;	Code2 = C2;
	}

	public override bool WasTriggered () {
		return Input.GetKeyUp(Code1) || Input.GetKeyUp(Code2) ;  	
	}
		
}
