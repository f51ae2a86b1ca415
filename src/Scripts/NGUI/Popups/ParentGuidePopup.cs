using UnityEngine;
using System.Collections;

public class ParentGuidePopup : PopupClass
{
	private int germanTextSize = 21;
	[SerializeField]
	private UILabel[] paragraphsToAdjustTextSizeFor;
	public ParentGuidePopup()
	{
	}

	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.PARENT_GUIDE;
		SetTransitionIn(true);
		//get the current language and the language folder
		string _languageFolder;
		// Languages with no entry in LOCALE_FOLDERS use the English folder, so the German check
		// below fails for them and the labels keep their default size.
		if(!Constants.LOCALE_FOLDERS.TryGetValue(Localization.instance.currentLanguage, out _languageFolder))
		{
			_languageFolder = Constants.LOCALE_FOLDERS["English"];
		}
		//if the language folder is the german language folder
		if(_languageFolder == Constants.LOCALE_FOLDERS["German"])
		{
			//iterate through the labels
			for(int labelNumber = 0; labelNumber < paragraphsToAdjustTextSizeFor.Length; labelNumber++){
				//set the text size
				paragraphsToAdjustTextSizeFor[labelNumber].fontSize = germanTextSize;
			}
		}
	}
	
	IEnumerator Start()
	{
		// Stays active until the scene manager is ready and then hides itself, after Awake has
		// already run.
		while (!SceneManager.Instance.isReady)
		{
			yield return null;
		}
		gameObject.SetActive(false);
		yield return SceneManager.Instance.sync();
	}
}
