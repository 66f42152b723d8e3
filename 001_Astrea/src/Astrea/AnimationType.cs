/*
 * Animation keys passed to sprite controls; values are implicit except IdleHalfHP, pinned to 8, so
 * 7 is unassigned and later members count on from 8.
 */
namespace Astrea
{
	public enum AnimationType
	{
		Starting,
		Idle,
		Attack,
		Skill,
		ReceiveDamage,
		Die,
		LoseHeart,
		IdleHalfHP = 8,
		IdleAlmostDead,
		DieIdle,
		Open,
		Close,
		Critical,
		Dodge,
		Null,
		SkillIdle,
		IdleQuarterHP,
		Idle1,
		Idle2,
		Idle3,
		Attack1,
		Attack2,
		Attack3,
		Skill1,
		Skill2,
		Skill3,
		SkillLoneAction,
		SkillBasic,
	}
}
