// Stand-in for Unity's engine: old-API NavMesh, NavMeshHit and NavMeshAgent over one flat walkable plane (walls carve it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        // The walkable surface is the plane under the point; a point inside a static solid collider is not walkable.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            if (!Walkable(sourcePosition)) return false;
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }
        internal static bool Walkable(Vector3 p)
        {
            foreach (var c in Physics.all)
                if (c.Live && !c.isTrigger && !c.IsBody && (c.ClosestPoint(p) - p).sqrMagnitude < 1e-6f) return false;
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
        public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f, baseOffset;
        public bool updateRotation = true, updatePosition = true, autoBraking = true, autoRepath = true;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => hasPath && !isStopped ? Flat(target - transform.position).normalized * speed : Vector3.zero;
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
        public Vector3 steeringTarget => hasPath ? target : transform.position;
        public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0f;
        public Vector3 destination { get => hasPath ? target : transform.position; set => SetDestination(value); }
        internal override void Attached() => NavMesh.agents.Add(this);

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            this.target = target; hasPath = true; return true;
        }
        public void ResetPath() => hasPath = false;
        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; hasPath = false; velocity = Vector3.zero; return true; }
        public void Move(Vector3 offset) => transform.position += offset;

        internal void Tick(float dt)
        {
            if (!isActiveAndEnabled || !hasPath || isStopped || dt <= 0f) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            var to = Flat(target - pos);
            float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; if (dist <= 1e-4f) hasPath = false; return; }
            float step = Math.Min(speed * dt, dist - stoppingDistance);
            var move = to / dist * Math.Max(0f, step);
            velocity = move / dt;
            if (updatePosition) transform.position = pos + move;
            if (updateRotation && move.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(move);
        }
    }
}
