using UnityEngine;

namespace SimpleAI.Planning
{
    /// <summary>
    /// Abstract test on a Node; subclasses override Evaluate to decide when the node satisfies
    /// them.
    /// </summary>
    public abstract class SuccessCondition
    {
        //------------------------------------------------------------------------
        public abstract bool Evaluate(Node currentNode);
    }
}
