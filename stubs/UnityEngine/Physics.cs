// Stands in for the Unity engine: plain physics with colliders as axis-aligned boxes, velocity, raycasts and triggers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; } = false;
        public Vector3 center { get; set; } = Vector3.zero;
        internal abstract Vector3 GetHalfSize();

        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 half = Vector3.Scale(GetHalfSize(), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.position + transform.rotation * Vector3.Scale(s, center);
            min = c - half;
            max = c + half;
        }
        internal bool CheckLive() { return enabled && !gameObject.destroyedFlg && gameObject.activeInHierarchy; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 GetHalfSize() { return size * 0.5f; }
    }

    public class SphereCollider : Collider
    {
        /// <summary>
        /// Radius is read-only and always 0.5 in this stub, unlike Unity, where
        /// SphereCollider.radius can be set.
        /// </summary>
        public float radius { get; } = 0.5f;
        internal override Vector3 GetHalfSize() { return Vector3.one * radius; }
    }

    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// Radius and height are read-only, fixed at 0.5 and 2, unlike Unity, where both can be
        /// set.
        /// </summary>
        public float radius { get; } = 0.5f;
        public float height { get; } = 2f;
        internal override Vector3 GetHalfSize() { return new Vector3(radius, Math.Max(radius, height * 0.5f), radius); }
    }

    /// <summary>Its velocity moves its object each frame; no gravity, no collision response.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;
        public Vector3 angularVelocity { get; set; } = Vector3.zero;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> overlapList = new HashSet<(Collider, Collider)>();

        internal static void Clear() { overlapList.Clear(); }

        static List<Collider> GetLive() { return Engine.components.OfType<Collider>().Where(c => c.CheckLive()).ToList(); }

        /// <summary>The nearest collider the ray enters within maxDistance; one it starts inside is passed over.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            bool hitFlg = false;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            foreach (Collider col in GetLive()) {
                col.GetBounds(out Vector3 bmin, out Vector3 bmax);
                float[] mn = { bmin.x, bmin.y, bmin.z }, mx = { bmax.x, bmax.y, bmax.z };
                if (o[0] >= mn[0] && o[0] <= mx[0] && o[1] >= mn[1] && o[1] <= mx[1] && o[2] >= mn[2] && o[2] <= mx[2]) continue;
                float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
                int axis = -1;
                bool missFlg = false;
                for (int i = 0; i < 3; i++) {
                    if (Math.Abs(d[i]) < 1e-8f) {
                        if (o[i] < mn[i] || o[i] > mx[i]) missFlg = true;
                        continue;
                    }
                    float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > tEnter) { tEnter = t1; axis = i; }
                    if (t2 < tExit) tExit = t2;
                }
                if (missFlg || axis < 0 || tEnter > tExit || tEnter < 0f || tEnter > maxDistance) continue;
                if (hitFlg && tEnter >= hitInfo.distance) continue;
                float[] n = { 0f, 0f, 0f };
                n[axis] = d[axis] > 0f ? -1f : 1f;
                hitInfo = new RaycastHit {
                    point = ray.origin + ray.direction * tEnter,
                    normal = new Vector3(n[0], n[1], n[2]),
                    distance = tEnter,
                    collider = col,
                };
                hitFlg = true;
            }
            return hitFlg;
        }

        /// <summary>Moves rigidbodies, then calls OnTriggerEnter on both objects of each new overlap with a trigger.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.components.OfType<Rigidbody>().ToList()) {
                if (body.gameObject.activeInHierarchy) body.transform.position += body.velocity * Time.deltaTime;
            }
            List<Collider> live = GetLive();
            HashSet<(Collider, Collider)> nowList = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++) {
                for (int j = i + 1; j < live.Count; j++) {
                    Collider a = live[i], b = live[j];
                    // A pair qualifies when either collider is a trigger, with no Rigidbody
                    // needed, unlike Unity, which sends OnTriggerEnter only when one of the two
                    // objects has a Rigidbody.
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject) continue;
                    a.GetBounds(out Vector3 amin, out Vector3 amax);
                    b.GetBounds(out Vector3 bmin, out Vector3 bmax);
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    nowList.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in nowList) {
                if (overlapList.Contains((a, b))) continue;
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
            overlapList = nowList;
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (self.gameObject.destroyedFlg) return;
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                Engine.Call(mb, "OnTriggerEnter", other);
            }
        }
    }
}
