/*
 * Rotates target around the Y axis by minus the horizontal drag delta, in degrees, on each drag.
 */
using UnityEngine;

public class UIDragYRotate : MonoBehaviour 
{
    public Transform target;
    public float speed = 10;

	void OnDrag(Vector2 delta)
	{
		if (this.target == null)
		{
			return;
		}

		this.target.localRotation = Quaternion.Euler(0, -delta.x, 0) * this.target.localRotation;
	}
}
