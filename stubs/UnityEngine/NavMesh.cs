// Stand-in for Unity's engine: old-API NavMesh, NavMeshHit and NavMeshAgent over one flat walkable plane (walls carve it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        // The walkable surface is the plane under the point; where a static solid collider stands (half a unit up) is not walkable.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            if (!Walkable(sourcePosition)) return false;
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
        // Solid colliders with their bounds, gathered once a frame: a bot's scan samples hundreds of points.
        static int solidFrame = -1, solidCount = -1;
        static readonly List<(Collider c, Bounds b)> solid = new List<(Collider, Bounds)>();
        static NavMesh() { Engine.Resetting += () => solidFrame = -1; }
        internal static bool Walkable(Vector3 p)
        {
            p += Vector3.up * 0.5f;
            if (solidFrame != Time.frameCount || solidCount != Physics.all.Count)
            {
                solidFrame = Time.frameCount; solidCount = Physics.all.Count; solid.Clear();
                foreach (var c in Physics.all) if (!c.isTrigger && !c.IsBody) solid.Add((c, c.bounds));
            }
            var at = new Bounds(p, Vector3.one * 0.002f);
            foreach (var s in solid)
                if (s.c.Live && s.b.Intersects(at) && (s.c.ClosestPoint(p) - p).sqrMagnitude < 1e-6f) return false;
            return true;
        }
        internal static void Tick()
        {
            agents.RemoveAll(a => a.destroyed);
            foreach (var a in agents.ToArray()) a.Tick(Time.deltaTime);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed = 3.5f;
        public bool updateRotation = true;
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        internal override void Attached() => NavMesh.agents.Add(this);

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target; hasPath = true; return true;
        }

        // straight toward the destination on the plane, keeping the height
        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled || !hasPath || dt <= 0f) return;
            var pos = transform.position;
            var to = new Vector3(target.x - pos.x, 0f, target.z - pos.z);
            float dist = to.magnitude;
            if (dist <= 1e-4f) { hasPath = false; return; }
            var move = to / dist * Math.Min(speed * dt, dist);
            // the path ends where the walkable surface does
            if (!NavMesh.Walkable(pos + move)) { hasPath = false; return; }
            transform.position = pos + move;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(move);
        }
    }
}
