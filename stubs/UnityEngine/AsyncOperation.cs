// Stand-in for the Unity engine: AsyncOperation, a load that a coroutine can wait for. Loads here finish at once, so isDone is true from the start.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }
}
