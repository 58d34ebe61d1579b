/*
 * Spins the object about its Y axis at speed degrees per second from a random starting heading.
 */
using UnityEngine;

public class SwarmCenter : MonoBehaviour
{
	public float speed;
	void Start()
	{
		transform.Rotate(new Vector3(0f, Random.Range(0f, 360f), 0f));
	}

	void Update()
	{
        transform.Rotate(new Vector3(0f, speed * Time.deltaTime, 0f));
	}
}
