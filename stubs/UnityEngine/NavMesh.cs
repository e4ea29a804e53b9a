// Stand-in for Unity's engine: old-API NavMesh, NavMeshHit and NavMeshAgent over one flat walkable plane (walls carve it).
using System;
using System.Collections.Generic;
using Cell = (int x, int z);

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
        internal static void Reset() { agents.Clear(); solidFrame = -1; }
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
                if (s.b.Intersects(at) && s.c.Live && (s.c.ClosestPoint(p) - p).sqrMagnitude < 1e-6f) return false;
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
        readonly List<Vector3> route = new List<Vector3>();   // waypoints ahead, the last where the path ends
        public float speed = 3.5f;
        public bool updateRotation = true;
        public Vector3 destination { get => route.Count > 0 ? target : transform.position; set => SetDestination(value); }
        internal override void Attached() => NavMesh.agents.Add(this);

        // Straight when the way is clear, else A* over half-unit cells from the agent (at most 1000 expanded), keeping the
        // turns it can't see past. An unreachable destination ends the route at the closest cell reached.
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target; route.Clear();
            var from = transform.position;
            if (Clear(from, target)) { route.Add(target); return true; }
            Vector3 At(Cell c) => new Vector3(from.x + c.x * 0.5f, from.y, from.z + c.z * 0.5f);
            float H(Cell c) => new Vector2(from.x + c.x * 0.5f - target.x, from.z + c.z * 0.5f - target.z).magnitude;
            var walkable = new Dictionary<Cell, bool> { [(0, 0)] = true };   // the agent's own cell, even on a wall's face
            bool Ok(Cell c) => walkable.TryGetValue(c, out var w) ? w : walkable[c] = NavMesh.Walkable(At(c));
            var seen = new Dictionary<Cell, (Cell back, float g)> { [(0, 0)] = ((0, 0), 0f) };   // the way back, its length
            var open = new PriorityQueue<Cell, float>();
            open.Enqueue((0, 0), H((0, 0)));
            Cell best = (0, 0);
            bool reached = false;
            for (int n = 0; open.Count > 0 && n < 1000; n++)
            {
                var c = open.Dequeue();
                // done at the target's cell or one beside it, with a clear last step
                if (H(c) < 0.8f && Clear(At(c), target)) { best = c; reached = true; break; }
                if (H(c) < H(best)) best = c;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        Cell nb = (c.x + dx, c.z + dz);
                        // a diagonal step needs both cells beside it, so it never cuts a wall's corner
                        if (nb == c || !Ok(nb) || !Ok((nb.x, c.z)) || !Ok((c.x, nb.z))) continue;
                        float g = seen[c].g + (dx != 0 && dz != 0 ? 0.7071f : 0.5f);
                        if (seen.TryGetValue(nb, out var old) && old.g <= g) continue;
                        seen[nb] = (c, g); open.Enqueue(nb, g + H(nb));
                    }
            }
            var path = new List<Vector3>();
            if (reached) path.Add(target);
            Cell prev = best;
            for (var c = best; c != (0, 0); prev = c, c = seen[c].back)   // the cells where the way turns
                if ((prev.x - c.x, prev.z - c.z) != (c.x - seen[c].back.x, c.z - seen[c].back.z)) path.Add(At(c));
            path.Reverse();
            for (int i = 0; i < path.Count; i++)
                if (i == path.Count - 1 || !Clear(route.Count > 0 ? route[route.Count - 1] : from, path[i + 1])) route.Add(path[i]);
            return true;
        }

        // Clear when each half-unit step and the other corners of its box are walkable: no wall block fits between them,
        // and two blocks touching at a corner leave no gap.
        static bool Clear(Vector3 a, Vector3 b)
        {
            int n = (int)((b - a).magnitude / 0.5f) + 1;
            for (int i = 1; i <= n; i++)
            {
                Vector3 p = Vector3.Lerp(a, b, (i - 1f) / n), q = Vector3.Lerp(a, b, (float)i / n);
                if (!NavMesh.Walkable(q) || !NavMesh.Walkable(new Vector3(p.x, q.y, q.z)) || !NavMesh.Walkable(new Vector3(q.x, q.y, p.z))) return false;
            }
            return true;
        }

        // along the route on the plane at the agent's speed, keeping the height
        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled || route.Count == 0 || dt <= 0f) return;
            var pos = transform.position;
            var move = Vector3.zero;
            for (float step = speed * dt; route.Count > 0; )
            {
                var to = new Vector3(route[0].x - pos.x - move.x, 0f, route[0].z - pos.z - move.z);
                float dist = to.magnitude;
                if (dist > Math.Max(step, 1e-4f)) { move += to / dist * step; break; }
                move += to; step -= dist; route.RemoveAt(0);
            }
            // a route planned before a push may run into a wall: it ends there
            if (!NavMesh.Walkable(pos + move)) { route.Clear(); return; }
            transform.position = pos + move;
            if (updateRotation && move.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(move);
        }
    }
}
