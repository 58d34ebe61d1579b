/*
 * Forwards drags on this object to the linked 3D scroll view's Move.
 */
using UnityEngine;

public class UIDragScrollview3D : MonoBehaviour {

	public UIScrollview3D scrollview3D;

	void OnDrag(Vector2 vec)
	{
		scrollview3D.Move(vec);
	}
}
