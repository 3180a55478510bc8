/*
 * Moves its object along its own facing direction at a frame-rate-independent speed.
 */
using UnityEngine;

public class MoveForward : MonoBehaviour {

	public float speed = 10f;

	void Start () {
		
	}

	void Update () {
		
		transform.position += transform.forward * speed * Time.deltaTime;

	}
}
