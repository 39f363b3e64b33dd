// Stands in for the UnityEngine types an Animator refers to: Avatar, RuntimeAnimatorController (assets, kept by
// reference only), AnimatorCullingMode and AvatarIKGoal.
namespace UnityEngine
{
	public class Avatar : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
	}

	public enum AvatarIKGoal
	{
		LeftHand = 2,
	}
}
