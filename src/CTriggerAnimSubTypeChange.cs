/*
 * Passes its timing and entity ID to CTrigger; its Start, OnDestroy and Update bodies are empty,
 * so it has no effect when run.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerAnimSubTypeChange.
public class CTriggerAnimSubTypeChange : CTrigger {

	public CTriggerAnimSubTypeChange(float fStartTime, float fEndTime, int iEntityID, int iAnimSubType) : base(fStartTime, fEndTime, iEntityID) {
	}
	
	public override void Start() {

	}

	public override void OnDestroy() {
	}

	public override void Update() {
	}
}
