using UnityEngine;


public class LookAtCam : MonoBehaviour
{
	void Start()
	{
   
	}

	void Update()
	{
		// Camera.main is the camera tagged MainCamera and can be null if none exists.
		if (Camera.main != null)
		    transform.LookAt(Camera.main.transform.position);
	}
}
