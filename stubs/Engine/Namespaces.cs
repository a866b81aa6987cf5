// Stand-ins for namespaces that src only names in a using directive (the Facebook SDK's MiniJSON,
// PlayMaker, the engine's Rendering and SocialPlatforms): nothing of theirs is called.
namespace Facebook.MiniJSON { internal static class Placeholder { } }
namespace HutongGames.PlayMaker { internal static class Placeholder { } }
namespace UnityEngine.Rendering { internal static class Placeholder { } }
namespace UnityEngine.SocialPlatforms { internal static class Placeholder { } }
