/*
 * Spins its GameObject every frame at separate X, Y and Z speeds in degrees per second.
 */
using UnityEngine;

public class SM_rotateThis : MonoBehaviour {
	public float rotationSpeedX = 90f;
	public float rotationSpeedY = 0f;
	public float rotationSpeedZ = 0f;

	// Update is called once per frame
	void Update () {

		// Scaling by frame time keeps the turn rate steady; 90 at 0.02 s turns 1.8 degrees.
		float dTime = Time.deltaTime;
		transform.Rotate(rotationSpeedX * dTime,rotationSpeedY * dTime,rotationSpeedZ * dTime);
	}
}
