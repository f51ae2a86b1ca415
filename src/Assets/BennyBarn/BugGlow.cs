/*
 * Shrinks one glow trail piece on every axis and fades its sprite on each call. GameUpdate returns
 * true once alpha falls below 0.1, so the caller knows to remove it.
 */
using UnityEngine;

public class BugGlow : MonoBehaviour
{
	public UISprite glowSprite;
	
	void Awake()
	{
		glowSprite.alpha = 0.5f;
	}
	
	public bool GameUpdate( float delta )
	{
		Vector3 localScale = transform.localScale;
		
		localScale.x = localScale.x -= delta;
		localScale.y = localScale.y -= delta;
		localScale.z = localScale.z -= delta;
		
		if ( localScale.x < 0.2f )
		{
			localScale.x = 0.2f;
		}
		if ( localScale.y < 0.2f )
		{
			localScale.y = 0.2f;
		}
		if ( localScale.z < 0.2f )
		{
			localScale.z = 0.2f;
		}
		
		transform.localScale = localScale;
		
		// Alpha starts at 0.5 and loses delta/2 per call, so the glow fades out after about 0.8 of
		// total delta.
		glowSprite.alpha = glowSprite.alpha - ( delta / 2f );
		
		return ( glowSprite.alpha < 0.1f );
	}
}
