/*
 * Shows the splash scene. Awake maps the system language to a locale folder, falling back to the
 * English entry. It loads the matching normal and bold fonts from Resources and sets them as
 * replacements for the serialized reference fonts before running the base setup. Start waits for
 * the manager, makes the panel fully visible and syncs.
 */
using System.Collections;
using UnityEngine;

public class SplashScene : SceneClass 
{
    [SerializeField]
    private UIFont referenceNormalFont;
    [SerializeField]
    private UIFont referenceBoldFont;

    protected override void OnCompletedChanged()
    {
        base.OnCompletedChanged();

        // Unlike the base, which hides only at alpha 0, the splash is hidden after any completed
        // transition, including a fade-in.
        this.gameObject.SetActive(false);
    }

	protected override void Awake()
    {
		// SystemLanguage names such as English become the key looked up below; a name without an
		// entry falls back to English.
		string currentLocale = Application.systemLanguage.ToString ();
        Localization.instance.currentLanguage = currentLocale;

        string locale;
        if (!Constants.LOCALE_FOLDERS.TryGetValue(Localization.instance.currentLanguage, out locale))
        {
            locale = Constants.LOCALE_FOLDERS["English"];
        }

        string referenceNormalFontName = string.Empty;
        string referenceBoldFontName = string.Empty;
        // Folder values are compared, so any language that maps to the English folder also gets
        // the first font pair.
        if (locale == Constants.LOCALE_FOLDERS["English"])
        {
            referenceNormalFontName = "Fonts/nickPreschool-Normal";
            referenceBoldFontName = "Fonts/nickPreschool-Bold";
        }
        else
        {
            referenceNormalFontName = "Fonts/Comfortaa-Regular";
            referenceBoldFontName = "Fonts/Comfortaa-Bold";
        }

        GameObject referenceNormalFont = Resources.Load(referenceNormalFontName) as GameObject;
        this.referenceNormalFont.replacement = referenceNormalFont.GetComponent <UIFont> ();

        GameObject referenceBoldFont = Resources.Load(referenceBoldFontName) as GameObject;
        this.referenceBoldFont.replacement = referenceBoldFont.GetComponent<UIFont>();

        // Runs after the fonts are replaced and before _type is set, because the base setup does
        // not assign a type.
        base.Awake();

        _type = SCENE.SPLASH;
	}

    private IEnumerator Start()
    {
        while (!SceneManager.Instance.isReady)
        {
            yield return null;
        }

        this.SetTransitionOut();

        yield return SceneManager.Instance.sync();
    }
}
