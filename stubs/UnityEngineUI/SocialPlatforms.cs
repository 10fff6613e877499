// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: only a `using` line names it.
namespace UnityEngine.SocialPlatforms
{
	internal class cSocialPlatformsMarker {}
}
