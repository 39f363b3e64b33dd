/*
 * Passes its timing and entity ID to CTrigger; its Start, OnDestroy and Update bodies are empty,
 * so it has no effect when run.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerAnimSubType2Change.
public class CTriggerAnimSubType2Change : CTrigger {

	public CTriggerAnimSubType2Change(float fStartTime, float fEndTime, int iEntityID, int iAnimSubType2) : base(fStartTime, fEndTime, iEntityID) {
	}
	
	public override void Start() {
		
	}

	public override void OnDestroy() {
	}

	public override void Update() {
	}
}
