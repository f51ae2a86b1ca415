/*
 * Keeps a child label showing the current star count by subscribing to StarManager.onUpdateStar in
 * Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;

public class StarObject : MonoBehaviour 
{
	private UILabel _starLabel;

	void OnDestroy()
	{
		StarManager.onUpdateStar -= OnUpdateStar;
	}

	void OnUpdateStar(int currentStar)
	{
		if(_starLabel != null)
		{
			_starLabel.text = currentStar.ToString();
		}
	}

	void Awake()
	{
		StarManager.onUpdateStar += OnUpdateStar;
		
		_starLabel = GetComponentInChildren<UILabel>();
	}
}
