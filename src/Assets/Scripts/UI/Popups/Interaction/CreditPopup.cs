/*
 * Builds the scrolling credits list once at start from the Credits text resource. Tags split the
 * text into fragments, and each fragment becomes either an atlas sprite or a label, stacked top to
 * bottom inside container. A box collider sized to the stack lets the scroll view drag it.
 * ShowPopup and HidePopup reset the scroll position around the base popup transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreditPopup : PopupClass
{
	private const float SPACE			= 10;
	private const float START_Y			= 210;
	private const int FIXED_WIDTH		= 900;

	public UIFont font;
	public UIAtlas titleAtlas;
	public GameObject container;

	private GameObject[] _creditObjects;
	private string _data;
	private UIScrollView _dragPanel;

	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.CREDIT;
		SetTransitionIn(true);
	}

	private IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady) yield return null;
		// The container's parent must carry the UIScrollView used for resets and scrollbar
		// updates.
		_dragPanel = container.transform.parent.GetComponent<UIScrollView>();

		TextAsset credit = Resources.Load("XML/Credits") as TextAsset;
		_data = credit.text;

		// Returns every non-empty piece both inside and between IMAGE blocks, or null if there are
		// none.
		List<string> imageNames = GetNamebyTag(_data, "[IMAGE]", "[/IMAGE]");
		if (imageNames != null)
		{
			List<string> creditList = new List<string>();
			for (int i = 0; i < imageNames.Count; i++)
			{
				// Splitting on the COPY start tag leaves the closing COPY tag on copy text, which
				// the loop below uses to tell copy apart from titles.
				creditList.AddRange(GetNamebyTag(imageNames[i], "[COPY]"));
			}

			if (creditList != null && creditList.Count > 0)
			{
				imageNames.Clear();
				_creditObjects = new GameObject[creditList.Count];
				float startY = START_Y;
				for (int i = 0; i < creditList.Count; i++)
				{
					// A fragment naming a png becomes a sprite named without the extension. Copy
					// fragments become size-32 labels, and all other fragments, including
					// whitespace-only ones, become size-50 labels with a larger gap.
					if(creditList[i].IndexOf(".png") > -1)
					{
						string imageName = creditList[i].Replace(".png", string.Empty);
						_creditObjects[i] = new GameObject(imageName);
						UISprite sprite = _creditObjects[i].AddComponent<UISprite>();
						sprite.gameObject.layer = container.layer;
						sprite.atlas = titleAtlas;
						sprite.spriteName = imageName;
						sprite.MakePixelPerfect();
						sprite.pivot = UIWidget.Pivot.Top;
						_creditObjects[i].transform.parent = container.transform;
						_creditObjects[i].transform.localPosition = new Vector3(0, startY, 0);
						_creditObjects[i].transform.localEulerAngles = Vector3.zero;
						_creditObjects[i].transform.localScale = Vector3.one;
						// startY walks down by each item's height plus its gap, so it ends at the
						// bottom of the stack.
						startY -= (sprite.height + SPACE);
					}
					else if(creditList[i].IndexOf("[/COPY]") > -1)
					{
						string copyText = creditList[i].Replace("[/COPY]", string.Empty);
						_creditObjects[i] = new GameObject("CopyLabel");
						UILabel label = _creditObjects[i].AddComponent<UILabel>();
						label.gameObject.layer = container.layer;
						label.ambigiousFont = font.replacement;
						label.fontSize = 32;
						label.fontStyle = FontStyle.Bold;
						label.pivot = UIWidget.Pivot.Top;
						label.overflowMethod = UILabel.Overflow.ResizeHeight;
						label.width = FIXED_WIDTH;
						label.text = copyText;
						_creditObjects[i].transform.parent = container.transform;
						_creditObjects[i].transform.localPosition = new Vector3(0, startY, 0);
						_creditObjects[i].transform.localEulerAngles = Vector3.zero;
						_creditObjects[i].transform.localScale = Vector3.one;
						startY -= (label.height + SPACE);
					}
					else
					{
						string copyText = creditList[i];
						_creditObjects[i] = new GameObject("Label");
						UILabel label = _creditObjects[i].AddComponent<UILabel>();
						label.gameObject.layer = container.layer;
						label.ambigiousFont = font.replacement;
						label.fontSize = 50;
						label.fontStyle = FontStyle.Bold;
						label.pivot = UIWidget.Pivot.Top;
						label.overflowMethod = UILabel.Overflow.ResizeHeight;
						label.width = FIXED_WIDTH;
						label.text = copyText;
						_creditObjects[i].transform.parent = container.transform;
						_creditObjects[i].transform.localPosition = new Vector3(0, startY, 0);
						_creditObjects[i].transform.localEulerAngles = Vector3.zero;
						_creditObjects[i].transform.localScale = Vector3.one;
						startY -= (label.height + 20);
					}
				}

				// For example, if the stack uses 1000 units, startY ends at -790 and newHeight is
				// 990, so the collider centred at -285 spans from 210 down to -780.
				float newHeight = Mathf.Abs(startY) + 200;

				BoxCollider boxCollider = container.AddComponent<BoxCollider>();
				boxCollider.center = new Vector3(0, -newHeight*0.5f + START_Y, 0);
				boxCollider.size = new Vector3(FIXED_WIDTH, newHeight, 0);
				container.AddComponent<UIDragScrollView>();
			}
		}
		_dragPanel.ResetPosition();
		// Stays inactive until the popup is shown.
		gameObject.SetActive(false);
	}


	/* ==================================== PUBLIC ==================================== */
	public override void ShowPopup()
	{
		container.transform.localPosition = Vector3.zero;
		_dragPanel.UpdateScrollbars(true);
		_dragPanel.ResetPosition();
		base.ShowPopup();
	}

	public override void HidePopup()
	{
		container.transform.localPosition = new Vector3(0, -0.01f, 0);
		_dragPanel.UpdateScrollbars(true);
		base.HidePopup();
	}

	/* ================================== HELPER ================================== */
	private List<string> GetNamebyTag(string data, string tag)
	{
		// Any '|' already in the data also acts as a split point; returns null rather than an
		// empty list when every piece is empty.
		List<string> objNames = new List<string>();
		data = data.Replace(tag, "|");
		string[] nameSplit = data.Split('|');
		for (int i = 0; i < nameSplit.Length; i++)
		{
			if (nameSplit[i] == string.Empty) continue;
			objNames.Add(nameSplit[i]);
		}

		if (objNames.Count > 0)
		{
			return objNames;
		}

		return null;
	}

	private List<string> GetNamebyTag(string data, string startTag, string endTag)
	{
		// Both tags become the same separator, so the result mixes text inside and outside the tag
		// pairs in document order; returns null when nothing is left.
		List<string> objNames = new List<string>();
		data = data.Replace(startTag, "|");
		string[] nameSplit = data.Split('|');
		for (int i = 0; i < nameSplit.Length; i++)
		{
			if (nameSplit[i] == string.Empty) continue;
			nameSplit[i] = nameSplit[i].Replace(endTag, "|");
			string[] imagels = nameSplit[i].Split('|');
			for (int j = 0; j < imagels.Length; j++)
			{
				if (imagels[j] != string.Empty) objNames.Add(imagels[j]);
			}
		}

		if (objNames.Count > 0)
		{
			return objNames;
		}

		return null;
	}
}
