/*
 * Each frame, waits until SceneManager.Instance reports ready, then activates every listed
 * GameObject once and removes this component. With no list, or an empty one, it removes itself at
 * once.
 */
using UnityEngine;

public class EnableAfterAssetManagerIsDone : MonoBehaviour {
	
	public GameObject[] GameObjectsToEnable;
	
	void Awake()
	{
		if ( GameObjectsToEnable == null || GameObjectsToEnable.Length <= 0 )
		{
			Destroy( this );
		}
	}
	
	void LateUpdate ()
	{
		if ( !SceneManager.Instance.isReady )
		{
			return;
		}
		
		foreach ( GameObject go in GameObjectsToEnable )
		{
			NGUITools.SetActive( go, true );
		}
		
		Destroy ( this );
	}
}
