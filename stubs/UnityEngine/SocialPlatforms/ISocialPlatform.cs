// Stand-in for Unity's UnityEngine.SocialPlatforms: only the namespace is used (a using directive).
namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform { }
}
