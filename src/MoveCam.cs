/*
 * Moves its object along world Z at 0.2 units per second.
 */
using UnityEngine;

public class MoveCam : MonoBehaviour {

	private Vector3 speed = new Vector3(0, 0, 0.2f);

	void Start () {

	}

	void Update () {

		transform.position += speed * Time.deltaTime;

	}
}
