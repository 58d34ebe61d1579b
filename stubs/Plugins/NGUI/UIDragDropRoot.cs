// Replacement for the NGUI library, written from the game's calls: UIDragDropRoot, marks the object that
// dragged items are moved under while being dragged.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;

	void OnEnable() { root = transform; }

	void OnDisable() { if (root == transform) root = null; }
}
