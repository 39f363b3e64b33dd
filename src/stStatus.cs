using UnityEngine;

/// <summary>
/// One level row of a character's "cha_XX" sheet.
/// </summary>
public class stStatus
{
	public int Character;
	public byte Level;
	public float MaxHP;
	public float BasicAttack;
	public float BasicDefense;
	public float Attackspeed;
	public float Movespeed;
	public float Criticalrate;
	public float dodge_dist;
	public float dodge_cool;
	public float Findrange;
}
