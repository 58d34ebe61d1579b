using UnityEngine;

// Stand-in for WellFired uSequencer: groups the timelines of one object; the events under it act on
// AffectedObject.
namespace WellFired
{
    public class USTimelineContainer : MonoBehaviour
    {
        public Transform AffectedObject;
    }
}
