// Stand-in for UnityEngine's physics: rays, gravity, and raycasts against the axis-aligned
// BoxColliders that the host lays out as the world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        Ignore
    }

    public struct Ray
    {
        private Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => dir;
            set => dir = value.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }
    }

    /// <summary>
    /// A box of the given size around the GameObject's position plus center, on its layer.
    /// </summary>
    public class BoxCollider : Component
    {
        internal static readonly List<BoxCollider> all = new List<BoxCollider>();

        public Vector3 center;

        public Vector3 size;

        private void Awake() => all.Add(this);

        /// <summary>
        /// Where the ray first enters the box, by the slab method.
        /// </summary>
        internal bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            // Position, center and size alone place the box here, while Unity also applies the
            // transform's rotation and scale to a BoxCollider.
            Vector3 min = transform.position + center - size / 2f;
            Vector3 max = transform.position + center + size / 2f;
            float near = 0f;
            float far = float.MaxValue;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }

                    continue;
                }

                float t1 = (min[axis] - origin[axis]) / direction[axis];
                float t2 = (max[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }

            // An origin inside the box hits at distance 0 here, whereas Unity's raycasts don't
            // detect a collider that the ray starts inside.
            distance = near;
            return true;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// Hits the nearest live box within maxDistance whose layer is in layerMask.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            direction = direction.normalized;
            hitInfo = default;
            bool hit = false;
            foreach (BoxCollider box in BoxCollider.all)
            {
                // A box on an inactive GameObject still counts here, while Unity's raycasts skip
                // it.
                if (box && (layerMask & 1 << box.gameObject.layer) != 0 && box.Hit(origin, direction, out float distance)
                    && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { point = origin + direction * distance, distance = distance };
                }
            }

            return hit;
        }
    }
}
