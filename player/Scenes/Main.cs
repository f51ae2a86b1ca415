// The "Main" scene (loading, Splash, Title, Player select and their popups) and the prefabs Prefabs/UILoading, Prefabs/ExitPopup(Portrait).
using UnityEngine;

namespace Scenes
{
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
			GameObject gameCircle = Build.Obj("AmazonGameCircleManager");
			Build.Add<GameCircleManager>(gameCircle);
			Build.Add<AmazonGameCircleManager>(gameCircle);
			Build.Add<AssetsManager>(Build.Obj("AssetsManager"));

			GameObject root = Build.UIRoot();

			SceneManager sceneManager = Build.Add<SceneManager>(Build.Obj("SceneManager", root.transform));
			Build.Set(sceneManager, "gameScene", GAME_SCENE.MAIN);

			UIFont normalFont = Resources.Load<UIFont>("Fonts/ReferenceFont-Normal");
			UIFont boldFont = Resources.Load<UIFont>("Fonts/ReferenceFont-Bold");

			// Splash, drawn above Title
			GameObject splash = Scene<SplashScene>("Splash", root, 10);
			Build.Set(splash.GetComponent<SplashScene>(), "referenceNormalFont", normalFont);
			Build.Set(splash.GetComponent<SplashScene>(), "referenceBoldFont", boldFont);
			Sprite(splash, "Logo", "splash_logo", 0, 0);

			// Title
			GameObject title = Scene<TitleScene>("Title", root, 1);
			Sprite(title, "Background", "title_bg", 0, 0);
			UIPlayButton play = Button<UIPlayButton>(title, "PlayButton", 0, -200, "play_button");
			Build.Set(play, "background", play.transform.Find("Background").gameObject);
			Button<UIParentGuideButton>(title, "ParentGuideButton", -560, 340, "parent_guide_button");
			Button<UIInfoButton>(title, "InfoButton", 560, 340, "info_button");
			Button<UIPrivacyButton>(title, "PrivacyButton", 560, -340, "privacy_button");

			// Player select
			GameObject select = Scene<PlayerSelectionScene>("PlayerSelect", root, 2);
			Sprite(select, "Background", "player_select_bg", 0, 0);
			Label(select, "Title", "CHOOSE YOUR NAME", 0, 320);
			for (int i = 0; i < 4; i++)
			{
				UIProfileButton profile = Button<UIProfileButton>(select, "Profile" + (i + 1), -450 + i * 300, 60, "profile_button");
				Build.Set(profile, "buttonIndex", i);
				Build.Set(profile, "pattern", Sprite(profile.gameObject, "Pattern", "profile_pattern", 0, 0));
				Build.Set(profile, "selectedColor", new Color(1f, 0.8f, 0.2f));
				Build.Set(profile, "selectedPatternColor", new Color(1f, 0.6f, 0f));
				Label(profile.gameObject, "Label", string.Empty, 0, -80);
			}
			UIStartButton start = Button<UIStartButton>(select, "StartButton", 200, -250, "start_button");
			Build.Set(start, "background", start.transform.Find("Background").gameObject);
			Button<UIDeleteButton>(select, "DeleteButton", -200, -250, "delete_button");

			// popups
			GameObject profilePopup = Popup<ProfileInputPopup>("ProfilePopup", root, 20, true);
			GameObject profileWindow = profilePopup.transform.Find("Window").gameObject;
			Label(profileWindow, "Title", "TYPE YOUR NAME", 0, 120);
			GameObject input = Build.Obj("Input", profileWindow.transform);
			UIInput uiInput = Build.Add<UIInput>(input);
			uiInput.label = Label(input, "Label", string.Empty, 0, 0);
			Button<UIDoneButton>(profileWindow, "DoneButton", 0, -120, "done_button");

			GameObject areYou = Popup<AreYouPopup>("AreYouPopup", root, 21, false);
			GameObject areYouWindow = areYou.transform.Find("Window").gameObject;
			Label(areYouWindow, "Question", "ARE YOU SURE?", 0, 100);
			Button<UIYesButton>(areYouWindow, "YesButton", -150, -100, "yes_button");
			Button<UINoButton>(areYouWindow, "NoButton", 150, -100, "no_button");

			GameObject guide = Popup<ParentGuidePopup>("ParentGuidePopup", root, 22, true);
			GameObject guideWindow = guide.transform.Find("Window").gameObject;
			Label(guideWindow, "Title", "PARENT GUIDE", 0, 300);
			UILabel paragraph1 = Label(guideWindow, "Paragraph1", "PARENT GUIDE TEXT 1", 0, 150);
			UILabel paragraph2 = Label(guideWindow, "Paragraph2", "PARENT GUIDE TEXT 2", 0, -50);
			Build.Set(guide.GetComponent<ParentGuidePopup>(), "paragraphsToAdjustTextSizeFor", new UILabel[] { paragraph1, paragraph2 });
			Button<UIClosePopup>(guideWindow, "CloseButton", 560, 340, "close_button");

			GameObject credit = Popup<CreditPopup>("CreditPopup", root, 23, true);
			GameObject creditWindow = credit.transform.Find("Window").gameObject;
			GameObject scrollView = Build.Obj("ScrollView", creditWindow.transform);
			Build.Add<UIPanel>(scrollView);
			Build.Add<UIScrollView>(scrollView).movement = UIScrollView.Movement.Vertical;
			GameObject container = Build.Obj("Container", scrollView.transform);
			CreditPopup creditPopup = credit.GetComponent<CreditPopup>();
			creditPopup.font = normalFont;
			creditPopup.titleAtlas = Resources.Load<UIAtlas>("Textures/AtlasRef/UITitleAtlas");
			creditPopup.container = container;
			Button<UIClosePopup>(creditWindow, "CloseButton", 560, 340, "close_button");

			GameObject privacy = Popup<PrivacyPopup>("PrivacyPopup", root, 24, false);
			GameObject privacyWindow = privacy.transform.Find("Window").gameObject;
			Label(privacyWindow, "Title", "PRIVACY", 0, 250);
			Button<UIPrivacyWebButton>(privacyWindow, "PrivacyPolicyButton", 0, 60, "privacy_policy_button");
			Button<UIEulaButton>(privacyWindow, "EulaButton", 0, -100, "eula_button");
			Button<UIClosePopup>(privacyWindow, "CloseButton", 560, 340, "close_button");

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
			GameObject loading = Build.Obj("UILoading");
			Build.Add<LoadingManager>(loading);
			GameObject panelObj = Build.Obj("Panel", loading.transform);
			Build.Add<UIPanel>(panelObj);
			Sprite(panelObj, "Spinner", "loading", 0, 0);
			return loading;
		}

		static GameObject BuildExitPopup(string name)
		{
			GameObject popup = Build.Obj(name);
			popup.layer = LayerMask.NameToLayer("UI");
			UIPanel panel = Build.Add<UIPanel>(popup);
			panel.depth = 100;
			Build.Add<ExitPopup>(popup);
			Sprite(popup, "Background", "exit_bg", 0, 0);
			Label(popup, "Question", "DO YOU WANT TO QUIT?", 0, 100);
			Button<UIYesButton>(popup, "YesButton", -150, -100, "yes_button");
			Button<UINoButton>(popup, "NoButton", 150, -100, "no_button");
			return popup;
		}

		// a scene: a panel with its SceneClass
		static GameObject Scene<T>(string name, GameObject root, int depth) where T : SceneClass
		{
			GameObject scene = Build.Obj(name, root.transform);
			Build.Add<UIPanel>(scene).depth = depth;
			Build.Add<T>(scene);
			return scene;
		}

		// a popup: a panel with its PopupClass and a "Window" child (the part that slides in when isMove)
		static GameObject Popup<T>(string name, GameObject root, int depth, bool isMove) where T : PopupClass
		{
			GameObject popup = Build.Obj(name, root.transform);
			Build.Add<UIPanel>(popup).depth = depth;
			T popupClass = Build.Add<T>(popup);
			GameObject window = Build.Obj("Window", popup.transform);
			Sprite(window, "Background", "popup_bg", 0, 0);
			if (isMove) Build.Set(popupClass, "popups", new GameObject[] { window });
			else Build.Set(popupClass, "popups", new GameObject[0]);
			return popup;
		}

		// a button: sprite, UIButton, UIButtonScale, a collider and its receiver; "Background" child for the pulse
		static T Button<T>(GameObject parent, string name, float x, float y, string sprite) where T : UIButtonReceiver
		{
			GameObject button = Build.Obj(name, parent.transform);
			button.transform.localPosition = new Vector3(x, y, 0f);
			UISprite uiSprite = Build.Add<UISprite>(button);
			uiSprite.spriteName = sprite;
			uiSprite.width = 200;
			uiSprite.height = 100;
			Build.Add<UIButton>(button);
			Build.Add<UIButtonScale>(button);
			Build.Box(button, 200, 100);
			Sprite(button, "Background", sprite + "_bg", 0, 0);
			return Build.Add<T>(button);
		}

		static UISprite Sprite(GameObject parent, string name, string sprite, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			UISprite uiSprite = Build.Add<UISprite>(obj);
			uiSprite.spriteName = sprite;
			return uiSprite;
		}

		// a label showing the text of a localisation key
		static UILabel Label(GameObject parent, string name, string key, float x, float y)
		{
			GameObject obj = Build.Obj(name, parent.transform);
			obj.transform.localPosition = new Vector3(x, y, 0f);
			UILabel label = Build.Add<UILabel>(obj);
			label.text = Localization.Localize(key);
			return label;
		}
	}
}
