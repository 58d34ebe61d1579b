using UnityEngine;


public class LookAtCam : MonoBehaviour
{
	void Start()
	{
   
	}

	void Update()
	{
		// Camera.current is the camera rendering right now and can be null during Update.
		if (Camera.current != null)
		    transform.LookAt(Camera.current.transform.position);
	}
}
