using UnityEngine;

namespace PurplePlanet
{
	/// <summary>
	/// Handles collisions for each of the space monsters after they are released.
	/// </summary>
	public class SpaceMonsterCollisions : MonoBehaviour 
	{
		/// <summary>
		/// When either axis of the relative velocity is under 1, the monster rebounds along the
		/// reflection at 75% of the relative speed, so 4 in gives 3 out. The random spin is added
		/// on every hit.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D col)
		{
			// If the red space monster is not glancing off, put spin on the space monster.
			if (Mathf.Abs(col.relativeVelocity.x) < 1.0f || Mathf.Abs(col.relativeVelocity.y) < 1.0f)
			{
				var normal = (Vector3)col.contacts[0].normal;
				
				var inVelocity = (Vector3)col.relativeVelocity.normalized;
				var reverseInVelocity = Vector3.Reflect(inVelocity, normal).normalized;
				rigidbody2D.velocity = new Vector2(reverseInVelocity.x, reverseInVelocity.y) * (col.relativeVelocity.magnitude * 0.75f);
			}
			
			// Always add random spin to top mushroom flung monsters.
			rigidbody2D.angularVelocity = Random.Range(-300.0f, 300.0f);
		}
	}
}
