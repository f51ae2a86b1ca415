// Stand-in for NGUI 3.x UISpriteData: one sprite of an atlas (its name).
[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
}
