// Replacement for the NGUI library, written from the game's calls: UIGeometry, the quads a widget
// produced at its last fill (positions, texture coordinates, colours). Kept in memory; never drawn.
using UnityEngine;

public class UIGeometry
{
	public readonly BetterList<Vector3> verts = new BetterList<Vector3>();
	public readonly BetterList<Vector2> uvs = new BetterList<Vector2>();
	public readonly BetterList<Color32> cols = new BetterList<Color32>();

	public bool hasVertices { get { return verts.size != 0; } }

	public void Clear()
	{
		verts.Clear();
		uvs.Clear();
		cols.Clear();
	}
}
