/*
 * Monster skills driven by Start and Update: two do nothing in either, two pulse the owner's
 * shader colours every frame, and one removes the owner's quest, white and red target skills once
 * and then itself. The pulsing skills skip the frame when the owner is dead, when a
 * CTriggerChangeShaderColor trigger exists for the owner, or when its object uses the
 * Outlined/Toon2 shader, so those cases win over the pulse. Each pulsing skill keeps its own
 * timer.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleON : CMonsterSkill
{
	public CMonsterSkillUnbeatAbleON ()
	{
	}
	
	override public void Start()
	{
	}

	override public void Update()
	{
	}
}

public class CMonsterSkillOnlyWeakPointDamageON : CMonsterSkill
{
	public CMonsterSkillOnlyWeakPointDamageON ()
	{
	}
	
	override public void Start()
	{
	}

	override public void Update()
	{
	}
}

public class CMonsterSkillWhiteTarget : CMonsterSkill
{
	/// <summary>
	/// Elapsed time in the current pulse; one full cycle lasts twice mfChangeTime, which is one
	/// second with the default 0.5.
	/// </summary>
	private float mfWhiteChangeTime = 0.0f;
	private float mfChangeTime = 0.5f;

	public CMonsterSkillWhiteTarget ()
	{
	}
	
	override public void Start()
	{
	}

	override public void Update()
	{
		if (GetOwner().isDie == true)
		{
			return;
		}
		
		CTriggerManager TManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		
		if (TManager.IsExistTrigger(GetOwner().GetEntityID(), typeof(CTriggerChangeShaderColor)) == true)
		{
			return;
		}
		CVisualManager VManager = (CVisualManager)Manager (CManager.EManagerID.MI_START_INIT);
		string shaderName = VManager.GetShaderName(GetOwner().mphObject);
		if (shaderName == "Outlined/Toon2") {
			return;
		}

		mfWhiteChangeTime += Time.deltaTime;
		
		// Resets the timer once it passes a full cycle, so the pulse restarts from its low point.
		if (mfChangeTime*2.0f < mfWhiteChangeTime)
		{
			mfWhiteChangeTime = 0.0f;
		}
		float fRimPower = 1.0f;
		
		// Triangle wave: rim power rises from 1 to 5 over the first half of the cycle and falls
		// back over the second. At 0.25 s it is 1 + 0.5*4 = 3, and at 0.75 s it is 1 + (0.5 -
		// 0.25)/0.5*4 = 3.
		if (mfWhiteChangeTime < mfChangeTime) 
		{
			fRimPower = fRimPower + (mfWhiteChangeTime/mfChangeTime) * 4.0f;
		}
		else
		{
			fRimPower = fRimPower + ( (mfChangeTime - (mfWhiteChangeTime - mfChangeTime)) / mfChangeTime) * 4.0f;
		}

		VManager.ChangeShaderColor(GetOwner().mphObject, "Toony Gooch/Toony Gooch RimLight", "_Color", Color.white, "_RimColor", Color.white, "_RimPower", fRimPower);
	}
}

public class CMonsterSkillRedTarget : CMonsterSkill
{
	private float mfWhiteChangeTime = 0.0f;
	private float mfChangeTime = 0.5f;
	
	public CMonsterSkillRedTarget ()
	{
	}
	
	override public void Start()
	{
	}
	
	override public void Update()
	{
		if (GetOwner().isDie == true)
		{
			return;
		}
		
		CTriggerManager TManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		
		if (TManager.IsExistTrigger(GetOwner().GetEntityID(), typeof(CTriggerChangeShaderColor)) == true)
		{
			return;
		}
		CVisualManager VManager = (CVisualManager)Manager (CManager.EManagerID.MI_START_INIT);
		string shaderName = VManager.GetShaderName (GetOwner().mphObject);
		if (shaderName == "Outlined/Toon2") {
			return;
			
		}

		mfWhiteChangeTime += Time.deltaTime;
		
		if (mfChangeTime*2.0f < mfWhiteChangeTime)
		{
			mfWhiteChangeTime = 0.0f;
		}
		Color Change = Color.red;
		// Green and blue follow the same triangle wave from 0 to 1, so the colour swings between
		// red and white; at 0.25 s both are 0.5.
		if (mfWhiteChangeTime < mfChangeTime) {
			Change.g = Change.b = mfWhiteChangeTime / mfChangeTime;
		} else {
			Change.g = Change.b = ((mfChangeTime - (mfWhiteChangeTime - mfChangeTime)) / mfChangeTime);
		}

		// Rim alpha runs opposite to the body colour. It is 1 when green and blue are 0, and 0 at
		// the white peak.
		Color ChangeAlpha = Color.red;
		if (mfWhiteChangeTime < mfChangeTime) {
			ChangeAlpha.a = mfWhiteChangeTime / mfChangeTime;
			ChangeAlpha.a = 1 - ChangeAlpha.a;
		} else {
			ChangeAlpha.a = ((mfChangeTime - (mfWhiteChangeTime - mfChangeTime)) / mfChangeTime);
			ChangeAlpha.a = 1 - ChangeAlpha.a;
		}

		// Unlike the white pulse, no float property name or value is set here.
		VManager.ChangeShaderColor(GetOwner().mphObject, "Toony Gooch/Toony Gooch RimLight", "_Color", Change, "_RimColor", ChangeAlpha, string.Empty, 0.0f);
	}
}

public class CMonsterSkillClearQuestTarget : CMonsterSkill
{
	public CMonsterSkillClearQuestTarget ()
	{
	}
	
	override public void Start()
	{
		{
			// Each lookup may return null when the owner lacks that skill, so only skills that are
			// found get destroyed.
			CMonsterSkill skill = GetOwner().GetHaveMonsterSkill(stMonsterSkill.e_Type.questTarget);
			if (skill != null) {
				skill.OnDestroy ();
			}
		}
		{
			CMonsterSkill skill = GetOwner().GetHaveMonsterSkill(stMonsterSkill.e_Type.whiteTarget);
			if (skill != null) {
				skill.OnDestroy ();
			}
		}
		{
			CMonsterSkill skill = GetOwner().GetHaveMonsterSkill(stMonsterSkill.e_Type.redTarget);
			if (skill != null) {
				skill.OnDestroy ();
			}
		}

		// Destroys itself last, so this skill acts only once, when it starts.
		OnDestroy ();
	}
	
	override public void Update()
	{
	}
}
