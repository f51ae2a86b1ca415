// Stand-in for NGUI 3.x UIInput: a text field; value is cut to characterLimit and shown on its label (defaultText when empty).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set { mValue = Validate(value); UpdateLabel(); }
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; if (value) UICamera.selectedObject = gameObject; }
	}

	// the text as the field would take it: no null, at most characterLimit characters
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		if (characterLimit > 0 && val.Length > characterLimit) val = val.Substring(0, characterLimit);
		return val;
	}

	void Awake() { if (label == null) label = GetComponentInChildren<UILabel>(); }

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
