/*
 * Hitting the crater sends a "Ball" object to BallInCrater, stripping its collider first; any
 * other object triggers PathFinished.
 */
using UnityEngine;

namespace PurplePlanet{
	public class GoalCrater : MonoBehaviour {
		void OnCollisionEnter2D(Collision2D other){
			if(other.gameObject.name.Contains("Ball")){
				Destroy(other.collider); //prevents the ball from bouncing
				PurplePlanetGame.BallInCrater();
			}else{
				PurplePlanetGame.PathFinished();
			}
		}
		
	}
}
