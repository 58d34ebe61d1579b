// Stand-in for the Unity engine: Physics. No simulation runs; raycasts test the world boxes (bounds) of the
// enabled colliders of the active objects, respecting the layer mask, nearest first. A ray that starts
// inside a collider does not hit it, as in the engine. Each frame the trigger contacts are found as the
// engine finds them: a trigger collider and a collider on an object with a body (Rigidbody or
// CharacterController) whose boxes overlap send OnTriggerEnter(other) to both objects when they start to
// overlap, and OnTriggerExit when they stop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics
    {
        // every layer but "Ignore Raycast" (layer 2)
        const int DefaultRaycastLayers = ~(1 << 2);

        internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (!c.enabled || c.gameObject == null || !c.gameObject.activeInHierarchy) return false;
            Bounds b = c.bounds;
            float d;
            if (!b.IntersectRay(ray, out d) || d < 0f || d > maxDistance) return false;
            Vector3 p = ray.GetPoint(d);
            hit.m_Collider = c;
            hit.m_Point = p;
            hit.m_Distance = d;
            return true;
        }

        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in EngineLoop.FindSceneObjects(typeof(Collider), false))
            {
                Collider c = (Collider)o;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h;
                if (RaycastCollider(c, ray, maxDistance, out h)) hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, maxDistance, layerMask).ToArray(); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

        static HashSet<KeyValuePair<Collider, Collider>> s_Contacts = new HashSet<KeyValuePair<Collider, Collider>>();

        static bool HasBody(Collider c)
        {
            return c is CharacterController || c.GetComponent<Rigidbody>() != null;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            if (pair.Key && pair.Value && pair.Key.gameObject.activeInHierarchy && pair.Value.gameObject.activeInHierarchy)
            {
                EngineLoop.SendMessageTo(pair.Key.gameObject, message, pair.Value);
                EngineLoop.SendMessageTo(pair.Value.gameObject, message, pair.Key);
            }
        }

        internal static void StepTriggers()
        {
            List<Collider> all = new List<Collider>();
            foreach (Object o in EngineLoop.FindSceneObjects(typeof(Collider), false))
                if (((Collider)o).enabled) all.Add((Collider)o);
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider a in all)
            {
                if (!HasBody(a)) continue;
                Bounds box = a.bounds;
                foreach (Collider b in all)
                {
                    if (b.gameObject == a.gameObject || (!a.isTrigger && !b.isTrigger)) continue;
                    if (HasBody(b) && b.GetInstanceID() < a.GetInstanceID()) continue; // two bodies: the pair once
                    if (Overlap(box, b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> before = s_Contacts;
            s_Contacts = now;
            foreach (var pair in now)
                if (!before.Contains(pair)) Send(pair, "OnTriggerEnter");
            foreach (var pair in before)
                if (!now.Contains(pair)) Send(pair, "OnTriggerExit");
        }

        internal static void ResetTriggers()
        {
            s_Contacts.Clear();
        }
    }
}
