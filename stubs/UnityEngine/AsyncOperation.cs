// Stand-in for the Unity engine: AsyncOperation and its kinds (ResourceRequest, AssetBundleRequest), a load
// that a coroutine can wait for. Loads here finish at once, so isDone is true from the start.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return m_Asset != null ? new[] { m_Asset } : new Object[0]; } }
    }
}
