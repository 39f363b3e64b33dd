// Stands in for UnityEngine.SocialPlatforms.IUserProfile: a player of a social platform (the game reads nothing of it).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
	}
}
