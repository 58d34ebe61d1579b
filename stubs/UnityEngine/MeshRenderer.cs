// Stand-in for the Unity engine: MeshRenderer, draws the MeshFilter's mesh (here: holds its settings).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
