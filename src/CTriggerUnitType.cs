/*
 * Takes timing, an entity ID and a unit type in its constructor; Start, OnDestroy and Update are
 * empty, so it does nothing when run.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerUnitType.
public class CTriggerUnitType : CTrigger {
	
	public CTriggerUnitType(float fStartTime, float fEndTime, int iEntityID, int iUnitType) : base(fStartTime, fEndTime, iEntityID) {
	}
	
	public override void Start() {		
	}
	
	public override void OnDestroy() {
	}

	public override void Update() {
	}
}
