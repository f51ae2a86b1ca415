using UnityEngine;

namespace PurplePlanet
{
	/// <summary>
	/// Switch the sprite on the given object when the collision occurs.
	/// </summary>
	public class SwitchSpriteOnTriggerEnter2D : MonoBehaviour 
	{
		public UISprite targetSprite;
		
		//Name of lame object to look for if item involved is not null
		/// <summary>
		/// The name of the starting sprite.
		/// </summary>
		public string startingSpriteName = string.Empty;
		
		/// <summary>
		/// The name of the target sprite to change to.
		/// </summary>
		public string targetSpriteName = string.Empty;
		
		/// <summary>
		/// The name of the collision target.
		/// </summary>
		public string collisionTargetName = string.Empty;
		
		/// <summary>
		/// Awake this instance.  
		/// * Checks if target is null, blows itself up
		/// </summary>
		public void Awake()
		{
			// Look for a UISprite to change zeeee sprite name with?
			if (targetSprite == null)
			{
				// Falls back to a UISprite on the same object when none is assigned.
				targetSprite = GetComponent<UISprite>();
			}
			
			// Do not run custom script if gameobject is null
			if(targetSprite == null || 
			   targetSpriteName == string.Empty ||
			   collisionTargetName == string.Empty)
			{
				// Without a sprite, a target sprite name or a collision name there is nothing to
				// do. An empty collision name would match any object, since every name contains
				// it.
				Destroy(this);
				return;
			}
		}
		
		//Check for trigger on object entering
		/// <summary>
		/// OnTriggerEnter2D this instance.
		/// Must use onTiggerEnter because collider should be a trigger instead
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		private void OnTriggerEnter2D(Collider2D other)
		{
			// if the object is confirmed
			if(other.name.Contains(collisionTargetName))
			{
				// change the sprite over and destroyed yo self
				targetSprite.spriteName = targetSpriteName;
				// Removing the collider makes the switch happen once. The component stays, so
				// Highlight and DeHighlight still work.
				Destroy(collider);
			}
		}

		public void DeHighlight()
		{
			targetSprite.spriteName = startingSpriteName;
		}

		public void Highlight()
		{
			targetSprite.spriteName = targetSpriteName;
		}
	}
}
