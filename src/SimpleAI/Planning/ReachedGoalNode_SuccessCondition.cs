/*
 * Success condition that holds when the node passed to Evaluate is the goal stored by Awake, so
 * Awake must run first to set the goal.
 */
using UnityEngine;

namespace SimpleAI.Planning
{
    //------------------------------------------------------------------------
    public class ReachedGoalNode_SuccessCondition : SuccessCondition
    {
        // Data
        private Node m_goalNode;

        //------------------------------------------------------------------------
        public void Awake(Node goalNode)
        {
            m_goalNode = goalNode;
        }

        //------------------------------------------------------------------------
        public override bool Evaluate(Node currentNode)
        {
            // Uses Node's == operator, which without an overload means reference identity, so a
            // separate but equal Node does not match.
            if(m_goalNode == currentNode)
            {
                return true;
            }
            return false;
        }
    }
}
