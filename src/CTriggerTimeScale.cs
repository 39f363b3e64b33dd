/*
 * Every Update sets Unity's global Time.timeScale to the stored value, and OnDestroy leaves it as
 * it is. The new scale also changes how fast Time.time and Time.deltaTime advance for all other
 * triggers.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////
// CTriggerTimeScale.
public class CTriggerTimeScale : CTrigger {
	float m_fTimeScale = 0.0f;
	
	public CTriggerTimeScale(float fStartTime, float fEndTime, float fTimeScale) : base(fStartTime, fEndTime) {
		m_fTimeScale = fTimeScale;
	}
	
	public override void Start() {
	}

	public override void OnDestroy() {
	}

	public override void Update() {
		Time.timeScale = m_fTimeScale;
	}
}
