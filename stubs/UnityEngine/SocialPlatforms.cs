// Stand-in for the Unity engine's social platforms API (UnityEngine.SocialPlatforms): GameUtil imports it and uses nothing from it.
namespace UnityEngine.SocialPlatforms;

public enum TimeScope { Today, Week, AllTime }
