/*
 * Runs a pinball-style drop puzzle. A character drops a ball through a level of rotatable paddles,
 * rocks and spikes toward a crater, and a ball that lands in the crater launches a monster up into
 * a space view. Awake picks assets by screen resolution, then rotates the scene and gravity. Start
 * reads saved progress, loads a level plist and starts StartLevel, which waits on pathGenerated
 * before scrolling down. A hint path is recorded by dropping an invisible ball with every paddle
 * snapped to its correct direction, while FixedUpdate places star dots until PathFinished sets
 * pathGenerated. The static entry points (TotalMiss, BallInCrater, RecoverBall, PathFinished)
 * drive retries, hints and launches through the shared Instance, which must be set by Awake first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlistCS;

namespace PurplePlanet
{
    public class PurplePlanetGame : MonoBehaviour
    {
        /// <summary>
        /// Singleton set in Awake and cleared in OnDestroy; every static member dereferences it, so
        /// calling one while no instance is alive throws a NullReferenceException.
        /// </summary>
        public static PurplePlanetGame Instance = null;

        /// <summary>
        /// One entry is picked at random in BallInCrater as the monster launch noise.
        /// </summary>
        public static string[] MonsterSounds = new string[] { "GBW_PP_09", "GBW_PP_10", "GBW_PP_30", "GBW_PP_31", "GBW_PP_32", "GBW_PP_33", "GBW_PP_34", "GBW_PP_35" };
        /// <summary>
        /// Scroll tweens divide the 960-unit view height by a multiple of this speed: the drop-view
        /// scroll takes 960 / (208.333 × 0.75) = 6.144 s and the launch scroll takes 960 / (208.333
        /// × 2) = 2.304 s.
        /// </summary>
        public static float SCROLL_DIST_PER_SECOND = 208.33333f;

        /// <summary>
        /// Static and set to true by Awake before Start runs, so the flipped branches in Start, the
        /// scroll tweens and DropBall are the ones taken unless something resets it. It decides the
        /// sign of every scroll offset and the 90 versus 270 degree UI rotation.
        /// </summary>
        public static bool compensateForFlippedPortrait = false;

        [SerializeField]
        private UITexture whiteoutTexture;

        /// <summary>
        /// Faded in and out six times by BlinkCraterHighlightRoutine after the second miss on a
        /// level.
        /// </summary>
        public UISprite craterHighlight;

        /// <summary>
        /// Parent of the paddles, rocks, spikes, hint dots and the live ball; LoadLevelData
        /// destroys all its children, so perfectPath can hold destroyed dots until it is cleared.
        /// </summary>
        public GameObject levelObjectsContainer;

        /// <summary>
        /// Holds only the invisible path-generator ball, which keeps it out of the per-level wipe
        /// of levelObjectsContainer.
        /// </summary>
        public GameObject ballContainer;

        public SkeletonAnimation pritevioAnimation;
        public DepthAdjustment pritevioAnimationDepthAdjustment;
        /// <summary>
        /// Shares the main skeleton data and is drawn only during a drop, to show the front half of
        /// the drop animation over the ball.
        /// </summary>
        public SkeletonAnimation pritevioForegroundAnimation;
        public DepthAdjustment pritevioForegroundAnimationDepthAdjustment;
        public SkeletonAnimation monsterAnimation;
        public DepthAdjustment monsterAnimationDepthAdjustment;

        public GameObject pathStarPrefab;

        public GameObject ballPrefab;

        public GameObject paddlePrefab;

        public GameObject rockPrefab;

        public GameObject spikePrefab;

        /// <summary>
        /// Level 0 is the tutorial. Played levels run from 1 to 20, and NextLevel wraps 21 back to
        /// 1.
        /// </summary>
        public int currentLevel = 0;

        /// <summary>
        /// Misses on the current level, reset by LoadLevelData. In TotalMissRoutine, 1 plays a hint
        /// line, 2 adds the crater blink, and 3 or more calls ShowAnswer.
        /// </summary>
        private int numWrong = 0;

        public Transform ballStartPositionObject;

        public static int CurrentLevel { get { return Instance.currentLevel; } }

        /// <summary>
        /// Monsters launched this session, reset to 0 in Start and incremented by BallInCrater
        /// except on level 0. It selects the monster skin, and when it reaches 3, NextLevel marks
        /// the game complete.
        /// </summary>
        public static int NumLaunched { get; set; }

        /// <summary>
        /// SkipTutorial reads this state and does nothing while a launch is pending or running.
        /// </summary>
        private DropState dropState = DropState.WAIT_FOR_DROP;

        /// <summary>
        /// False makes PlayLevel run the tutorial intro. True makes LoadLevelData turn a request
        /// for level 0 into level 1.
        /// </summary>
        private bool shownIntro = false;

        /// <summary>
        /// Guards DropBall so it acts once per ball. LoadLevelData and DropBall set it to true, and
        /// only WaitForBallDrop clears it, once the catch animation reaches the ball-holding idle.
        /// </summary>
        private bool ballDropped = false;

        private Vector2 startingSpaceMonsterPos;

        /// <summary>
        /// Start moves this wall up by ScreenWidth − 960, so the space view's top edge follows a
        /// wider screen.
        /// </summary>
        public Transform spaceViewTopWall;
        public Transform spaceViewBottomWall;

        public UITexture dropViewBackgroundTexture;
        public UITexture spaceViewBackgroundTexture;

        public UIAtlas referenceAtlas;
        public UIAtlas referenceBackgroundAtlas;

        public UIRoot uiRoot;

        public static bool IsTablet { get; set; }
        /// <summary>
        /// True when either screen dimension is at least 1920 pixels; it selects the RD atlases and
        /// ipadhd skeletons in Awake.
        /// </summary>
        public static bool IsRD { get; set; }

        /// <summary>
        /// NGUI virtual width, computed as the pixel size adjustment times Screen.width and
        /// overridden to 1066.667 on one device. The 960-wide play field is centred with
        /// (ScreenWidth − 960) / 2; for example, 1066.667 gives a 53.33 offset.
        /// </summary>
        private float ScreenWidth { get; set; }

        /// <summary>
        /// Set by NextLevel on the third launch and consumed by NextLevelScrollDown, which then
        /// awards stars instead of scrolling.
        /// </summary>
        private bool gameIsCompleted = false;
        /// <summary>
        /// Set by GotToSpace and cleared by PathFinished.
        /// </summary>
        private bool levelIsCompleted = false;

        /// <summary>
        /// True from the start of the tutorial intro until the next PlayLevel. While set, reminders
        /// are not restarted by drops, Pritevio_G1 is queued after a drop, and NextLevel scrolls
        /// down by itself after 0.25 s.
        /// </summary>
        private bool fromTutorial = false;

        /// <summary>
        /// Non-null only while a hint path is being recorded; FixedUpdate samples its position.
        /// </summary>
        private Transform pathBall = null;
        /// <summary>
        /// False while a hint path is pending. PathFinished sets it, and StartLevel and
        /// LoadLevelDataHintRountine poll it.
        /// </summary>
        private bool pathGenerated = false;

        /// <summary>
        /// When this is set, Update reloads the current level by lowering the index and calling
        /// NextLevel, which raises it again.
        /// </summary>
        public bool loadCurrentLevel = false;

        /// <summary>
        /// Deferred request, handled in Update, to destroy every hint dot.
        /// </summary>
        public bool clearPathDots = false;

        /// <summary>
        /// Minimum spacing between recorded hint dots, in container-local units.
        /// </summary>
        public float pathDotDist;

        private int DEFAULT_LAYER;
        private int UI_LAYER;

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// pathGenerated is reset before the coroutine starts, so anything polling it waits for the
        /// new path rather than the previous one. The coroutine is started by name, so
        /// StopAllCoroutines in SkipTutorial or a menu button can end it.
        /// </summary>
        public void CreateHintPath()
        {
            pathGenerated = false;
            StartCoroutine("CreateHintPathRoutine");
        }

		/// <summary>
		/// Hint dots in the order they were recorded; each dot is named with its index, and
		/// GuideDots and AnswerRun index into this list.
		/// </summary>
		public List<GameObject> perfectPath = new List<GameObject>();
		private Vector3 previousPathBallLocation = Vector3.zero;

		/// <summary>
		/// Reverses CreateBall's slow motion: world time goes back to 1 and the skeletons drop to
		/// 0.4. The product of the two scales is 0.4 in both states, so the character animation
		/// keeps the same pace while physics speed changes.
		/// </summary>
		public static void PathFinished()
        {
            Time.timeScale = 1f;
            Instance.pritevioAnimation.timeScale = 0.4f;
            Instance.pritevioForegroundAnimation.timeScale = 0.4f;
            Instance.monsterAnimation.timeScale = 0.4f;
            Instance.pathGenerated = true;
            if (Instance.levelIsCompleted)
            {
                Instance.levelIsCompleted = false;
            }
        }
        /// <summary>
        /// Records the hint path. It clears the old dots, snaps every paddle to its correct
        /// direction, drops a transparent ball from the start point with the first dot there, and
        /// yields until pathGenerated is set. It then removes the generator and puts the paddles
        /// back where the player left them.
        /// </summary>
        public IEnumerator CreateHintPathRoutine()
        {
            foreach (GameObject pathDot in perfectPath)
            {
                Destroy(pathDot);
            }
            perfectPath.Clear();
            // NextLevel sets this flag just before starting this routine; clearing it here stops
            // Update from destroying the fresh first dot on the next frame.
            clearPathDots = false;

            // The generator ball is a real physics ball, so the paddles must be in their solution
            // positions for the recorded path to show the correct route.
            foreach(Paddle paddle in levelPaddles)
            {
                paddle.SnapToCorrect(true);
            }

            // Alpha 0 hides the generator ball, but it still collides, which is how FixedUpdate
            // can trace its path.
            pathBall = NGUITools.AddChild(ballContainer, ballPrefab).transform;
            pathBall.name = "PATH GENERATOR";
            pathBall.localPosition = ballStartPos;
            pathBall.GetComponent<UISprite>().alpha = 0f;
            previousPathBallLocation = pathBall.localPosition;
            GameObject dot = NGUITools.AddChild(levelObjectsContainer, pathStarPrefab);
            dot.name = perfectPath.Count.ToString();
            dot.transform.localPosition = previousPathBallLocation;
            perfectPath.Add(dot);

            while(!pathGenerated)
            {
                yield return null;
            }

            // The dots are kept. Only the generator ball and the temporary paddle poses are
            // undone.
            NGUITools.Destroy(pathBall.gameObject);

            foreach(Paddle paddle in levelPaddles)
            {
                paddle.Reset();
            }

            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Runs every fixed step (0.0016666 s while enabled). It drops a dot whenever the generator
        /// ball has moved at least pathDotDist since the last dot, comparing squared distances so
        /// no square root is needed. For example, with pathDotDist 20 the threshold is 400, and a
        /// move of (12, 16) gives 144 + 256 = 400, so a dot is placed.
        /// </summary>
        public void FixedUpdate()
        {
            if(!pathGenerated && pathBall != null)
            {
                Vector3 distV = pathBall.localPosition;
                distV.x -= previousPathBallLocation.x;
                distV.y -= previousPathBallLocation.y;

                float dist = distV.x * distV.x + distV.y * distV.y;

                if (dist >= pathDotDist * pathDotDist)
                {
                    previousPathBallLocation = pathBall.localPosition;
                    GameObject dot = NGUITools.AddChild(levelObjectsContainer, pathStarPrefab);
                    dot.name = perfectPath.Count.ToString();
                    dot.transform.localPosition = previousPathBallLocation;
                    perfectPath.Add(dot);
                }
            }

			// Once more than 200 dots exist, the path is declared finished regardless, which caps
			// the dot count and releases every routine waiting on pathGenerated.
			if (pathBall != null && perfectPath.Count > 200) {
				PathFinished();
			}
        }

        public static bool LoadCurrentLevel { get { return Instance.loadCurrentLevel; } set { Instance.loadCurrentLevel = value; } }

        /// <summary>
        /// Fixed physics step used while this game is enabled: 1 / 0.0016666 is about 600 steps per
        /// second.
        /// </summary>
        private float STATIC_TIME_STEP = 0.0016666f;
        /// <summary>
        /// Scale from plist X units to local units, also applied to gravity in Awake. PP_MODY
        /// (30/64 = 0.46875) is the matching Y scale.
        /// </summary>
        private float PP_MOD = 0.44326243f;
        private float PP_MODY = 30f / 64f;
        /// <summary>
        /// Plist X origin subtracted before scaling; Pritevio's X also subtracts a further 90.
        /// </summary>
        private float leftStart = 41f;
        private float _scale = 1f;

        /// <summary>
        /// Global physics settings captured in OnEnable and restored in OnDisable, since the
        /// changes here apply project-wide.
        /// </summary>
        private float startingFixedDeltaTime;
        private int startingVelocityIterations;
        private int startingPositionIterations;

        /// <summary>
        /// Subscribes to minigame buttons and overrides global physics. Velocity iterations go to 8
        /// and position iterations to 1, alongside the small fixed step.
        /// </summary>
        private void OnEnable()
        {
            UIButtonReceiver.onClickButton += OnClickButton;

            startingFixedDeltaTime = Time.fixedDeltaTime;
            Time.fixedDeltaTime = STATIC_TIME_STEP;
            startingVelocityIterations = Physics2D.velocityIterations;
            Physics2D.velocityIterations = 8;
            startingPositionIterations = Physics2D.positionIterations;
            Physics2D.positionIterations = 1;

            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        /// <summary>
        /// Captured in Awake before the gravity rewrite, and put back in OnDisable.
        /// </summary>
        Vector2 startingGravity;

        /// <summary>
        /// Undoes every global change made in Awake and OnEnable: button handler, gravity, time
        /// step, solver iterations, time scale, atlas replacements, loaded background textures and
        /// orientation flags.
        /// </summary>
        private void OnDisable()
        {
            UIButtonReceiver.onClickButton -= OnClickButton;
            Physics2D.gravity = startingGravity;
            Time.fixedDeltaTime = startingFixedDeltaTime;
            Physics2D.velocityIterations = startingVelocityIterations;
            Physics2D.positionIterations = startingPositionIterations;
            Time.timeScale = 1f;

            if (referenceAtlas.replacement != null)
            {
                referenceAtlas.replacement = null;
                referenceAtlas.spriteMaterial = null;
            }
            if (referenceBackgroundAtlas.replacement != null)
            {
                referenceBackgroundAtlas.replacement = null;
                referenceBackgroundAtlas.spriteMaterial = null;
            }
            Resources.UnloadAsset(dropViewBackgroundTexture.mainTexture);
            dropViewBackgroundTexture.mainTexture = null;

            Resources.UnloadAsset(spaceViewBackgroundTexture.mainTexture);
            spaceViewBackgroundTexture.mainTexture = null;

            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;
        }

        /// <summary>
        /// Close, map and backpack only cover the screen, show loading, stop every coroutine and
        /// clear audio; leaving the scene is not handled here. Done and play-again both continue
        /// with NextLevelScrollDown.
        /// </summary>
        private void OnClickButton(MINIGAME_BUTTON button)
        {
            switch (button)
            {
                case MINIGAME_BUTTON.CLOSE:
                case MINIGAME_BUTTON.MAP:
                case MINIGAME_BUTTON.BACKPACK:
                    Debug.Log("Click Close/Backpack/Map Button");

                    whiteoutTexture.enabled = true;

                    LoadingManager.Instance.ShowLoading();
                    StopAllCoroutines();

                    AudioManager.ClearAudio();
                    break;
                case MINIGAME_BUTTON.DONE:
                    Debug.Log("Click Done Button");
                    NextLevelScrollDown();
                    break;
                case MINIGAME_BUTTON.PLAY_AGAIN:
                    Debug.Log("Click Playagain Button");
                    NextLevelScrollDown();
                    break;
            }
        }

        /// <summary>
        /// Moves Pritevio and every paddle between the Default and UI layers. LoadLevelData passes
        /// true only for level 0, so the tutorial level's paddles and character sit on Default.
        /// </summary>
        public void IgnoreTouches(bool ignore)
        {
            if (ignore)
            {
                pritevioAnimation.gameObject.layer = DEFAULT_LAYER;
                foreach (Paddle p in levelPaddles)
                {
                    p.gameObject.layer = DEFAULT_LAYER;
                }
            }
            else
            {
                pritevioAnimation.gameObject.layer = UI_LAYER;
                foreach (Paddle p in levelPaddles)
                {
                    p.gameObject.layer = UI_LAYER;
                }
            }
        }

        public void Update()
        {
            // Reloads the same level through NextLevel's saving and hint-path steps. For example,
            // 5 becomes 4, and NextLevel raises it back to 5.
            if(loadCurrentLevel)
            {
                --currentLevel;
                NextLevel();
                loadCurrentLevel = false;
            }

            if(clearPathDots)
            {
                foreach(GameObject d in perfectPath)
                {
                    Destroy(d.gameObject);
                }
                perfectPath.Clear();

                clearPathDots = false;
            }
        }

        bool destroyWhiteout = true;
        /// <summary>
        /// One-shot: the whiteout and loading screen stay up only until the first LateUpdate after
        /// the scene starts.
        /// </summary>
        private void LateUpdate()
        {
            if (destroyWhiteout)
            {
                whiteoutTexture.enabled = false;
                LoadingManager.Instance.HideLoading();
                destroyWhiteout = false;
            }
        }

        /// <summary>
        /// Waits for the shared minigame UI by polling each frame for its clone name. It hides the
        /// UI container while re-laying it out for the rotated scene, then shows it again after two
        /// more frames. FindChild results are dereferenced directly, so all four anchors must
        /// exist.
        /// </summary>
        private IEnumerator WaitForMiniGameUI()
        {
            GameObject minigameUI = GameObject.Find("MiniGameUI(Clone)");

            while (minigameUI == null)
            {
                minigameUI = GameObject.Find("MiniGameUI(Clone)");
                yield return null;
            }
            RendererDepthContainer fiestaTrioContainer = minigameUI.GetComponentInChildren<RendererDepthContainer>();
            fiestaTrioContainer.alpha = 0f;

            yield return null;

            // Recomputed one frame later, after the first Awake value, before it sizes the clip
            // region.
            ScreenWidth = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width;

            UIPanel minigameUIPanel = minigameUI.GetComponent<UIPanel>();
            minigameUIPanel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
            // Clip region centred at 0 with width manualHeight and height ScreenWidth; the two are
            // swapped because the UI is then rotated by 90 or 270 degrees.
            minigameUIPanel.baseClipRegion = new Vector4(0f, 0f, uiRoot.manualHeight, ScreenWidth);

            if(DeviceInfo.SHARE.IsNabiJR())
            {
                ScreenWidth = 1066.667f;
            }

            if (compensateForFlippedPortrait)
            {
                minigameUI.transform.SetRotationEulerAngles(new Vector3(0f, 0f, 90f));
            }
            else
            {
                minigameUI.transform.SetRotationEulerAngles(new Vector3(0f, 0f, 270f));
            }

            // Each anchor is re-targeted at the rotated UI object, so it lays out against that
            // object.
            UIAnchor minigameUIAnchor = minigameUI.transform.FindChild("AnchorBottomRight").GetComponent<UIAnchor>();
            minigameUIAnchor.container = minigameUI;
            minigameUIAnchor = minigameUI.transform.FindChild("AnchorCenter").GetComponent<UIAnchor>();
            minigameUIAnchor.container = minigameUI;
            minigameUIAnchor = minigameUI.transform.FindChild("AnchorTopLeft").GetComponent<UIAnchor>();
            minigameUIAnchor.container = minigameUI;
            minigameUIAnchor = minigameUI.transform.FindChild("AnchorTopRight").GetComponent<UIAnchor>();
            minigameUIAnchor.container = minigameUI;
            yield return SceneManager.Instance.sync();
            yield return null;
            fiestaTrioContainer.alpha = 1f;
        }

        /// <summary>
        /// Sets the singleton and layer ids, then loads resolution-specific atlases and skeletons.
        /// It orders the two Pritevio layers and the monster, rewrites gravity for the rotated
        /// scene, and starts the UI re-layout.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            DEFAULT_LAYER = LayerMask.NameToLayer("Default");
            UI_LAYER = LayerMask.NameToLayer("UI");

            ScreenWidth = UIRoot.GetPixelSizeAdjustment(uiRoot.gameObject) * Screen.width;
            
            IsTablet = AndroidPhoneOrTablet.IsDeviceAKindle() ? true : AndroidPhoneOrTablet.IsDeviceATablet();
            IsRD = (Screen.width >= 1920 || Screen.height >= 1920) ? true : false;

            string landscapeRatio = IsRD ? "RD" : "HD";

            // The replacement path is the atlas name with "_Reference" removed, plus "_Tablet_"
            // and RD or HD, inside the matching folder. The result goes through "as GameObject"
            // and is dereferenced directly, so a missing resource throws here.
            referenceAtlas.replacement = (Resources.Load("Minigames/PurplePinball/Atlases/" + landscapeRatio + "/" + referenceAtlas.name.Replace("_Reference", string.Empty) + "_Tablet_" + landscapeRatio) as GameObject).GetComponent<UIAtlas>();
            referenceBackgroundAtlas.replacement = (Resources.Load("Minigames/PurplePinball/Atlases/" + landscapeRatio + "/" + referenceBackgroundAtlas.name.Replace("_Reference", string.Empty) + "_" + landscapeRatio) as GameObject).GetComponent<UIAtlas>();

            // Background textures always come from the HD folder; the RD/HD choice is restored
            // afterwards.
            landscapeRatio = "HD";

            dropViewBackgroundTexture.mainTexture = Resources.Load("Minigames/PurplePinball/Atlases/" + landscapeRatio + "/" + "BG_purple_planet_bottom") as Texture2D;
            spaceViewBackgroundTexture.mainTexture = Resources.Load("Minigames/PurplePinball/Atlases/" + landscapeRatio + "/" + "BG_purple_planet_top") as Texture2D;

            landscapeRatio = IsRD ? "RD" : "HD";

            if (IsRD)
            {
                pritevioAnimation.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Pritevio_Skeleton_Purple_Planet_ipadhd SkeletonData") as SkeletonDataAsset;
                monsterAnimation.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Twighlight_Purple_Planet_ipadhd SkeletonData") as SkeletonDataAsset;
            }
            else
            {
                pritevioAnimation.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Pritevio_Skeleton_Purple_Planet_hd SkeletonData") as SkeletonDataAsset;
                monsterAnimation.skeletonDataAsset = Resources.Load("Minigames/PurplePinball/SkeletonData/Twighlight_Purple_Planet_hd SkeletonData") as SkeletonDataAsset;
            }

            pritevioForegroundAnimation.skeletonDataAsset = pritevioAnimation.skeletonDataAsset;

            pritevioAnimation.Initialize();
            pritevioForegroundAnimation.Initialize();
            monsterAnimation.Initialize();
            pritevioAnimationDepthAdjustment.Initialize();
            pritevioForegroundAnimationDepthAdjustment.Initialize();
            monsterAnimationDepthAdjustment.Initialize();
            // Back layer at −2 and front layer at −1, so the foreground copy draws over the main
            // one. The monster gets a fixed render queue of 4999.
            pritevioAnimationDepthAdjustment.UpdateDepth(-2);
            pritevioForegroundAnimationDepthAdjustment.UpdateDepth(-1);
            monsterAnimationDepthAdjustment.SetDefaultQueue(4999);

            pritevioForegroundAnimation.renderer.enabled = false;

            // Swaps the gravity components, scales them by PP_MOD and then negates them. With
            // gravity (0, −9.81), this gives (−4.35, 0) and then (4.35, 0). Rotating the root by
            // 90° maps the level's local down (0, −1) onto world (1, 0), so balls still fall
            // toward the level's bottom.
            startingGravity = Physics2D.gravity;
            Physics2D.gravity = new Vector2(startingGravity.y, startingGravity.x) * PP_MOD;

            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToLandscapeLeft = true;

            compensateForFlippedPortrait = true;
            transform.SetRotationEulerAngles(new Vector3(0f, 0f, 90f));

            Physics2D.gravity *= -1f;

            StartCoroutine("WaitForMiniGameUI");
        }

        /// <summary>
        /// Started by name so DropBall can stop it. It keeps the lip-flap loop running while any
        /// voice line plays, checking once per frame, then picks the idle that matches whether the
        /// ball is held.
        /// </summary>
        public IEnumerator IdleAfterDoneTalking()
        {
            PritevioLipFlap();
			while (AudioManager.IsPlaying(SoundType.VO)) {
				yield return new WaitForEndOfFrame ();
			}
            PritevioProperIdle();
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Places the root on the space view first: local X is 960 plus the centring offset, minus
        /// 3. For ScreenWidth 1066.667 that is 960 + 53.33 − 3 = 1010.33. IntroScrollDown then
        /// scrolls down to the drop view.
        /// </summary>
        void Start()
        {
            _scale = 1f;

            if (DeviceInfo.SHARE.IsNabiJR())
            {
                ScreenWidth = 1066.667f;
            }

            if (compensateForFlippedPortrait)
            {
                transform.SetLocalX(960f * _scale);
                transform.ShiftLocalX((ScreenWidth - 960f * _scale) / 2f - 3f);
                spaceViewTopWall.ShiftLocalY((ScreenWidth - 960f * _scale));
            }
            else
            {
                transform.ShiftLocalX(-((ScreenWidth - 960f * _scale) / 2f) + 3f);
                spaceViewTopWall.ShiftLocalY((ScreenWidth - 960f * _scale));
            }

            AudioManager.PlayLoop("purple planet theme loop", SoundType.MUSIC, 0.5f);

            // Each session starts with no launches, and COLOR_SPACE_FRIEND is saved as "0".
            NumLaunched = 0;
            Constants.CurrentUserData().purplePlanetData["COLOR_SPACE_FRIEND"] = "0";

            // A missing key counts as a first visit. The stored value is the string "false", read
            // back with bool.Parse.
            bool FIRST_TIME = Constants.CurrentUserData().purplePlanetData.ContainsKey("PP FIRST TIME") ? bool.Parse(Constants.CurrentUserData().purplePlanetData["PP FIRST TIME"]) : true;
            if (FIRST_TIME)
            {
                Constants.CurrentUserData().purplePlanetData["PP FIRST TIME"] = "false";
            }

            // Saved progress is read with int.Parse, so a non-numeric value throws; a missing key
            // means level 0.
            currentLevel = Constants.CurrentUserData().purplePlanetData.ContainsKey("PP_STARTING_LEVEL") ? int.Parse(Constants.CurrentUserData().purplePlanetData["PP_STARTING_LEVEL"]) : 0;
            
            if(currentLevel == 0)
            {
                // Saving level 1 as soon as level 0 starts means the next session begins at level
                // 1 even if the tutorial is left unfinished.
                Constants.CurrentUserData().purplePlanetData["PP_STARTING_LEVEL"] = "1";
            }

            SaveLoadData.SaveData();

            shownIntro = (currentLevel > 0) ? true : false;

            // Skip first level intro
            if (!FIRST_TIME && currentLevel == 0)
            {
                // Only returning players who reach level 0 get the tap-to-skip component.
                UIFullScreenSkip.onTouchScreen += SkipTutorial;
                this.gameObject.AddComponent<UIFullScreenSkip>().isReady = true;
            }

            // First visits and level 0 load the tutorial with shownIntro false, so LoadLevelData
            // does not turn it into level 1.
            if (currentLevel == 0 || FIRST_TIME)
            {
                shownIntro = false;
                LoadLevelData(0);
            }
            else
            {
                LoadLevelData(currentLevel);
            }

            StartCoroutine("StartLevel");
        }

        /// <summary>
        /// Tap handler for skipping the tutorial. It unregisters itself and stops every coroutine
        /// and sound. Unless a monster launch is pending, it marks the intro as shown and loads
        /// currentLevel; with shownIntro now true, level 0 becomes level 1. It then rebuilds the
        /// hint path and scrolls down.
        /// </summary>
        public void SkipTutorial()
        {
            UIFullScreenSkip.onTouchScreen -= SkipTutorial;
            Destroy(GetComponent<UIFullScreenSkip>());
            StopAllCoroutines();
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            AudioManager.StopSoundOfType(SoundType.SFX);

            // While the state is WAIT_FOR_LAUNCH or LAUNCH_MONSTER, the skip only stops coroutines
            // and audio and changes nothing else.
            if (dropState != DropState.WAIT_FOR_LAUNCH && dropState != DropState.LAUNCH_MONSTER)
            {
                shownIntro = true;
                PritevioIdle();
                dropState = DropState.WAIT;
                Destroy(GameObject.Find("Ball (Clone)"));

                LoadLevelData(currentLevel);
                StartCoroutine(LoadLevelDataHintRountine(GuideDots));

                IntroScrollDown();
            }
        }

        /// <summary>
        /// Starts by name from Start. It waits 0.75 s and then for a finished hint path, and
        /// consumes the flag by resetting it before scrolling down.
        /// </summary>
        private IEnumerator StartLevel()
        {
            yield return new WaitForSeconds(.75f);

            // Needed for load current level
            while(!pathGenerated)
            {
                yield return null;
            }
            pathGenerated = false;

            IntroScrollDown();
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Keeps the talking loop consistent with the held ball by checking for "ball" in the
        /// current animation name. Track 0 must have an animation, or the name lookup throws.
        /// </summary>
        private static void PritevioLipFlap()
        {
            string currentAnim = Instance.pritevioAnimation.state.GetCurrent(0).Animation.Name;
            if (currentAnim.Contains("ball"))
            {
                Instance.pritevioAnimation.state.SetAnimation(0, "Pritevio_ball_IF", true);
            }
            else
            {
                Instance.pritevioAnimation.state.SetAnimation(0, "Pritevio_IF", true);
            }
        }

        /// <summary>
        /// Advances to the next level and saves the progress. On the third launch, the game is
        /// marked complete and the launch count is reset before being saved. The level is then
        /// loaded, and a new hint path is built.
        /// </summary>
        public void NextLevel()
        {
            clearPathDots = true;

            if (NumLaunched >= 3)
            {
                NumLaunched = 0;
                gameIsCompleted = true;
            }

            Constants.CurrentUserData().purplePlanetData["COLOR_SPACE_FRIEND"] = NumLaunched.ToString();
            ++currentLevel;
            // Making sure levels reset back to 1 after level 20 goes to the next level (just in case)
            if (currentLevel >= 21)
            {
                currentLevel = 1;
            }
            Constants.CurrentUserData().purplePlanetData["PP_STARTING_LEVEL"] = currentLevel.ToString();
            SaveLoadData.SaveData();

            LoadLevelData(currentLevel);
            // After the tutorial level no Done button is shown, so the scroll down starts
            // automatically after 0.25 s.
            if (fromTutorial)
            {
                Invoke("NextLevelScrollDown", .25f);
            }

            StartCoroutine(LoadLevelDataHintRountine(GuideDots));
        }

        /// <summary>
        /// Scrolls from the space view down to the drop view over 6.144 s and calls PlayLevel on
        /// arrival. It returns at once if a TweenPosition on the root is still running, so repeated
        /// calls cannot stack scrolls.
        /// </summary>
        private void IntroScrollDown()
        {
            TweenPosition tween = GetComponent<TweenPosition>();

            if (tween != null && tween.enabled)
            {
                return;
            }

            if (compensateForFlippedPortrait)
            {
                tween = TweenPosition.Begin(gameObject, (960f * _scale) / (SCROLL_DIST_PER_SECOND * .75f), new Vector2(-((ScreenWidth - (960f * _scale)) / 2f), 0));
            }
            else
            {
                tween = TweenPosition.Begin(gameObject, (960f * _scale) / (SCROLL_DIST_PER_SECOND * .75f), new Vector2((ScreenWidth - (960f * _scale)) / 2f, 0));
            }

            // ignoreTimeScale false makes the scroll follow Time.timeScale. The true argument to
            // EventDelegate.Add makes PlayLevel a one-shot callback, so later tweens do not call
            // it again.
            tween.ignoreTimeScale = false;
            EventDelegate.Add(tween.onFinished, PlayLevel, true);
        }

        /// <summary>
        /// Runs on the Done and play-again buttons and after the tutorial. A completed game goes to
        /// stars and completion. Otherwise it runs the same scroll as IntroScrollDown, but without
        /// that method's running-tween guard.
        /// </summary>
        private void NextLevelScrollDown()
        {
            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            SpaceView.KillReminder();
            if (gameIsCompleted)
            {
                MinigameManager.Instance.EarnStar(3);
                MinigameManager.Instance.GameCompleted();
                gameIsCompleted = false;
            }
            else
            {
                TweenPosition tween = null;

                if (compensateForFlippedPortrait)
                {
                    tween = TweenPosition.Begin(gameObject, (960f * _scale) / (SCROLL_DIST_PER_SECOND * .75f), new Vector2(-((ScreenWidth - (960f * _scale)) / 2f), 0));
                }
                else
                {
                    tween = TweenPosition.Begin(gameObject, (960f * _scale) / (SCROLL_DIST_PER_SECOND * .75f), new Vector2((ScreenWidth - (960f * _scale)) / 2f, 0));
                }

                tween.ignoreTimeScale = false;
                EventDelegate.Add(tween.onFinished, PlayLevel, true);
            }
        }

        private void FinishedIntro(float delay)
        {
            StartCoroutine(FinishedIntroRoutine(delay));
        }

        /// <summary>
        /// Takes the ball back at once, waits the given delay, plays the rotate prompt if needed,
        /// and then starts the talking idle and the 15-second reminders.
        /// </summary>
        private IEnumerator FinishedIntroRoutine(float delay)
        {
            RecoverBall();
            yield return new WaitForSeconds(delay);
            ShouldRotate();
            StartCoroutine("IdleAfterDoneTalking");
            InvokeRepeating("PlayReminder", 15f, 15f);
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Runs when a scroll down finishes. It first removes the skip component and tutorial
        /// monster left from level 0, then either greets the player and hands over the ball, or
        /// starts the tutorial intro on the first pass. A space monster is added in both cases.
        /// </summary>
        private void PlayLevel()
        {
            if (fromTutorial)
            {
                UIFullScreenSkip.onTouchScreen -= SkipTutorial;
                Destroy(GetComponent<UIFullScreenSkip>());
                SpaceView.RemoveTutorialMonster();
                fromTutorial = false;
            }

            AudioManager.StopAndClearQueue();
            AudioManager.StopSoundOfType(SoundType.VO);
            SpaceView.Exit();
            if (shownIntro)
            {
                PritevioLipFlap();
                if (NumLaunched == 0)
                {
                    // GBW_PP_03 plays when nothing has been launched yet this session. Otherwise
                    // Random.Range(0, 2) returns 0 or 1, giving GBW_PP_14 or GBW_PP_15. Both end
                    // by calling ShouldRotate.
                    AudioManager.Play("GBW_PP_03", SoundType.VO, 1f, new OnDonePlaying(ShouldRotate), false);
                }
                else
                {
                    AudioManager.Play("GBW_PP_" + (UnityEngine.Random.Range(0, 2) + 14), SoundType.VO, 1f, new OnDonePlaying(ShouldRotate), false);
                }
                RecoverBall();
                InvokeRepeating("PlayReminder", 15f, 15f);
            }
            else
            {
                shownIntro = true;
                fromTutorial = true;
                StartCoroutine("PlayIntroRoutine");
            }
            SpaceView.AddMonster();
        }

        /// <summary>
        /// Returns to idle while keeping the ball in hand if the current animation name contains
        /// "ball". Like PritevioLipFlap, it needs an animation on track 0.
        /// </summary>
        private void PritevioProperIdle()
        {
            string currentAnim = Instance.pritevioAnimation.state.GetCurrent(0).Animation.Name;
            if (currentAnim.Contains("ball"))
            {
                PritevioBallIdle();
            }
            else
            {
                PritevioIdle();
            }
        }

        private void PritevioIdle()
        {
            // Resetting to the setup pose first clears bone and slot values keyed by the previous
            // animation, which would otherwise carry over into the idle.
            pritevioAnimation.skeleton.SetToSetupPose();
            pritevioAnimation.state.SetAnimation(0, "Pritevio_Idle", true);
            ReturnPritevioToIdle(null, null);
        }

        private void PritevioBallIdle()
        {
            pritevioAnimation.skeleton.SetToSetupPose();
            pritevioAnimation.state.SetAnimation(0, "Pritevio_ball_idle", true);
            ReturnPritevioToBallIdle(null, null);
        }

        /// <summary>
        /// Tutorial sequence. Pritevio greets while AudioManager.Play's returned duration elapses,
        /// then the hand demonstrates turning both paddles, 0.83 s apart. The ball is caught, the
        /// hand taps Pritevio, and the ball drops by itself.
        /// </summary>
        private IEnumerator PlayIntroRoutine()
        {
            pritevioAnimation.skeleton.SetToSetupPose();
            pritevioAnimation.state.SetAnimation(0, "Pritevio_G1", true);
            yield return new WaitForSeconds(AudioManager.Play("GBW_PP_01", SoundType.VO, 1f));
            AudioManager.Play("GBW_PP_02", SoundType.VO, 1f, new OnDonePlaying(PritevioIdle));

            tutorialHand.alpha = 1f;

            StartCoroutine("TutorialHandSwipe1");
            yield return new WaitForSeconds(.83f);
            StartCoroutine("TutorialHandSwipe2");

            RecoverBall();
            yield return new WaitForSeconds(2f);

            yield return StartCoroutine("TutorialPritevio");

            DropBall();

            yield return new WaitForSeconds(.5f);

            tutorialHand.alpha = 0f;
            // NEEDED - For changing scene
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Shows the first paddle turn: the hand appears at the left edge of paddle 0's hint and
        /// shrinks to 75% over 0.1 s. It then slides down half the hint's height over 0.75 s while
        /// the paddle's parent rotates to 45°. The level must have at least one paddle.
        /// </summary>
        private IEnumerator TutorialHandSwipe1()
        {
            Paddle paddle = levelPaddles[0];
            tutorialHand.transform.localPosition = paddle.hintPaddle.transform.parent.localPosition - new Vector3(paddle.hintPaddle.width / 2f, 0f, 0f);
            tutorialHand.transform.localScale = Vector3.one;
            TweenHeight.Begin(tutorialHand, .1f, (int)(tutorialHand.height * .75f)).ignoreTimeScale = false;
            var tween = TweenWidth.Begin(tutorialHand, .1f, (int)(tutorialHand.width * .75f));
            tween.ignoreTimeScale = false;
            while (tween.enabled == true)
            {
                yield return null;
            }
            var tween2 = TweenPosition.Begin(tutorialHand.gameObject, .75f, tutorialHand.transform.localPosition - new Vector3(0f, paddle.hintPaddle.height / 2f, 0f));
            tween2.ignoreTimeScale = false;
            // Put hand here and rotate towards wall
            TweenRotation.Begin(paddle.transform.parent.gameObject, .75f, Quaternion.Euler(0f, 0f, 45f)).ignoreTimeScale = false;
            while (tween2.enabled == true)
            {
                yield return null;
            }
            tutorialHand.MakePixelPerfect();
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Mirror of TutorialHandSwipe1 for paddle 1: it starts at the right edge and turns to
        /// −45°, so the tutorial level needs two paddles.
        /// </summary>
        private IEnumerator TutorialHandSwipe2()
        {
            Paddle paddle = levelPaddles[1];
            tutorialHand.transform.localPosition = paddle.hintPaddle.transform.parent.localPosition + new Vector3(paddle.hintPaddle.width / 2f, 0f, 0f);
            tutorialHand.transform.localScale = Vector3.one;
            TweenHeight.Begin(tutorialHand, .1f, (int)(tutorialHand.height * .75f)).ignoreTimeScale = false;
            var tween = TweenWidth.Begin(tutorialHand, .1f, (int)(tutorialHand.width * .75f));
            tween.ignoreTimeScale = false;
            while (tween.enabled == true)
            {
                yield return null;
            }
            var tween2 = TweenPosition.Begin(tutorialHand.gameObject, .75f, tutorialHand.transform.localPosition - new Vector3(0f, paddle.hintPaddle.height / 2f, 0f));
            tween2.ignoreTimeScale = false;
            TweenRotation.Begin(paddle.transform.parent.gameObject, .75f, Quaternion.Euler(0f, 0f, -45f)).ignoreTimeScale = false;
            while (tween2.enabled == true)
            {
                yield return null;
            }
            tutorialHand.MakePixelPerfect();
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Shows a tap on Pritevio by shrinking the hand to 75% and growing it back by dividing by
        /// 0.75. Each size is truncated to an int, so a 101-pixel side becomes 75 and then 100.
        /// </summary>
        private IEnumerator TutorialPritevio()
        {
            tutorialHand.transform.position = pritevioAnimation.transform.position;
            tutorialHand.transform.SetLocalY(-150f);
            TweenHeight.Begin(tutorialHand, .33f, (int)(tutorialHand.height * .75f)).ignoreTimeScale = false;
            var tween = TweenWidth.Begin(tutorialHand, .33f, (int)(tutorialHand.width * .75f));
            tween.ignoreTimeScale = false;
            while (tween.enabled == true)
            {
                yield return null;
            }
            TweenHeight.Begin(tutorialHand, .33f, (int)(tutorialHand.height / .75f)).ignoreTimeScale = false;
            TweenWidth.Begin(tutorialHand, .33f, (int)(tutorialHand.width / .75f)).ignoreTimeScale = false;
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// CancelInvoke comes first so repeated calls never stack several repeating reminders; the
        /// 15 s countdown restarts from now.
        /// </summary>
        public void ResetReminder()
        {
            CancelInvoke("PlayReminder");
            InvokeRepeating("PlayReminder", 15f, 15f);
        }

        public void KillReminder()
        {
            CancelInvoke("PlayReminder");
        }

        /// <summary>
        /// Checks the paddles in order and stops at the first one that is not correct. All correct,
        /// or no paddles at all, plays GBW_PP_08; otherwise GBW_PP_04 plays. Pritevio talks until
        /// the line ends.
        /// </summary>
        private void PlayReminder()
        {
            bool pritevioCorrect = true;
            foreach(Paddle paddle in levelPaddles)
            {
                pritevioCorrect = paddle.IsCorrect();
                if(!pritevioCorrect)
                {
                    break;
                }
            }
            
            PritevioLipFlap();
            AudioManager.Play("GBW_PP_0" + (pritevioCorrect ? "8" : "4"), SoundType.VO, 1f, new OnDonePlaying(PritevioProperIdle), true);
        }

        /// <summary>
        /// Scrolls up to the same space-view position Start uses, over 2.304 s, and starts the
        /// monster launch at the same moment. GotToSpace runs once when the scroll ends.
        /// </summary>
        private void ScrollToSpaceViewWithMonsterBlast()
        {
                TweenPosition tween = null;
            
                if (compensateForFlippedPortrait)
                {
                    tween = TweenPosition.Begin(gameObject, 960f / (SCROLL_DIST_PER_SECOND * 2f), new Vector3((960f) + ((ScreenWidth - 960f) / 2f)-3f, 0f));
                }
                else
                {
                    tween = TweenPosition.Begin(gameObject, 960f / (SCROLL_DIST_PER_SECOND * 2f), new Vector3(-(960f) - ((ScreenWidth - 960f) / 2f)+3f, 0f));
                }

                tween.ignoreTimeScale = false;
                EventDelegate.Add(tween.onFinished, GotToSpace, true);

            SpaceView.LaunchMonster();
        }

        /// <summary>
        /// The next level is loaded while the space view is on screen. The Done button is skipped
        /// after the tutorial, where NextLevel scrolls down by itself.
        /// </summary>
        private void GotToSpace()
        {
            Instance.levelIsCompleted = true;
            if(currentLevel != 0)
            {
                MinigameManager.Instance.ShowDoneButton();
            }
            SpaceView.Enter();
            NextLevel();
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this test is true for landscape-left,
        /// landscape-right, upside-down portrait on non-tablets, and an unknown orientation on any
        /// device. Each of these plays GBW_PP_20.
        /// </summary>
        private void ShouldRotate()
        {
            if((Input.deviceOrientation == DeviceOrientation.LandscapeLeft ||
                Input.deviceOrientation == DeviceOrientation.LandscapeRight) ||
                (!IsTablet &&
                Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown ||
                Input.deviceOrientation == DeviceOrientation.Unknown)
                )
            {
                AudioManager.Play("GBW_PP_20", SoundType.VO, 1f);
                if (pritevioAnimation.state.GetCurrent(0) != null && pritevioAnimation.state.GetCurrent(0).Animation.Name.ToLower().Contains("idle"))
                {
                    PritevioLipFlap();
                    StartCoroutine("IdleAfterDoneTalking");
                }
            }
        }

        /// <summary>
        /// Resets the per-level state and picks the monster skin from NumLaunched. It clears the
        /// old level, reads Level_N from the plist, and falls back to Level_0 when that resource is
        /// missing. Pritevio, the paddles, rocks and spikes are then placed by scaling the plist
        /// coordinates.
        /// </summary>
        private void LoadLevelData(int level)
        {
            CancelInvoke("AnswerRun");
            numWrong = 0;
            dotFlashIndex = 0;
            // Set to true so DropBall ignores input until RecoverBall's catch animation has run.
            ballDropped = true;

            switch (NumLaunched)
            {
                case 1:
                    monsterAnimation.skeleton.SetSkin("twilight_red");
                    break;

                case 2:
                    monsterAnimation.skeleton.SetSkin("twilight_green");
                    break;

                case 0:
                default:
                    monsterAnimation.skeleton.SetSkin("twilight_blue");
                    break;
            }

            ReturnMonsterToIdle(null, null);
            // Removing before adding keeps exactly one ReturnMonsterToIdle subscription, however
            // many levels are loaded.
            monsterAnimation.state.Complete -= ReturnMonsterToIdle;
            monsterAnimation.state.Complete += ReturnMonsterToIdle;

            foreach (Transform t in levelObjectsContainer.transform)
            {
                // Destroy takes effect at the end of the frame, but levelPaddles is emptied now,
                // so only the new paddles are tracked.
                Destroy(t.gameObject);
            }
            levelPaddles.Clear();

            // A level-0 request after the intro has been shown loads level 1, and the stored index
            // moves with it.
            if(level == 0 && shownIntro)
            {
                ++level;
                ++currentLevel;
            }

            TextAsset levelAsset = Resources.Load("Minigames/PurplePinball/LevelData/Level_" + level + ".plist") as TextAsset;
            if (levelAsset == null)
            {
                levelAsset = Resources.Load("Minigames/PurplePinball/LevelData/Level_0.plist") as TextAsset;
            }
            var levelDict = (Dictionary<string, object>)Plist.readPlistSource(levelAsset.text);

            PritevioIdle();
            // Pritevio's X is (plist X − 41 − 90) × PP_MOD × 2. For example, 300 gives 169 ×
            // 0.8865 = 149.8. The ball start follows Pritevio through the offset object.
            pritevioAnimation.transform.SetLocalX(((int)levelDict["Pritevio Position X"] - leftStart - 90) * (PP_MOD) * 2f);
            pritevioForegroundAnimation.transform.SetLocalX(pritevioAnimation.transform.localPosition.x);
            ballStartPos = ballStartPositionObject.transform.localPosition + pritevioAnimation.transform.localPosition;

            List<object> paddles = (List<object>)levelDict["Paddles"];
            foreach (Dictionary<string, object> paddleData in paddles)
            {
                GameObject paddle = NGUITools.AddChild(levelObjectsContainer, paddlePrefab);
                Paddle script = paddle.GetComponentInChildren<Paddle>();
                levelPaddles.Add(script);

                Vector2 position = Vector2.zero;
                // Example: Position X 241 and Y 128 give (200 × 0.4433) × 2 = 177.3 and 128 ×
                // 0.46875 × −2 = −120. Y is negated because plist Y grows downward.
                position.x = ((int)paddleData["Position X"] - leftStart) * (PP_MOD);
                position.y = (int)paddleData["Position Y"] * (PP_MODY);
                position.x *= 2f;
                position.y *= -2f;
                paddle.transform.localPosition = position;

                script.SetCorrectDirection((int)paddleData["Correct Direction"]);
                script.CreateHint();
            }

            List<object> rocks = (List<object>)levelDict["Blocker Rock"];
            foreach (Dictionary<string, object> rockData in rocks)
            {
                Vector2 position = Vector2.zero;
                GameObject block = NGUITools.AddChild(levelObjectsContainer, rockPrefab);
                // Y may be stored as a string (parsed as a float) or as an int. A value of any
                // other type matches neither branch, so the block stays at (0, 0).
                if (rockData["Position Y"].GetType() == typeof(string))
                {
                    position.x = ((int)rockData["Position X"] - leftStart) * (PP_MOD);
                    position.y = (float.Parse((string)rockData["Position Y"])) * (PP_MODY);
                }
                else if (rockData["Position Y"].GetType() == typeof(int))
                {
                    position.x = ((int)rockData["Position X"] - leftStart) * (PP_MOD);
                    position.y = ((int)rockData["Position Y"]) * (PP_MODY);
                }
                position.x *= 2f;
                position.y *= -2f;
                block.transform.localPosition = position;
            }

            List<object> spikes = (List<object>)levelDict["Blocker Spike"];
            foreach (Dictionary<string, object> spikeData in spikes)
            {
                Vector2 position = Vector2.zero;
                GameObject block = NGUITools.AddChild(levelObjectsContainer, spikePrefab);
                if (spikeData["Position Y"].GetType() == typeof(string))
                {
                    position.x = ((int)spikeData["Position X"] - leftStart) * (PP_MOD);
                    position.y = (float.Parse((string)spikeData["Position Y"])) * (PP_MODY);
                }
                else if (spikeData["Position Y"].GetType() == typeof(int))
                {
                    position.x = ((int)spikeData["Position X"] - leftStart) * (PP_MOD);
                    position.y = ((int)spikeData["Position Y"]) * (PP_MODY);
                }
                position.x *= 2f;
                position.y *= -2f;
                block.transform.localPosition = position;
            }

            // Raw plist list of dot indices, read by LoadLevelDataHintRountine after the path
            // exists.
            GuideDots = (List<object>)levelDict["Guide Dots"];

            IgnoreTouches(level == 0);
        }

        /// <summary>
        /// Rebuilds the hint path, then activates the dots listed in the GuideDots field. Entries
        /// may be ints or numeric strings. Only indices strictly between 0 and Count − 1 count, so
        /// with 50 dots, "12" activates dot 12 while 0 and 49 are skipped.
        /// </summary>
        private IEnumerator LoadLevelDataHintRountine(List<object> guideDots)
        {
            CreateHintPath();

            while (!pathGenerated)
            {
                yield return null;
            }

            for (int i = 0; i < GuideDots.Count; ++i)
            {
                int dot = -1;
                if (GuideDots[i].GetType() == typeof(int))
                {
                    dot = (int)GuideDots[i];
                }
                else if (GuideDots[i].GetType() == typeof(string))
                {
                    dot = int.Parse((string)GuideDots[i]);
                }
                if (dot > 0 && dot < perfectPath.Count-1 && perfectPath[dot] != null)
                {
                    NGUITools.SetActive(perfectPath[dot], true);
                }
            }
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Plays the catch and queues the ball-holding idle. WaitForBallDrop, attached to every
        /// animation start, re-enables dropping when that idle begins. Each call adds one handler,
        /// and WaitForBallDrop removes one.
        /// </summary>
        public static void RecoverBall()
        {
            Instance.pritevioAnimation.state.Start += WaitForBallDrop;
            Instance.pritevioAnimation.state.SetAnimation(0, "Pritevio_catch", false);
            Instance.pritevioAnimation.state.AddAnimation(0, "Pritevio_ball_idle", true, 0f);
        }

        /// <summary>
        /// Runs on each start event on Pritevio's animation state, and acts only once the
        /// ball-holding idle is current.
        /// </summary>
        private static void WaitForBallDrop(object sender, Spine.StartEndArgs e)
        {
            if (Instance.pritevioAnimation.state.GetCurrent(0).Animation.Name == "Pritevio_ball_idle")
            {
                Instance.ballDropped = false;
                Instance.pritevioAnimation.state.Start -= WaitForBallDrop;

				if (AudioManager.IsPlaying (SoundType.VO)) {
					Instance.StartCoroutine ("IdleAfterDoneTalking");
				}
            }
        }

        /// <summary>
        /// Outside the tutorial, the reminder timer restarts unless the root sits exactly at the
        /// computed X. The block below does the real work only when a ball is held; otherwise the
        /// call changes nothing else.
        /// </summary>
        public void DropBall()
        {
            if (compensateForFlippedPortrait)
            {
                if(!Instance.fromTutorial)
                {
                    if (transform.localPosition.x != 960f - ((ScreenWidth - 960f) / 2f) - 3f)
                    {
                        ResetReminder();
                    }
                }
            }
            else
            {
                if(!Instance.fromTutorial)
                {
                    if (transform.localPosition.x != -960f - ((ScreenWidth - 960f) / 2f) + 3f)
                    {
                        ResetReminder();
                    }
                }
            }

            if (ballDropped == false)
            {
                // A drop ends any talking idle, which would otherwise override the drop
                // animations.
                StopCoroutine("IdleAfterDoneTalking");

                if(!fromTutorial)
                {
                    ResetReminder();
                }

                dropState = DropState.BALL_DROPPED;
                ballDropped = true;
                StartCoroutine("DelayDropAFrame");
            }
        }

        /// <summary>
        /// Starts the front and back drop animations together. After one frame, the back layer
        /// switches to the "back" variant at the same playback time, so both layers stay in step
        /// while the foreground appears. It then queues recover, the tutorial gesture and idle, and
        /// spawns the ball after 1 s. Any answer flashing stops.
        /// </summary>
        private IEnumerator DelayDropAFrame()
        {
            pritevioForegroundAnimation.skeleton.SetToSetupPose();
            pritevioForegroundAnimation.state.SetAnimation(0, "Pritevio_ball_drop_front", false);

            pritevioAnimation.state.Start += HandleStart;
            pritevioAnimation.state.SetAnimation(0, "Pritevio_ball_drop", false);
            yield return null;
            pritevioForegroundAnimation.renderer.enabled = true;
            float animTime = pritevioAnimation.state.GetCurrent(0).Time;
            pritevioAnimation.state.SetAnimation(0, "Pritevio_ball_drop_back", false);
            pritevioAnimation.state.GetCurrent(0).Time = animTime;
            pritevioAnimation.state.AddAnimation(0, "Pritevio_ball_recover", false, 0f);
            if (Instance.fromTutorial)
            {
                pritevioAnimation.state.AddAnimation(0, "Pritevio_G1", false, 0f);
            }
            pritevioAnimation.state.AddAnimation(0, "Pritevio_Idle", true, 0f);
            Invoke("CreateBall", 1f);

            CancelInvoke("AnswerRun");

            foreach (GameObject dot in perfectPath)
            {
                if (dot != null)
                {
                    dot.SendMessage("DeHighlight", SendMessageOptions.DontRequireReceiver);
                }
            }

            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// When recover starts, the foreground copy is hidden again. When idle starts, the handler
        /// detaches itself. Every start event also resets the setup pose.
        /// </summary>
        private void HandleStart(object sender, Spine.StartEndArgs e)
        {
            if(pritevioAnimation.state.GetCurrent(0).Animation.Name == "Pritevio_ball_recover")
            {
                pritevioForegroundAnimationDepthAdjustment.UpdateDepth(-1);
                pritevioForegroundAnimation.renderer.enabled = false;
            }

            if(pritevioAnimation.state.GetCurrent(0).Animation.Name == "Pritevio_Idle")
            {
                pritevioAnimation.state.Start -= HandleStart;

				if (AudioManager.IsPlaying (SoundType.VO)) {
					Instance.StartCoroutine ("IdleAfterDoneTalking");
				}
            }

            pritevioAnimation.skeleton.SetToSetupPose();
        }

        /// <summary>
        /// Spawns the live ball at ballStartPos with the foreground layer in front. World time
        /// drops to 0.4 while the skeletons run at 1; PathFinished or a miss or hit restores normal
        /// speed.
        /// </summary>
        public void CreateBall()
        {
            ResetReminder();
            pritevioForegroundAnimationDepthAdjustment.UpdateDepth(1);
            currentBall = NGUITools.AddChild(levelObjectsContainer, ballPrefab);
            currentBall.transform.localPosition = ballStartPos;
            Time.timeScale = .4f;
            pritevioAnimation.timeScale = 1f;
            pritevioForegroundAnimation.timeScale = 1f;
            monsterAnimation.timeScale = 1f;
        }

        /// <summary>
        /// A miss returns the state to WAIT. The ball is taken back after 1 s while the miss
        /// reaction plays in parallel, and the reminder restarts.
        /// </summary>
        public static void TotalMiss()
        {
            Instance.dropState = DropState.WAIT;
            Instance.StartCoroutine(Instance.DropResetRoutine());
            Instance.StartCoroutine(Instance.TotalMissRoutine());
            Instance.ResetReminder();
        }

        /// <summary>
        /// Restores normal world speed and waits 0.25 s. It then escalates with each miss: a hint
        /// line, then a hint line plus the crater blink, then the full answer. The monster plays
        /// its "wa" reaction each time, and any queued lines start.
        /// </summary>
        public IEnumerator TotalMissRoutine()
        {
            Time.timeScale = 1f;
            pritevioAnimation.timeScale = .4f;
            pritevioForegroundAnimation.timeScale = .4f;
            monsterAnimation.timeScale = .4f;


            yield return new WaitForSeconds(.25f);

            numWrong++;
            switch (numWrong)
            {
                case 1:
                    PritevioLipFlap();
                    AudioManager.Enqueue("GBW_PP_05", SoundType.VO, 1f);
                    break;
                case 2:
                    PritevioLipFlap();
                    AudioManager.Enqueue("GBW_PP_06", SoundType.VO, 1f);
                    BlinkCraterHighlight();
                    break;
                default:
                    ShowAnswer();
                    break;
            }

            monsterAnimation.skeleton.SetToSetupPose();
            monsterAnimation.state.SetAnimation(0, "twighlight_wa", false);
            AudioManager.PlayQueuedSounds();

            yield return SceneManager.Instance.sync();
        }

        public IEnumerator DropResetRoutine()
        {
            yield return new WaitForSeconds(1f);
            RecoverBall();
            yield return SceneManager.Instance.sync();
        }

        /// <summary>
        /// Also subscribed to the monster's Complete event, so every non-looping monster animation
        /// returns to the looping idle. BallInCrater detaches it so the blast-off pose is kept.
        /// </summary>
        public static void ReturnMonsterToIdle(object sender, Spine.CompleteArgs e)
        {
            Instance.monsterAnimation.skeleton.SetToSetupPose();
            Instance.monsterAnimation.state.SetAnimation(0, "twighlight_idle", true);
        }

        /// <summary>
        /// The signature fits Spine's Complete event. It drops the foreground copy behind and hides
        /// it, ending the drop overlay.
        /// </summary>
        public static void ReturnPritevioToIdle(object sender, Spine.CompleteArgs e)
        {
            Instance.pritevioForegroundAnimationDepthAdjustment.UpdateDepth(-1);
            Instance.pritevioForegroundAnimation.renderer.enabled = false;
        }

        public static void ReturnPritevioToBallIdle(object sender, Spine.CompleteArgs e)
        {
            Instance.pritevioForegroundAnimationDepthAdjustment.UpdateDepth(-1);
            Instance.pritevioForegroundAnimation.renderer.enabled = false;
        }

        /// <summary>
        /// Position of the flashing dot in AnswerRun; LoadLevelData resets it to 0.
        /// </summary>
        private int dotFlashIndex = 0;

        /// <summary>
        /// Repeats every 0.05 s after ShowAnswer. It moves the highlight one dot along the path and
        /// wraps at the end; for example, with 40 dots, index 39 steps to 0. perfectPath must not
        /// be empty.
        /// </summary>
        void AnswerRun()
        {
            perfectPath[dotFlashIndex].SendMessage("DeHighlight", SendMessageOptions.DontRequireReceiver);
            ++dotFlashIndex;
            if(dotFlashIndex>=perfectPath.Count)
            {
                dotFlashIndex = 0;
            }
            perfectPath[dotFlashIndex].SendMessage("Highlight", SendMessageOptions.DontRequireReceiver);
        }

        public static void ShowAnswer()
        {
            int numPaddles = 0;
            foreach(Paddle paddle in Instance.levelPaddles)
            {
                if(paddle.ShowHint())
                {
                    ++numPaddles;
                }
            }

            PritevioLipFlap();
            AudioManager.Play("Pritevio_ExtraLines_" + ((numPaddles > 1) ? "5" : "4"), SoundType.VO, 1f);

            foreach(GameObject dot in Instance.perfectPath)
            {
                NGUITools.SetActive(dot, true);
            }
            Instance.InvokeRepeating("AnswerRun", 0f, .05f);
        }

        /// <summary>
        /// Handles a ball in the crater. It stops reminders, restores normal speed and freezes the
        /// ball as kinematic. The monster plays blast-off with its return to idle detached, and
        /// LaunchMonster runs 0.82 s later. Sound effects and a chain of voice lines play.
        /// </summary>
        public static void BallInCrater()
        {
            Instance.dropState = DropState.WAIT_FOR_LAUNCH;
            Instance.KillReminder();

            Time.timeScale = 1f;
            Instance.pritevioAnimation.timeScale = .4f;
            Instance.pritevioForegroundAnimation.timeScale = .4f;
            Instance.monsterAnimation.timeScale = .4f;

            Instance.currentBall.rigidbody2D.isKinematic = true;

            Instance.monsterAnimation.skeleton.SetToSetupPose();
            Instance.monsterAnimation.state.SetAnimation(0, "twighlight_blastoff", false);
            Instance.monsterAnimation.state.Complete -= ReturnMonsterToIdle;
            Instance.Invoke("LaunchMonster", .82f);

            //                           Monster launch noise
            AudioManager.Play(ExtensionMethods.Random(MonsterSounds), SoundType.SFX, 1f);
            //                           Rock lands in crater
            AudioManager.Play("PP_Rock_Lands_in_Hole_0" + NGUITools.RandomRange(1, 2), SoundType.SFX, 1f);
            //                           Space monster shoots out
            AudioManager.Play("PP_SpaceFriend_ShootsOut_01", SoundType.SFX, .5f);

            // Skip first level
            if (Instance.currentLevel != 0)
            {
                NumLaunched++;
            }
            PritevioLipFlap();
            AudioManager.Enqueue("GBW_PP_12", SoundType.VO, 1f);
            // The branches are checked in order: the third launch, then the first launch, then any
            // other level except 0. On level 0 the queue is cleared and GBW_PP_12 is queued again,
            // this time with the idle callback.
            if (NumLaunched == 3)
            {
                AudioManager.Enqueue("GBW_PP_21", SoundType.VO, 1f, new OnDonePlaying(Instance.PritevioIdle));
            }
            else if(NumLaunched == 1)
            {
                AudioManager.Enqueue("GBW_PP_18", SoundType.VO, 1f, new OnDonePlaying(Instance.PritevioIdle));
            }
            else if(Instance.currentLevel != 0)
            {
                AudioManager.Enqueue("GBW_PP_36", SoundType.VO, 1f, new OnDonePlaying(Instance.PritevioIdle));
            }
            else            // Skip first level
            {
                AudioManager.StopAndClearQueue();
                AudioManager.Enqueue("GBW_PP_12", SoundType.VO, 1f, new OnDonePlaying(Instance.PritevioIdle));
            }
            AudioManager.PlayQueuedSounds();
        }

        /// <summary>
        /// Invoked by name from BallInCrater; the launch state makes SkipTutorial leave the scene
        /// alone from here on.
        /// </summary>
        public void LaunchMonster()
        {
            dropState = DropState.LAUNCH_MONSTER;
            ScrollToSpaceViewWithMonsterBlast();
        }

        public static void BlinkCraterHighlight()
        {
            Instance.StartCoroutine(Instance.BlinkCraterHighlightRoutine());
        }

        /// <summary>
        /// Six cycles, each 0.5 s up to alpha 0.75 and 0.5 s down, take 6 s at normal speed. The
        /// tweens follow Time.timeScale.
        /// </summary>
        public IEnumerator BlinkCraterHighlightRoutine()
        {
            int blinkCount = 0;
            craterHighlight.alpha = 0f;

            while (blinkCount < 6)
            {
                var tween = TweenAlpha.Begin(craterHighlight.gameObject, .5f, .75f);
                tween.ignoreTimeScale = false;
                while (tween.enabled == true)
                {
                    yield return null;
                }

                tween = TweenAlpha.Begin(craterHighlight.gameObject, .5f, 0f);
                tween.ignoreTimeScale = false;
                while (tween.enabled == true)
                {
                    yield return null;
                }
                ++blinkCount;
            }
            yield return SceneManager.Instance.sync();
        }

        private enum DropState
        {
            WAIT_FOR_DROP = 0,
            BALL_DROPPED,
            WAIT_FOR_LAUNCH,
            LAUNCH_MONSTER,
            WAIT
        };

        /// <summary>
        /// Rebuilt on each LoadLevelData. The tutorial routines index it directly and expect at
        /// least two paddles.
        /// </summary>
        List<Paddle> levelPaddles = new List<Paddle>();
        private GameObject currentBall;
        /// <summary>
        /// Computed in LoadLevelData from Pritevio's position; used for both the live ball and the
        /// hint-path ball.
        /// </summary>
        public Vector3 ballStartPos = Vector3.zero;

        public UISprite tutorialHand;

        /// <summary>
        /// Entries may be ints or numeric strings; they index perfectPath.
        /// </summary>
        public List<object> GuideDots;
    }
}
