/*
 * Keeps a cached star count for the current user, caps additions at 999, writes the result back to
 * the user data and saves it. After each update or reset it notifies onUpdateStar subscribers.
 */
using UnityEngine;

public static class StarManager {
	public delegate void OnUpdateStar(int currentStar);
	public static event OnUpdateStar onUpdateStar;
	
	private const int MAX_STARS = 999;
	
	private static int _currentStar;
	private static bool _isLoadStar=false;

	/// <summary>
	/// Reads user data only on the first access. Later reads return the cache, which UpdateStar and
	/// ResetStar keep in step.
	/// </summary>
	public static int currentStar
	{
		get 
		{ 
			if(!_isLoadStar)
			{
				_isLoadStar=true;
				_currentStar = Constants.CurrentUserData().stars;
			}
			return _currentStar;
		}
	}

	public static void UpdateStar()
	{
		_currentStar = Constants.CurrentUserData().stars;
		onUpdateStar(_currentStar);
	}
	
	public static void UpdateStar(int starToIncrement)
	{
		// Example: 995 stars plus 10 gives 1005, which is capped to 999. Negative amounts, such as
		// a sticker price, subtract and are left out of totalStarsAllTime.
		_currentStar = Constants.CurrentUserData().stars + starToIncrement;
		_currentStar = Mathf.Min(_currentStar, MAX_STARS);
		
		Constants.CurrentUserData().stars = _currentStar;
		
		if(starToIncrement > 0)
		{
			Constants.CurrentUserData().totalStarsAllTime += starToIncrement;
		}
		
		SaveLoadData.SaveData();
		
		onUpdateStar(_currentStar);
	}
	
	public static void ResetStar()
	{
		_currentStar = 0;
		Constants.CurrentUserData().stars = _currentStar;		
		SaveLoadData.SaveData();
		
		onUpdateStar(_currentStar);
	}
	
}
