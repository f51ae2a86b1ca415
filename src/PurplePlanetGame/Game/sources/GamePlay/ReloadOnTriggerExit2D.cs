using UnityEngine;

namespace PurplePlanet
{
	/// <summary>
	/// Reload the game instance when it hits this exit
	/// </summary>
	public class ReloadOnTriggerExit2D : MonoBehaviour 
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
				// Matching is a case-sensitive substring test on the other object's name. Every
				// name contains the empty string, so an empty target would fire for anything, and
				// the component removes itself instead.
				Destroy(this);
				return;
			}
		}
		
		//Check for trigger on object leaving
		/// <summary>
		/// OnTriggerExit2D this instance.
		/// Collider should be a trigger
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		private void OnTriggerExit2D(Collider2D other)
		{
			// if the object is confirmed
			if(other.name.Contains(collisionTargetName))
			{
				// we'll reload the level
				PurplePlanetGame.LoadCurrentLevel = true;
			}
		}
	}
}
