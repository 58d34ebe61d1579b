// Replacement for the NGUI library, written from the game's calls: UIDragDropRoot, marks the object
// that carried items (UIDragDropItem) are put under while the player drags them.
using UnityEngine;

public class UIDragDropRoot : MonoBehaviour
{
	/// <summary>The active drag root's transform (null when there is none).</summary>
	public static Transform root;

	void OnEnable() { root = transform; }

	void OnDisable() { if (root == transform) root = null; }
}
