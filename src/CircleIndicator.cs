/*
 * Draws a ring of pooled marker sprites around an anchor and keeps the ring centred on that anchor
 * while it is shown. Show converts the radius to canvas units, spaces one marker per 30 units of
 * circumference, and places each marker through SetPointAtAngle, which reuses a pooled object or
 * instantiates a new one. Move then copies the anchor's position on each fixed update until Hide
 * clears m_active and deactivates the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class CircleIndicator : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it unchanged.
	/// </summary>
	static CircleIndicator s_instance;


	private CanvasSettings m_canvasSettings { get { return CanvasSettings.GetInstance(); } }

	[SerializeField] private List<GameObject> m_pool = new List<GameObject>();

	public GameObject prefab;
	private Transform m_transform;

	private Transform m_gameObjectAnchor;

	private bool m_active = false;

	private float m_spriteSize = 30.0f;

	public static CircleIndicator GetInstance() {
		return s_instance;
	}

	void Awake ()
	{
		if (!s_instance) {
			s_instance = this;
		}

		m_transform = this.transform;

		foreach (GameObject item in m_pool) {
			item.SetActive (false);
		}
	}

	public void Show (Transform gameObjectAnchor, float radius)
	{
		radius = m_canvasSettings.Convert (radius);

		m_gameObjectAnchor = gameObjectAnchor;

		float circumference = 6.283f * radius;
		// The count is truncated. A converted radius of 150 gives a circumference of about 942, so
		// 31 markers are placed about 11.6 degrees apart; below a radius of about 4.8, no marker
		// is placed.
		int numberOfIndicators = (int)(circumference / m_spriteSize);

		for (int i = 0; i < numberOfIndicators; i++) {
			SetPointAtAngle (i, radius, (360.0f / numberOfIndicators) * i);
		}

		m_active = true;

		StartCoroutine (Move ());
	}

	void SetPointAtAngle (int index, float radius, float ang)
	{
		Vector2 position2d;

		position2d.x = radius * Mathf.Cos (ang * Mathf.Deg2Rad);
		position2d.y = radius * Mathf.Sin (ang * Mathf.Deg2Rad);

		Quaternion rotation = Quaternion.FromToRotation(Vector2.up, position2d);

		GameObject indicator = null;

		if (index > m_pool.Count - 1) {

			// Parenting with worldPositionStays false turns the circle coordinates into the
			// marker's local position.
			indicator = Instantiate (prefab, position2d, rotation);
			indicator.transform.SetParent (m_transform, false);

			m_pool.Add (indicator);

		} else {

			m_pool [index].SetActive (true);

			Transform transform = m_pool [index].transform;

			transform.rotation = rotation;
			transform.localPosition = position2d;
		}
	}


	public void Hide ()
	{
		m_active = false;

		foreach (var item in m_pool) {
			item.SetActive (false);
		}
	}

	public IEnumerator Move ()
	{
		while (m_active) {
		
			m_transform.position = m_gameObjectAnchor.position;

			yield return new WaitForFixedUpdate ();
		}
	}

}
