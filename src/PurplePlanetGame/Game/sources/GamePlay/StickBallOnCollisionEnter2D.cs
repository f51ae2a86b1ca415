using UnityEngine;

namespace PurplePlanet
{
	/// <summary>
	/// Slow down the ball when it collides with the given object
	/// </summary>
	public class StickBallOnCollisionEnter2D : MonoBehaviour 
	{
		//Name of lame object to look for if item involved is not null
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
			// Do not run custom script if gameobject is null
			if(collisionTargetName == string.Empty)
			{
				// Every name contains the empty string, so an empty target would slow any object,
				// and the component removes itself instead.
				Destroy(this);
				return;
			}
		}
		
		//Check for collision with object
		/// <summary>
		/// OnCollisionEnter2D this instance.
		/// When entered, we will slow the item down
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		private void OnCollisionEnter2D(Collision2D other)
		{
			// if the object is confirmed
			if(other.gameObject.name.Contains(collisionTargetName))
			{
				// Both speeds drop to a quarter on each matching contact: 8 becomes 2, and a
				// second hit brings it to 0.5.
				other.rigidbody.velocity *= .25f;
				other.rigidbody.angularVelocity *= .25f;
			}
		}
	}
}
