using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// Builds the scenes and prefabs in code, with the objects, components and wiring that the
	/// scripts look up, named as they look them up. Missing art is a blank texture.
	/// </summary>
	public static class Scenes
	{
		public const string Boot = "Boot";

		public static void Register(Build.BuildTypes buildType)
		{
			EngineHost.RegisterScene(Boot, () => BuildBoot(buildType));
			EngineHost.RegisterScene("Evlenia Login", () => { });
		}

		static void BuildBoot(Build.BuildTypes buildType)
		{
			GameObject buildPrefab;
			using (EngineHost.Assets())
			{
				buildPrefab = new GameObject("Build");
				Build build = buildPrefab.AddComponent<Build>();
				build.type = buildType;
				build.appStore = Build.AppStore.GOOGLE_PLAY;
				build.BuildString = "57";
				buildPrefab.AddComponent<StartupManager>();
			}

			GameObject globalScripts = new GameObject("Global Scripts") { tag = ComponentTags.GlobalScripts };
			globalScripts.AddComponent<GlobalScriptsManager>().buildPrefab = buildPrefab;
			globalScripts.AddComponent<Version>().version = "1.2";
			globalScripts.AddComponent<AssertLogger>();
			globalScripts.AddComponent<EvleniaApiErrorHandler>();

			new GameObject("GUI Text").AddComponent<GUIText>();

			GameObject splash = new GameObject("Splash");
			splash.AddComponent<GUITexture>().texture = new Texture2D(8, 8) { name = "splash" };
			splash.AddComponent<SplashScreen>();

			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		}
	}
}
