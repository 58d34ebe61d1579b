using UnityEngine;

// Stand-in for WellFired uSequencer: the base of an event on a sequence's timeline. The sequence
// calls FireEvent at FireTime, ProcessEvent while it runs (with the time since it fired), EndEvent
// after Duration, StopEvent when the sequence stops and UndoEvent when the time goes back before it.
namespace WellFired
{
    public abstract class USEventBase : MonoBehaviour
    {
        public float FireTime;
        public float Duration = -1f;

        public USSequencer Sequence
        {
            get { return FindInParents<USSequencer>(); }
        }

        public GameObject AffectedObject
        {
            get
            {
                USTimelineContainer container = FindInParents<USTimelineContainer>();
                if (container == null || container.AffectedObject == null)
                    return null;
                return container.AffectedObject.gameObject;
            }
        }

        private T FindInParents<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public abstract void FireEvent();

        public abstract void ProcessEvent(float runningTime);

        public virtual void StopEvent() { }

        public virtual void EndEvent() { }

        public virtual void UndoEvent() { }
    }
}
