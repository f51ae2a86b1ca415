// The game's shared enums and the sound-done delegate (numbers as the code relies on them).

public enum SCENE
{
	SPLASH,
	TITLE,
	PLAYER_SELECT,
	DAILY,
	MAP,
	STICKER,
	MINIGAME
}

// 0 is not DOWNLOAD: a SceneManager made at run time (minigames) must not be inert.
public enum GAME_SCENE
{
	MAIN = 0,
	INTRO,
	MAP,
	STICKER,
	FIRE_FLIES,
	BENNY_BARN,
	ISA_GARDEN,
	PURPLE_PLATNET,
	NUT_MACHINE,
	DOWNLOAD
}

// Round-trips through int Constants.FORCE_POPUP where -1 means none.
public enum POPUP
{
	PROFILE = 0,
	AREYOU,
	ERASE,
	EXIT,
	CREDIT,
	PARENT_GUIDE,
	PRIVACY,
	STICKER,
	UNLOCK,
	PHOTO_VIEW,
	IAP,
	CHILDLOCK
}

public enum LEVEL
{
	RainForest = 0,
	Barn = 1,
	Garden = 2,
	PPlanet = 3,
	Nutty = 4
}

public enum STICKER_LEVEL
{
	JUNIOR = 0,
	GREAT = 1,
	SUPER = 2
}

public enum TUTORIAL
{
	TITLE,
	PLAYER_SELECT,
	MAP,
	STICKER,
	STICKER_STORE,
	PHOTO_VIEW,
	MINIGAME
}

public enum SHOW_STATE
{
	NONE,
	CAMERA,
	PHOTO,
	DAILY
}

public enum PURCHASE
{
	OK,
	CANCEL
}

public enum PHOTO_CREATE_EVENT
{
	NEW,
	GALLERY
}

public enum SoundType
{
	VO,
	SFX,
	MUSIC
}

public enum MINIGAME_BUTTON
{
	CLOSE,
	DONE,
	MAP,
	BACKPACK,
	PLAY_AGAIN
}

public delegate void OnDonePlaying();

public enum ANIMATION_STATE
{
	NONE,
	START,
	IDLE,
	END
}
