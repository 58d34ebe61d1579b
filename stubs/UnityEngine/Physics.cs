// Stand-in for the Unity engine: Physics. No simulation runs; raycasts test the world boxes (bounds) of the
// enabled colliders of the active objects, respecting the layer mask, nearest first. A ray that starts
// inside a collider does not hit it, as in the engine.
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
    }
}
