using UnityEngine;

// Swaps a UITexture's texture for the current language's one: Textures/<language folder>/<texture name> (English keeps its own).
public class UILocalizeTexture : MonoBehaviour {
	void Start() {
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture == null || uiTexture.mainTexture == null) return;

		string folder;
		if (!Constants.LOCALE_FOLDERS.TryGetValue(Localization.instance.currentLanguage, out folder) || folder == Constants.LOCALE_FOLDERS["English"]) {
			return;
		}
		string name = uiTexture.mainTexture.name;
		name = name.Substring(name.LastIndexOf('/') + 1);
		Texture texture = Resources.Load("Textures/" + folder + "/" + name) as Texture;
		if (texture != null) {
			uiTexture.mainTexture = texture;
		}
	}
}
