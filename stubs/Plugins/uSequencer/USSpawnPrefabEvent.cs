using UnityEngine;

// Stand-in for WellFired uSequencer: an event that spawns a copy of spawnPrefab when it fires (at
// the affected object, if any) and removes it when the sequence stops or goes back before it.
namespace WellFired
{
    public class USSpawnPrefabEvent : USEventBase
    {
        public GameObject spawnPrefab;

        private GameObject spawned;

        public override void FireEvent()
        {
            if (!spawnPrefab)
                return;
            spawned = Instantiate(spawnPrefab);
            GameObject at = AffectedObject;
            if (at)
            {
                spawned.transform.position = at.transform.position;
                spawned.transform.rotation = at.transform.rotation;
            }
        }

        public override void ProcessEvent(float runningTime)
        {
        }

        public override void StopEvent()
        {
            UndoEvent();
        }

        public override void UndoEvent()
        {
            if (spawned)
                Destroy(spawned);
            spawned = null;
        }
    }
}
