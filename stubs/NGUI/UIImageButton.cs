// Stand-in for NGUI 3.x UIImageButton: swaps the target sprite's name on hover / press / disable; isEnabled follows its collider.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { Collider col = GetComponent<Collider>(); return col != null && col.enabled; }
		set
		{
			Collider col = GetComponent<Collider>();
			if (col == null || col.enabled == value) return;
			col.enabled = value;
			SetSprite(value ? normalSprite : disabledSprite);
		}
	}

	void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); }

	void OnHover(bool isOver) { if (isEnabled && enabled) SetSprite(isOver ? hoverSprite : normalSprite); }
	void OnPress(bool pressed) { if (isEnabled && enabled) SetSprite(pressed ? pressedSprite : normalSprite); }

	void SetSprite(string sprite)
	{
		if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
	}
}
