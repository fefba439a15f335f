/*
 * Resolves a collision between two circles as a singleton. It orders the pair and reserves both
 * circles so repeated trigger calls are ignored. Then, over several fixed steps, it pulls the
 * lower circle into the higher one before applying the outcome. Two ordinary circles turn their
 * combined points into score, may spawn a new circle and use their power-ups. A pair with one
 * death-tagged circle costs a life, and two death circles post an achievement. Both circles are
 * then released from the reservation list and killed, and a merged total outside 1 to 9 triggers
 * the game manager's Explode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleCollision : MonoBehaviour {

	[SerializeField] private AudioSource m_source;

	private List<Circle> collisions = new List<Circle>();

	private static CircleCollision s_instance;

	private CanvasSettings m_canvasSettings {get { return CanvasSettings.GetInstance(); }}
	private CircleSpawner m_circleSpawner {get {return CircleSpawner.GetInstance();}}
	private GameStats m_gameStats {get {return GameStats.GetInstance(); }}
	private HealthManager m_healthManager {get {return HealthManager.GetInstance(); }}
	private GameManager m_gameManager { get { return GameManager.GetInstance(); } }

	public static CircleCollision GetInstance () {
		return s_instance;
	}
	void Awake() {
		if (!s_instance) {
			s_instance = this;
		}
	}

	public void CollideCircles (Circle circle1, Circle circle2) {
		
		var circle1HasMorePoints = circle1.Points >= circle2.Points;
		var circle1IsConected = circle1.State == Circle.state.Controlling || circle1.State == Circle.state.Locked;
		var circle2IsConected = circle2.State == Circle.state.Controlling || circle2.State == Circle.state.Locked;
		// A connected circle1 always wins. Otherwise circle1 wins with equal or more points,
		// unless circle2 is connected. Example: circle1 free with 3 points and circle2 locked with
		// 1 point makes circle2 the high circle.
		var firstCircle = (circle1IsConected || circle1HasMorePoints && !circle2IsConected) ? circle1 : circle2;
		var secondCircle = (circle1IsConected || circle1HasMorePoints && !circle2IsConected) ? circle2 : circle1;
		InternalCollideCircles (firstCircle, secondCircle);
	}

	private void InternalCollideCircles (Circle highCircle, Circle lowCircle) {
		
		if (collisions.Contains (highCircle) || collisions.Contains (lowCircle)) {
			return;
		}

		highCircle.DisableCollider ();
		lowCircle.DisableCollider ();

		collisions.Add (highCircle);
		collisions.Add (lowCircle);

		StartCoroutine (CollisionAnimation (highCircle, lowCircle));
	}

	private IEnumerator CollisionAnimation (Circle highCircle, Circle lowCircle) {
		yield return null;
		var highDeath = highCircle.gameObject.ContainsTag("death");
		var lowDeath = lowCircle.gameObject.ContainsTag("death");
		// The sound plays when neither circle or both circles carry the death tag, and a mixed
		// pair stays silent.
		if (!highDeath || lowDeath) {
			if (highDeath || !lowDeath) {
				m_source.Play();
			}
		}

		while (true) {
			var distance = Vector3.Distance (highCircle.Position, lowCircle.Position);
			var normalize = Vector3.Normalize (highCircle.Position - lowCircle.Position);
			var collisionSpeed = lowCircle.Speed;
			lowCircle.SetPosition (lowCircle.Position + normalize * collisionSpeed);
			// The move happens before the check, so the loop ends once the distance measured
			// before the step is within one step of speed.
			if (distance <= collisionSpeed) {
				break;
			}
			
			yield return new WaitForFixedUpdate ();
		}

		var explode = false;		

		if (highDeath || lowDeath) {
			
			if (!highDeath || !lowDeath) {
				m_healthManager.RemoveLife();
			} else {
				GoogleGamePlugin.GetInstance().PostAchievement("ACHIEVEMENT_ID_PLACEHOLDER_A", 100.0f);
			}			
		} else {
			var spawnPoint = new Vector2 (m_canvasSettings.Convert (highCircle.Position.x), m_canvasSettings.Convert (highCircle.Position.y));
			var points = highCircle.Points + lowCircle.Points;

			explode = CalculatePoints (spawnPoint, points);
			

			lowCircle.UserPoweUp ();
			highCircle.UserPoweUp ();
		}

		// Reads the pair's own point values, not their merged sum, so 18 on either circle
		// qualifies.
		if (highCircle.Points >= 18 || lowCircle.Points >= 18) {
			GoogleGamePlugin.GetInstance().PostAchievement("ACHIEVEMENT_ID_PLACEHOLDER_B", 100.0f);
		}


		collisions.Remove (highCircle);
		collisions.Remove (lowCircle);

		highCircle.KillCircle ();
		lowCircle.KillCircle ();

		if (explode) {
			m_gameManager.Explode();
		}
	}

	private bool CalculatePoints(Vector2 spawnPoint, int points) 
	{
		FloatingScoreController.GetInstance().ShowPoints(spawnPoint, points);
		m_gameStats.AddScore(points);
		// Only totals from 1 to 9 spawn a new circle at the high circle's position, and any other
		// total returns true to trigger an explosion. For example, 4 + 5 spawns a 9, while 6 + 4
		// explodes.
		if (points > 0 && points < 10) {
			m_circleSpawner.SpawnCircleAtLocation (spawnPoint, points, true);
			return false;
		}
		return true;
	}
}
