/*
 * Swaps the current scene's NGUI atlases, UI textures and Spine data for versions matching the
 * device type. Awake starts an unload and sets the type. Start waits for that unload, chooses
 * atlases and components for the active scene, and redirects or reloads each one. It then
 * reinitialises SpineDepthContainers and notifies subscribers. OnDestroy clears the replacements
 * and unloads the textures.
 */
using UnityEngine;
using System.Collections;

public class AssetsManager : MonoBehaviour {
	/// <summary>
	/// [TYPE] and [NAME] are filled by string.Replace; with type HD and atlas UITitleAtlas, PATH
	/// becomes Textures/HD/Atlas/UITitleAtlas_HD.
	/// </summary>
	public const string PATH_TEXTURE = "Textures/[TYPE]/UITextures/[NAME]";
	public const string PATH = "Textures/[TYPE]/Atlas/[NAME]_[TYPE]";
	public const string PATH_SPINE = "Animations/SpineSkeleton/DailyItems/[TYPE]/Data/[NAME]";
	public const string PATH_SPINE_STICKER = "Animations/SpineSkeleton/Stickers/[TYPE]/Data/[NAME]";
	public const string RD = "RD";
	public const string HD = "HD";

	public delegate void OnLoadCompleted();
	public static event OnLoadCompleted onLoadCompleted;
	/// <summary>
	/// Static, so deviceType reports the type set by the latest Awake.
	/// </summary>
	private static string _type = string.Empty;
	private UIAtlas[] _allAtlas;
	private UITexture[] _uiTextures;
	private SkeletonAnimation[] _skeletonAnimations;
	private AsyncOperation _aSync;

	#region Public Parameters & Public Functions
	public static string deviceType {
		get {
			return _type;
		}
	}

	/// <summary>
	/// Fills [TYPE] and blanks [NAME], giving Textures/HD/UITextures/ for HD.
	/// </summary>
	public static string GetUITexturePath() {
		string fixPath = PATH_TEXTURE.Replace("[TYPE]", _type);
		return fixPath.Replace("[NAME]", string.Empty);
	}
	#endregion

	#region Private Functions
	private void OnDestroy() {
		if (_allAtlas != null && _allAtlas.Length > 0) {
			for (int i=0; i<_allAtlas.Length; i++) {
				UIAtlas atlas = _allAtlas[i];
				// Only atlases that have a replacement drop it along with their material.
				if (atlas.replacement != null) {
					atlas.replacement = null;
					atlas.spriteMaterial = null;
				}
			}
		}

		if (_uiTextures != null && _uiTextures.Length > 0) {
			for (int i=0; i<_uiTextures.Length; i++) {
				UITexture uiTexture = _uiTextures[i];
				Texture tex = uiTexture.mainTexture;
				// The texture is detached from its widget before it is unloaded.
				uiTexture.mainTexture = null;
				Resources.UnloadAsset(tex);
			}
		}

		_allAtlas = null;
		_uiTextures = null;
		_skeletonAnimations = null;
		Resources.UnloadUnusedAssets();
	}

	private void Awake() {
		_aSync = Resources.UnloadUnusedAssets();
		_type = HD;
	}

	private IEnumerator Start() {
		// Waits frame by frame for the unload begun in Awake.
		while (!_aSync.isDone) {
			yield return null;
		}
		_aSync = null;

		// Each scene loads the reference atlases it needs. Only MAIN and INTRO collect UITextures,
		// and any other scene handles neither textures nor skeletons.
		switch (SceneManager.Instance.gameScene) {
		case GAME_SCENE.MAIN:
			UIAtlas atlasMain = Resources.Load<UIAtlas>("Textures/AtlasRef/UITitleAtlas");
			_allAtlas = new UIAtlas[] { 
				atlasMain
			};
			_uiTextures = FindObjectsOfType<UITexture>();
			_skeletonAnimations = FindObjectsOfType<SkeletonAnimation>();
			
			break;

		case GAME_SCENE.INTRO:
			UIAtlas atlasIntro = Resources.Load<UIAtlas>("Textures/AtlasRef/UIItemCloudAtlas");
			_allAtlas = new UIAtlas[] { 
				atlasIntro
			};
			_uiTextures = FindObjectsOfType<UITexture>();
			_skeletonAnimations = FindObjectsOfType<SkeletonAnimation>();
			break;

		case GAME_SCENE.MAP:
			UIAtlas atlasA = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapAtlasA");
			UIAtlas atlasB = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapAtlasB");
			UIAtlas atlasC = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapAtlasC");
			UIAtlas atlasD = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapCharacterA");
			UIAtlas atlasE = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapCharacterB");
			UIAtlas atlasF = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMapCharacterC");
			UIAtlas atlasG = Resources.Load<UIAtlas>("Textures/AtlasRef/UIStickers");
			UIAtlas atlasH = Resources.Load<UIAtlas>("Textures/AtlasRef/UIStickersGray");
			
			_allAtlas = new UIAtlas[] { 
				atlasA, atlasB, atlasC, atlasD, atlasE, atlasF, atlasG, atlasH
			};
			_uiTextures = new UITexture[0];
			_skeletonAnimations = FindObjectsOfType<SkeletonAnimation>();
			
			break;

		case GAME_SCENE.STICKER:
			UIAtlas atlasSticker = Resources.Load<UIAtlas>("Textures/AtlasRef/UIStickerSceneAtlas");
			UIAtlas atlas1 = Resources.Load<UIAtlas>("Textures/AtlasRef/UIStickers");
			UIAtlas atlas2 = Resources.Load<UIAtlas>("Textures/AtlasRef/UIStickersGray");
		
			_allAtlas = new UIAtlas[] { 
				atlasSticker,
				atlas1, atlas2
			};
			_uiTextures = new UITexture[0];
			_skeletonAnimations = FindObjectsOfType<SkeletonAnimation>();
			break;

		default:
			UIAtlas atlas = Resources.Load<UIAtlas>("Textures/AtlasRef/UIMiniGame");
			_allAtlas = new UIAtlas[] { 
				atlas
			};
			_uiTextures = new UITexture[0];
			_skeletonAnimations = new SkeletonAnimation[0];
			break;
		}

		string path = PATH.Replace("[TYPE]", _type);
		for (int i=0; i<_allAtlas.Length; i++) {
			string atlasName = path.Replace("[NAME]", _allAtlas[i].name);
			UIAtlas newAtlas = Resources.Load<UIAtlas>(atlasName);
			// Widgets that use the reference atlas then draw from the typed atlas of the same
			// name.
			_allAtlas[i].replacement = newAtlas;
		}

		// Textures are reloaded only for a type other than HD, and only on widgets that already
		// have a texture.
		if (_type != HD) {
			string pathTexture = PATH_TEXTURE.Replace("[TYPE]", _type);
			for (int i=0; i<_uiTextures.Length; i++) {
				if (_uiTextures[i].mainTexture != null) {
					string textureName = pathTexture.Replace("[NAME]", _uiTextures[i].mainTexture.name);
					_uiTextures[i].mainTexture = Resources.Load(textureName) as Texture2D;
				}
			}
		}

		string spinePath = PATH_SPINE.Replace("[TYPE]", _type);
		string spinePath2 = PATH_SPINE_STICKER.Replace("[TYPE]", _type);
		for (int i=0; i<_skeletonAnimations.Length; i++) {
			// The skin and animation names are saved and written back after the data swap.
			string skinName = _skeletonAnimations[i].initialSkinName;
			string animationName = _skeletonAnimations[i].animationName;
			string dataName = spinePath.Replace("[NAME]", _skeletonAnimations[i].skeletonDataAsset.name);
			SkeletonDataAsset data = Resources.Load<SkeletonDataAsset>(dataName);
			// If the data is not found under DailyItems, the Stickers folder is tried next.
			if (data == null) {
				string dataName2 =  spinePath2.Replace("[NAME]", _skeletonAnimations[i].skeletonDataAsset.name);
				data = Resources.Load<SkeletonDataAsset>(dataName2);
			}
			_skeletonAnimations[i].skeletonDataAsset = data;
			_skeletonAnimations[i].initialSkinName = skinName;
			_skeletonAnimations[i].animationName = animationName;
		}

		SpineDepthContainer[] spineContainer = FindObjectsOfType<SpineDepthContainer>();
		if (spineContainer != null) {
			for (int i=0; i<spineContainer.Length; i++) {
				spineContainer[i].Initialize();
			}
		}

		Resources.UnloadUnusedAssets();
		// Completion is announced one second after the final unload.
		yield return new WaitForSeconds(1f);
		onLoadCompleted();
		yield return SceneManager.Instance.sync();
	}
	#endregion
}
