/*
 * Builds each scene of the app in code and registers the builders with EngineHost by scene name,
 * so loading a level runs its builder. A builder creates the scene's global or scene-scripts
 * object with its components, makes inside EngineHost.Assets() the prefabs the scripts are given,
 * and adds the cameras the scene needs. The helpers at the end each create a named child with one
 * NGUI or button component, and the prefabs are composed from them. The names they give are
 * therefore the names by which objects are found, including by the command driver's paths.
 */
using UnityEngine;

namespace EvleniaPlayer
{
	/// <summary>
	/// Builds the scenes and prefabs in code, with the objects, components and wiring that the
	/// scripts look up, named as they look them up. Missing art is a blank texture.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// Program loads this scene by name first.
		/// </summary>
		public const string Boot = "Boot";
		/// <summary>
		/// Drive.DeepLink writes files under this absolute path, which is why BuildBoot creates the
		/// folder.
		/// </summary>
		public const string DeepLinkFolder = "/data/data/com.vellero.evlenia/shared_prefs/";

		/// <summary>
		/// Must run before any level loads. The Boot builder captures buildType, so every later
		/// build of Boot uses the same type.
		/// </summary>
		public static void Register(Build.BuildTypes buildType)
		{
			EngineHost.RegisterScene(Boot, () => BuildBoot(buildType));
			EngineHost.RegisterScene("Evlenia Login", BuildLogin);
			EngineHost.RegisterScene("CylaNex", BuildCylaNex);
		}

		static void BuildBoot(Build.BuildTypes buildType)
		{
			GameObject buildPrefab;
			// The Build prefab and the Compositor are both made in this asset scope; the
			// Compositor is then stored in Resources.prefabs under its name.
			using (EngineHost.Assets())
			{
				buildPrefab = new GameObject("Build");
				Build build = buildPrefab.AddComponent<Build>();
				build.type = buildType;
				build.appStore = Build.AppStore.GOOGLE_PLAY;
				build.BuildString = "57";
				buildPrefab.AddComponent<StartupManager>();
				Resources.prefabs["Compositor"] = CompositorPrefab();
			}

			// The global scripts object is tagged GlobalScripts and holds the Build prefab made
			// above, not a copy of it in the scene.
			GameObject globalScripts = new GameObject("Global Scripts") { tag = ComponentTags.GlobalScripts };
			globalScripts.AddComponent<GlobalScriptsManager>().buildPrefab = buildPrefab;
			globalScripts.AddComponent<Version>().version = "1.2";
			globalScripts.AddComponent<AssertLogger>();
			globalScripts.AddComponent<EvleniaApiErrorHandler>();
			globalScripts.AddComponent<NetworkConnStateController>();
			globalScripts.AddComponent<EvleniaFacebook>();
			globalScripts.AddComponent<NetflixModel>();
			globalScripts.AddComponent<MiddlewareStatusModel>();
			globalScripts.AddComponent<ServiceFilterModel>();
			globalScripts.AddComponent<ImageManager>().imageSavesPerFrame = 2;
			globalScripts.AddComponent<AnalyticsManager>();
			globalScripts.AddComponent<PushNotificationManager>();
			globalScripts.AddComponent<NativeRequestManager>();
			// A DebugController is added for every build type but PROD, so the DEV default of
			// Program gets one.
			if (buildType != Build.BuildTypes.PROD) globalScripts.AddComponent<DebugController>();
			// The device's folder of the app's shared preferences, where deep links arrive on Android.
			System.IO.Directory.CreateDirectory(DeepLinkFolder);

			new GameObject("GUI Text").AddComponent<GUIText>();

			GameObject splash = new GameObject("Splash");
			splash.AddComponent<GUITexture>().texture = new Texture2D(8, 8) { name = "splash" };
			splash.AddComponent<SplashScreen>();

			// The MainCamera tag is what makes Camera.main return this camera, which Drive.Touch
			// uses to turn a slide's position into screen coordinates.
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		}
	

		/// <summary>Resources/Compositor: the camera, GUITexture and GUIText that composite jobs draw with.</summary>
		static GameObject CompositorPrefab()
		{
			GameObject go = new GameObject("Compositor");
			Compositor compositor = go.AddComponent<Compositor>();
			compositor.compCamera = Child(go, "Camera").AddComponent<Camera>();
			// The composite camera is orthographic, a flat projection with no perspective.
			compositor.compCamera.orthographic = true;
			compositor.compGuiTexture = Child(go, "GUI Texture").AddComponent<GUITexture>();
			compositor.compGuiText = Child(go, "GUI Text").AddComponent<GUIText>();
			return go;
		}

		/// <summary>
		/// The login screens are made as assets first; the models and controllers are added to
		/// sceneScripts only after the LoginPrefabtory is filled, and the UI camera last.
		/// </summary>
		static void BuildLogin()
		{
			LoginPrefabtory prefabs;
			GameObject sceneScripts = new GameObject("Scene Scripts") { tag = ComponentTags.SceneScripts };
			using (EngineHost.Assets())
			{
				prefabs = sceneScripts.AddComponent<LoginPrefabtory>();
				prefabs.welcomeScreen = WelcomePrefab();
				prefabs.loginScreen = LoginPrefab();
				prefabs.profileScreen = SignupPrefab();
				prefabs.servicesScreen = ServicesPrefab<PickServicesScreen>("Pick Services Screen");
			}
			sceneScripts.AddComponent<ModalDialogController>();
			sceneScripts.AddComponent<ScreenNameValidatorModel>();
			sceneScripts.AddComponent<OnBoardingModel>();
			sceneScripts.AddComponent<LoginModel>();
			sceneScripts.AddComponent<LoginScreenStateController>();
			UiCamera();
		}

		/// <summary>The NGUI root with its camera, under which the screens are created.</summary>
		static void UiCamera()
		{
			// The screens are created under this root, with the NGUI camera as its child "Camera".
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			GameObject camera = Child(root, "Camera");
			camera.AddComponent<Camera>().orthographic = true;
			camera.AddComponent<UICamera>();
		}

		static GameObject WelcomePrefab()
		{
			GameObject go = new GameObject("Welcome Screen");
			WelcomeScreen screen = go.AddComponent<WelcomeScreen>();
			screen.loginButton = Button(go, "Login Button", "Log In").gameObject;
			screen.signUpButton = Button(go, "Sign Up Button", "Sign Up").gameObject;
			screen.versionLabel = Label(go, "Version", "");
			return go;
		}

		static GameObject LoginPrefab()
		{
			GameObject go = new GameObject("Login Screen");
			LoginScreen screen = go.AddComponent<LoginScreen>();
			// functionName names the method the NGUI input calls on submit, here OnEmailNext for
			// the email and OnPasswordGo for the password; isPassword hides the typed text.
			screen.emailInput = Input(go, "Email Input", "Email", "OnEmailNext", false);
			screen.passwordInput = Input(go, "Password Input", "Password", "OnPasswordGo", true);
			screen.signInButton = Button(go, "Sign In Button", "Sign In");
			screen.facebookButton = Button(go, "Facebook Button", "Sign in with Facebook");
			screen.backButton = Button(go, "Back Button", "Back");
			screen.statusLabel = Label(go, "Status", "");
			return go;
		}

		static GameObject SignupPrefab()
		{
			GameObject go = new GameObject("Signup Screen");
			SignupScreen screen = go.AddComponent<SignupScreen>();
			screen.signupDescription = Label(go, "Description", "Create your account");
			screen.emailInput = StatusInput(go, "Email Input", "Email", "OnEmailNext", false);
			screen.passwordInput = StatusInput(go, "Password Input", "Password", "OnPasswordNext", true);
			screen.passwordConfirmInput = StatusInput(go, "Confirm Password Input", "Confirm Password", "OnPasswordConfirmNext", true);
			screen.screenNameInput = StatusInput(go, "Screen Name Input", "Screen Name", "OnScreenNameGo", false);
			screen.signupButton = Button(go, "Sign Up Button", "Sign Up");
			screen.backButton = Button(go, "Back Button", "Back");
			screen.facebookButton = Button(go, "Facebook Button", "Sign up with Facebook");
			return go;
		}

		/// <summary>The services list, for onboarding's pick and for the settings, which also go back.</summary>
		static GameObject ServicesPrefab<T>(string name) where T : MyServicesSettingsScreen
		{
			// Example: BuildLogin calls this with PickServicesScreen and "Pick Services Screen",
			// which gets Done but no back button; any other MyServicesSettingsScreen type also
			// gets "Back Settings Button".
			GameObject go = new GameObject(name);
			T screen = go.AddComponent<T>();
			Label(go, "Title", "Pick your services");
			screen.closeButton = Button(go, "Done Button", "Done");
			if (!(screen is PickServicesScreen)) screen.backButton = Button(go, "Back Settings Button", "Back");
			screen.list = Child(go, "Services").AddComponent<LayoutList>();

			// The section and service templates are root objects of their own, not children of the
			// screen.
			screen.sectionPrefab = new GameObject("Section");
			Label(screen.sectionPrefab, "Name", "");

			GameObject service = screen.servicePrefab = new GameObject("Service");
			MyServicesListItem item = service.AddComponent<MyServicesListItem>();
			// The row's EvleniaButton sits on the row itself, so the Selected mark added below
			// follows this button's state.
			item.button = service.AddComponent<EvleniaButton>();
			item.icon = Child(service, "Icon").AddComponent<UITexture>();
			SelectedMark(service);
			return go;
		}

		/// <summary>The "Selected" sprite that shows an EvleniaButton's state: its picture, tint and, when disabled, fading.</summary>
		static void SelectedMark(GameObject button)
		{
			// The sprite name starts empty; the actions below name a sprite for Normal, Pressed
			// and Active.
			GameObject mark = Sprite(button, "Selected", "").gameObject;
			mark.AddComponent<EvleniaButtonSprite>().stateActions = new[]
			{
				new EvleniaButtonSprite.StateSpriteAction { state = EvleniaButton.ButtonState.Normal, spriteName = "unselected" },
				new EvleniaButtonSprite.StateSpriteAction { state = EvleniaButton.ButtonState.Pressed, spriteName = "pressed" },
				new EvleniaButtonSprite.StateSpriteAction { state = EvleniaButton.ButtonState.Active, spriteName = "selected" },
			};
			// Only Pressed is given a colour, gray; Normal and Active set no colour here.
			mark.AddComponent<EvleniaButtonTint>().stateActions = new[]
			{
				new EvleniaButtonTint.StateTintAction { state = EvleniaButton.ButtonState.Pressed, color = Color.gray },
				new EvleniaButtonTint.StateTintAction { state = EvleniaButton.ButtonState.Normal },
				new EvleniaButtonTint.StateTintAction { state = EvleniaButton.ButtonState.Active },
			};
			// Disabled fades the mark to 0.4 alpha, and each other state sets it back to 1.
			mark.AddComponent<EvleniaButtonAlpha>().stateActions = new[]
			{
				new EvleniaButtonAlpha.StateAlphaAction { state = EvleniaButton.ButtonState.Disabled, alpha = 0.4f },
				new EvleniaButtonAlpha.StateAlphaAction { state = EvleniaButton.ButtonState.Normal, alpha = 1f },
				new EvleniaButtonAlpha.StateAlphaAction { state = EvleniaButton.ButtonState.Pressed, alpha = 1f },
				new EvleniaButtonAlpha.StateAlphaAction { state = EvleniaButton.ButtonState.Active, alpha = 1f },
			};
		}

		/// <summary>
		/// A plain Button with the Selected mark added, for buttons that show whether they are
		/// chosen.
		/// </summary>
		static EvleniaButton ToggleButton(GameObject parent, string name, string caption)
		{
			EvleniaButton button = Button(parent, name, caption);
			SelectedMark(button.gameObject);
			return button;
		}

		/// <summary>
		/// Each helper below builds on this, so every part is a named child, and the name is how it
		/// is found.
		/// </summary>
		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static UILabel Label(GameObject parent, string name, string text)
		{
			UILabel label = Child(parent, name).AddComponent<UILabel>();
			label.text = text;
			return label;
		}

		static EvleniaButton Button(GameObject parent, string name, string caption)
		{
			// The caption sits on a child named "Label", so a button named "Sign In Button" has
			// its text at "Sign In Button/Label".
			GameObject go = Child(parent, name);
			EvleniaButton button = go.AddComponent<EvleniaButton>();
			Label(go, "Label", caption);
			return button;
		}

		static UIInput Input(GameObject parent, string name, string placeholder, string functionName, bool password)
		{
			GameObject go = Child(parent, name);
			// Inputs get a collider here so they can take touches.
			go.AddComponent<BoxCollider>();
			UIInput input = go.AddComponent<UIInput>();
			// The label starts with the placeholder as its text.
			input.label = Label(go, "Label", placeholder);
			input.functionName = functionName;
			input.isPassword = password;
			return input;
		}

		/// <summary>An input with the approved, loading and declined marks of InputStatusIcon.</summary>
		static UIInput StatusInput(GameObject parent, string name, string placeholder, string functionName, bool password)
		{
			UIInput input = Input(parent, name, placeholder, functionName, password);
			// The three status sprites are children of the input, next to its "Label".
			InputStatusIcon icon = input.gameObject.AddComponent<InputStatusIcon>();
			icon.approvedSprite = Sprite(input.gameObject, "Approved", "approved");
			icon.loadingSprite = Sprite(input.gameObject, "Loading", "loading");
			icon.declinedSprite = Sprite(input.gameObject, "Declined", "declined");
			return input;
		}

		static UISprite Sprite(GameObject parent, string name, string spriteName)
		{
			UISprite sprite = Child(parent, name).AddComponent<UISprite>();
			// An empty name, as several callers pass, leaves the sprite with no picture until
			// something sets one.
			sprite.spriteName = spriteName;
			return sprite;
		}
	}
}
