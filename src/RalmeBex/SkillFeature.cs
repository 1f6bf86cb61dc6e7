/*
 * Skill features numbered 1 to 3, so the zero default matches no member.
 */
namespace RalmeBex
{
	public enum SkillFeature
	{
		Crop = 1,
		Anim = 2,
		Mill = 3,
	};
}
