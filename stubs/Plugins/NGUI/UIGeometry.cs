// Replacement for the NGUI library, written from the game's calls: UIGeometry, the vertex lists a
// widget fills (kept on the CPU, nothing is drawn).
using UnityEngine;

public class UIGeometry
{
	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();

	public bool hasVertices { get { return verts.size > 0; } }

	public void Clear()
	{
		verts.Clear();
		uvs.Clear();
		cols.Clear();
	}
}
