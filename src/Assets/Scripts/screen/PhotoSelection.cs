/*
 * Restyles a popup to match a sticker level. SetView stores the level in
 * Constants.currentStickerLevel and shows the mask and star. It then chooses a background sprite
 * name, a star texture and header and logo sprite names for that level, and applies them to every
 * serialized widget. Awake hides the mask and star, so nothing shows until SetView runs. In a map
 * scene the header and logo widgets also switch atlas: mapA for junior and great, mapB for super.
 */
using UnityEngine;

public class PhotoSelection : MonoBehaviour
{
	public bool isMapScene = false;
	public GameObject maskingObject;
	
	[SerializeField]
	UIAtlas mapA;
	[SerializeField]
	UIAtlas mapB;
	[SerializeField]
	Texture2D juniorStar;
	[SerializeField]
	Texture2D greatStar;
	[SerializeField]
	Texture2D superStar;
	[SerializeField]
	UISprite[] backgrounds;
	[SerializeField]
	UITexture star;
	[SerializeField]
	UISprite textHeader;
	[SerializeField]
	UISprite[] logoHeaders;
	[SerializeField]
	Color juniorColor = Color.white;
	[SerializeField]
	Color greatColor = Color.white;
	[SerializeField]
	Color superColor = Color.white;

	void Awake()
	{
		maskingObject.SetActive(false);
		star.gameObject.SetActive(false);
	}
	
	public void SetView(STICKER_LEVEL stickerLevel)
	{
		Constants.currentStickerLevel = stickerLevel;
		
		maskingObject.SetActive(true);
		star.gameObject.SetActive(true);
		
		// These junior defaults are what a level outside the three handled cases ends up with,
		// because the default branch changes nothing.
		string background = "popupJunior";
		string header = "juniorText";
		string logo = "juniorSide";
		Color storePopupBookColor = juniorColor;
		Texture2D starLayout = juniorStar;
		
		switch(stickerLevel)
		{
		case STICKER_LEVEL.JUNIOR:
			{
				if(isMapScene)
				{
					// The atlas is swapped before the sprite names are assigned further down, so
					// the new names are looked up in this atlas.
					textHeader.atlas = mapA;
					if(logoHeaders.Length > 0)
					{
						for(int i = 0; i < logoHeaders.Length; i++)
						{
							logoHeaders[i].atlas = mapA;
						}
					}
				}
				
				background = "popupJunior";
				starLayout = juniorStar;
				header = "juniorText";
				logo = "juniorSide";
				storePopupBookColor = juniorColor;
				break;
			}
		case STICKER_LEVEL.GREAT:
			{
				if(isMapScene)
				{
					textHeader.atlas = mapA;
					if(logoHeaders.Length > 0)
					{
						for(int i = 0; i < logoHeaders.Length; i++)
						{
							logoHeaders[i].atlas = mapA;
						}
					}
				}
				
				background = "popupGreat";
				starLayout = greatStar;
				header = "greatText";
				logo = "greatSide";
				storePopupBookColor = greatColor;
				break;
			}
		case STICKER_LEVEL.SUPER:
			{
				if(isMapScene)
				{
					textHeader.atlas = mapB;
					if(logoHeaders.Length > 0)
					{
						for(int i = 0; i < logoHeaders.Length; i++)
						{
							logoHeaders[i].atlas = mapB;
						}
					}
				}
				
				background = "popupSuper";
				starLayout = superStar;
				header = "superText";
				logo = "superSide";
				storePopupBookColor = superColor;
				break;
			}
		default:
			break;
		}
		
		if(backgrounds.Length > 0)
		{
			// Every background widget gets the same sprite name.
			for(int i = 0; i < backgrounds.Length; i++)
			{
				backgrounds[i].spriteName = background;
			}
		}
		
		// If either the widget or the level's texture is missing, the star keeps whatever texture
		// it had before.
		if(star != null && starLayout != null)
		{
			star.mainTexture = starLayout;
		}
		
		if(textHeader != null)
		{
			textHeader.spriteName = header;
		}
		
		if(logoHeaders.Length > 0)
		{
			for(int i = 0; i < logoHeaders.Length; i++)
			{
				logoHeaders[i].spriteName = logo;
			}
		}
	}
}
