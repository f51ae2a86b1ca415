using UnityEngine;

namespace PurplePlanet
{
	/// <summary>
	/// Force a total miss when the ball enters the given collider
	/// </summary>
	public class TotalMissOnTriggerEnter2D : MonoBehaviour 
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
				// Every name contains the empty string, so an empty target would count a miss for
				// any object, and the component removes itself. Once a match is seen, the collider
				// is destroyed, so each collider counts a miss at most once.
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
				// we'll show the total miss count
				PurplePlanetGame.TotalMiss();
				
				// I'm done here.
				Destroy(collider);
			}
		}
	}
}
