/*
 * Looks up the hit-effect GameObject for an AttackType in a list filled in the inspector.
 * AnimationAlerter.PlayHitEffect activates the result.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class HitEffectController : MonoBehaviour 
{
	public List<HitAttackType> hitAttacks;

	public enum AttackType
	{
		attack1_hit1,
		attack1_hit2,
		attack2_hit1,
		attack2_hit2,
		attack3_hit1,
		attack3_hit2,
		attack3_hit3,
        attack4_hit1,
        attack4_hit2,
        attack4_hit3,
        attack5_hit1,
        attack5_hit2,
        attack5_hit3
	}

	[System.Serializable]
	public class HitAttackType
	{
		public string name;
		public GameObject hit;
		public AttackType type;
	}

	public HitAttackType GetHitAttackType(AttackType type)
	{
		// First throws if the list has no entry for the type.
		return hitAttacks.First (x => x.type == type);
	}

	public GameObject GetHitAttackTypePrefab(AttackType type)
	{
		return hitAttacks.First (x => x.type == type).hit;
	}
}
