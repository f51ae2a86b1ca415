// The "Main" scene (loading, Splash, Title, Player select and their popups) and the prefabs Prefabs/UILoading, Prefabs/ExitPopup(Portrait).
using UnityEngine;

namespace Scenes
{
	/// <summary>
	/// Builds the first scene entirely in code and registers the loading and exit-popup prefabs
	/// under resource paths.
	/// </summary>
	public static class Main
	{
		public static void Register()
		{
			Engine.RegisterScene("Main", BuildMain);
			Engine.RegisterPrefab("Prefabs/UILoading", BuildLoading);
			Engine.RegisterPrefab("Prefabs/ExitPopup", () => BuildExitPopup("ExitPopup"));
			Engine.RegisterPrefab("Prefabs/ExitPopupPortrait", () => BuildExitPopup("ExitPopupPortrait"));
		}

		static void BuildMain()
		{
			// managers first: the bridge wakes before the Kindle check of the GameCircle manager
			Build.Add<AndroidBridgeManager>(Build.Obj("AndroidBridgeManager"));
			// Both GameCircleManager and AmazonGameCircleManager share one object.
			GameObject gameCircle = Build.Obj("AmazonGameCircleManager");
			Build.Add<GameCircleManager>(gameCircle);
			Build.Add<AmazonGameCircleManager>(gameCircle);
			// The managers sit at scene root, outside the UI root, while SceneManager is parented
			// under it.
			Build.Add<AssetsManager>(Build.Obj("AssetsManager"));

			GameObject root = Build.UIRoot();

			SceneManager sceneManager = Build.Add<SceneManager>(Build.Obj("SceneManager", root.transform));
			Build.Set(sceneManager, "gameScene", GAME_SCENE.MAIN);

			// The fonts are loaded once and shared by SplashScene and CreditPopup.
			UIFont normalFont = Resources.Load<UIFont>("Fonts/ReferenceFont-Normal");
			UIFont boldFont = Resources.Load<UIFont>("Fonts/ReferenceFont-Bold");

			// Splash, drawn above Title
			GameObject splash = Build.Scene<SplashScene>("Splash", root, 10);
			Build.Set(splash.GetComponent<SplashScene>(), "referenceNormalFont", normalFont);
			Build.Set(splash.GetComponent<SplashScene>(), "referenceBoldFont", boldFont);
			Build.Sprite(splash, "Logo", "splash_logo", 0, 0);

			// Title
			GameObject title = Build.Scene<TitleScene>("Title", root, 1);
			Build.Sprite(title, "Background", "title_bg", 0, 0);
			// The play button is kept for TitleTutorial below, and the start button is kept for
			// PlayerSelectTutorial.
			UIPlayButton play = Build.Button<UIPlayButton>(title, "PlayButton", 0, -200, "play_button", 200, 100, "Background");
			Build.Button<UIParentGuideButton>(title, "ParentGuideButton", -560, 340, "parent_guide_button", 200, 100, "Background");
			Build.Button<UIInfoButton>(title, "InfoButton", 560, 340, "info_button", 200, 100, "Background");
			Build.Button<UIPrivacyButton>(title, "PrivacyButton", 560, -340, "privacy_button", 200, 100, "Background");

			// Player select
			GameObject select = Build.Scene<PlayerSelectionScene>("PlayerSelect", root, 2);
			Build.Sprite(select, "Background", "player_select_bg", 0, 0);
			Build.Label(select, "Title", Localization.Localize("CHOOSE YOUR NAME"), 0, 320);
			// Four profiles at x = -450, -150, 150 and 450 (step 300), with buttonIndex 0 to 3.
			// Each gets an empty label at -80 under it.
			for (int i = 0; i < 4; i++)
			{
				UIProfileButton profile = Build.Button<UIProfileButton>(select, "Profile" + (i + 1), -450 + i * 300, 60, "profile_button", 200, 100, "Background");
				Build.Set(profile, "buttonIndex", i);
				Build.Set(profile, "pattern", Build.Sprite(profile.gameObject, "Pattern", "profile_pattern", 0, 0));
				Build.Set(profile, "selectedColor", new Color(1f, 0.8f, 0.2f));
				Build.Set(profile, "selectedPatternColor", new Color(1f, 0.6f, 0f));
				Build.Label(profile.gameObject, "Label", string.Empty, 0, -80);
			}
			UIStartButton start = Build.Button<UIStartButton>(select, "StartButton", 200, -250, "start_button", 200, 100, "Background");
			Build.Button<UIDeleteButton>(select, "DeleteButton", -200, -250, "delete_button", 200, 100, "Background");

			// popups
			GameObject profilePopup = Build.Popup<ProfileInputPopup>("ProfilePopup", root, 20, true);
			GameObject profileWindow = profilePopup.transform.Find("Window").gameObject;
			Build.Label(profileWindow, "Title", Localization.Localize("TYPE YOUR NAME"), 0, 120);
			GameObject input = Build.Obj("Input", profileWindow.transform);
			UIInput uiInput = Build.Add<UIInput>(input);
			uiInput.label = Build.Label(input, "Label", string.Empty, 0, 0);
			Build.Button<UIDoneButton>(profileWindow, "DoneButton", 0, -120, "done_button", 200, 100, "Background");

			GameObject areYou = Build.Popup<AreYouPopup>("AreYouPopup", root, 21, false);
			GameObject areYouWindow = areYou.transform.Find("Window").gameObject;
			Build.Label(areYouWindow, "Question", Localization.Localize("ARE YOU SURE?"), 0, 100);
			Build.Button<UIYesButton>(areYouWindow, "YesButton", -150, -100, "yes_button", 200, 100, "Background");
			Build.Button<UINoButton>(areYouWindow, "NoButton", 150, -100, "no_button", 200, 100, "Background");

			GameObject guide = Build.Popup<ParentGuidePopup>("ParentGuidePopup", root, 22, true);
			GameObject guideWindow = guide.transform.Find("Window").gameObject;
			Build.Label(guideWindow, "Title", Localization.Localize("PARENT GUIDE"), 0, 300);
			UILabel paragraph1 = Build.Label(guideWindow, "Paragraph1", Localization.Localize("PARENT GUIDE TEXT 1"), 0, 150);
			UILabel paragraph2 = Build.Label(guideWindow, "Paragraph2", Localization.Localize("PARENT GUIDE TEXT 2"), 0, -50);
			// The parent guide popup receives both paragraph labels in an array.
			Build.Set(guide.GetComponent<ParentGuidePopup>(), "paragraphsToAdjustTextSizeFor", new UILabel[] { paragraph1, paragraph2 });
			Build.Button<UIClosePopup>(guideWindow, "CloseButton", 560, 340, "close_button", 200, 100, "Background");

			GameObject credit = Build.Popup<CreditPopup>("CreditPopup", root, 23, true);
			GameObject creditWindow = credit.transform.Find("Window").gameObject;
			GameObject scrollView = Build.Obj("ScrollView", creditWindow.transform);
			Build.Add<UIPanel>(scrollView);
			// The scroll view moves vertically only. Its "Container" child is handed to
			// CreditPopup, along with the normal font and a title atlas.
			Build.Add<UIScrollView>(scrollView).movement = UIScrollView.Movement.Vertical;
			GameObject container = Build.Obj("Container", scrollView.transform);
			CreditPopup creditPopup = credit.GetComponent<CreditPopup>();
			creditPopup.font = normalFont;
			creditPopup.titleAtlas = Resources.Load<UIAtlas>("Textures/AtlasRef/UITitleAtlas");
			creditPopup.container = container;
			Build.Button<UIClosePopup>(creditWindow, "CloseButton", 560, 340, "close_button", 200, 100, "Background");

			// The privacy popup holds two link buttons and a close button at the same corner as
			// the other popups.
			GameObject privacy = Build.Popup<PrivacyPopup>("PrivacyPopup", root, 24, false);
			GameObject privacyWindow = privacy.transform.Find("Window").gameObject;
			Build.Label(privacyWindow, "Title", Localization.Localize("PRIVACY"), 0, 250);
			Build.Button<UIPrivacyWebButton>(privacyWindow, "PrivacyPolicyButton", 0, 60, "privacy_policy_button", 200, 100, "Background");
			Build.Button<UIEulaButton>(privacyWindow, "EulaButton", 0, -100, "eula_button", 200, 100, "Background");
			Build.Button<UIClosePopup>(privacyWindow, "CloseButton", 560, 340, "close_button", 200, 100, "Background");

			// tutorials
			GameObject tutorials = Build.Obj("TutorialManager");
			Build.Add<TutorialManager>(tutorials);
			TitleTutorial titleTutorial = Build.Add<TitleTutorial>(Build.Obj("TitleTutorial", tutorials.transform));
			titleTutorial.type = TUTORIAL.TITLE;
			titleTutorial.playButton = play;
			PlayerSelectTutorial selectTutorial = Build.Add<PlayerSelectTutorial>(Build.Obj("PlayerSelectTutorial", tutorials.transform));
			selectTutorial.type = TUTORIAL.PLAYER_SELECT;
			selectTutorial.startButton = start;
		}

		static GameObject BuildLoading()
		{
			// The loading prefab is a LoadingManager with a panel holding one "loading" spinner
			// sprite.
			GameObject loading = Build.Obj("UILoading");
			Build.Add<LoadingManager>(loading);
			GameObject panelObj = Build.Obj("Panel", loading.transform);
			Build.Add<UIPanel>(panelObj);
			Build.Sprite(panelObj, "Spinner", "loading", 0, 0);
			return loading;
		}

		/// <summary>
		/// Both exit-popup prefabs come from this one builder and differ only by name. Each is on
		/// the UI layer, with a panel at depth 100, and its yes and no buttons sit at the same
		/// places as in AreYouPopup.
		/// </summary>
		static GameObject BuildExitPopup(string name)
		{
			GameObject popup = Build.Obj(name);
			popup.layer = LayerMask.NameToLayer("UI");
			UIPanel panel = Build.Add<UIPanel>(popup);
			panel.depth = 100;
			Build.Add<ExitPopup>(popup);
			Build.Sprite(popup, "Background", "exit_bg", 0, 0);
			Build.Label(popup, "Question", Localization.Localize("DO YOU WANT TO QUIT?"), 0, 100);
			Build.Button<UIYesButton>(popup, "YesButton", -150, -100, "yes_button", 200, 100, "Background");
			Build.Button<UINoButton>(popup, "NoButton", 150, -100, "no_button", 200, 100, "Background");
			return popup;
		}
	}
}
