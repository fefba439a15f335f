/*
 * Kills any SimpleCircle whose collider enters this trigger.
 */
using UnityEngine;

public class SimpleCircleKiller : MonoBehaviour
{

	public void OnTriggerEnter2D (Collider2D coll)
	{
		SimpleCircle circle = coll.gameObject.GetComponent<SimpleCircle> ();
		circle.KillCircle ();
	}

}
