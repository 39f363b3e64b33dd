/*
 * Holds one monster spawn entry as a value type, with enums for movement mode, path action and
 * spawn kind, and a Copy that overwrites this entry from another.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public struct stMapRegen
{
	public string regenId;
	public bool enabled;
	public string monsterCode;
	public e_MoveAI moveAI;
	public Vector3 position;
	public float regenTime;
	public float regenRange;
	public e_PathAction pathAction;
	public float actionDelay;
	public float actionTime;
	public e_MoveAI changeMoveAI;
	public string pathName;
	public int count;
	public Vector3 regenPoint;
	public string actionValue;

	/// <summary>
	/// Assigns only the fields declared above it, one by one from a; the m_ fields after the enums
	/// keep this entry's own values. Being a struct, call it on a variable, not on a property or
	/// indexer result, or the change is lost on a copy.
	/// </summary>
	public void Copy(stMapRegen a)
	{
		this.regenId = a.regenId;
		this.enabled = a.enabled;
		this.monsterCode = a.monsterCode;
		this.moveAI = a.moveAI;
		this.position = a.position;
		this.regenTime = a.regenTime;
		this.regenRange = a.regenRange;
		this.pathAction = a.pathAction;
		this.actionDelay = a.actionDelay;
		this.actionTime = a.actionTime;
		this.changeMoveAI = a.changeMoveAI;
		this.pathName = a.pathName;
		this.count = a.count;
		this.regenPoint = a.regenPoint;
		this.actionValue = a.actionValue;
	}

	public enum e_MoveAI
	{
		none,
		moveDown,
		path,
		patrol,
		roaming,
		reTarget,
	}

	public enum e_PathAction
	{
		none,
		stop,
		attack,
		remove,
		skill,
		moveAIChange,
		moveRegenPoint,
		etc,
	}

	public enum e_RegenType
	{
		reSpawn,
		spawn,
		once,
		waitRevive,
	}

	public string m_strChildRegen;
	public float m_fWanderingRange;
	public float m_fReTargetTime;
	public string m_strReTarget;
	public int m_iUseSkill;
	public Vector3 m_vRotation;
	public string m_sRegenEffect;
	public bool m_isWave;
}
