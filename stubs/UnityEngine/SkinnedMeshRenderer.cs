// Stand-in for the Unity engine: SkinnedMeshRenderer; holds its mesh and bones, BakeMesh copies the mesh.
namespace UnityEngine
{
    public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Mesh sharedMesh;
        public SkinQuality quality;
        public bool updateWhenOffscreen;

        internal override Bounds LocalBounds() { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero); }

        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) return;
            mesh.Clear();
            if (sharedMesh != null) mesh.CopyFrom(sharedMesh);
        }
    }
}
