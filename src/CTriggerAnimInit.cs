/*
 * Holds only its timing and entity ID through the CTrigger constructor; Start, OnDestroy and
 * Update are empty, so running it changes nothing.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerAnimInit.
public class CTriggerAnimInit : CTrigger {
	public CTriggerAnimInit(float fStartTime, float fEndTime, int iEntityID, bool bIsSpec) : base(fStartTime, fEndTime, iEntityID) {
	}

	public override void Start() {
	}
	
	public override void OnDestroy() {
	}
	
	public override void Update() {
	}
}
