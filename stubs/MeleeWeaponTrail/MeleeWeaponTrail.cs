// Stand-in for the asset-store MeleeWeaponTrail script: whether the weapon trail is emitting (nothing is drawn).
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit { get; set; }
}
