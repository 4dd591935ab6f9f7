/*
 * Models an oriented box on a GameObject, set by Center and Extents in local space, and tests
 * world-space points against it. Both queries build the same matrix from the current transform,
 * map the point into box space, and compare it with half of Extents.
 */
using UnityEngine;

namespace TelveVan.BoundsBox
{
    public class BoundsBox : MonoBehaviour
    {
        [Header("Collision Box")]
        public Vector3 Center;
        public Vector3 Extents;


        public Vector3 ClosestPoint(Vector3 point)
        {
            Matrix4x4 matrix = Matrix4x4.TRS(transform.TransformPoint(Center), transform.rotation, transform.localScale);
            // Extents is the full edge length, so (2, 4, 2) gives a box reaching ±1, ±2, ±1 around
            // Center.
            Vector3 halfSize = Extents / 2;

            Vector3 localPoint = matrix.inverse.MultiplyPoint3x4(point);

            // Clamp the point to the closest point on the box
            localPoint.x = Mathf.Clamp(localPoint.x, -halfSize.x, halfSize.x);
            // A point already inside passes every clamp unchanged, so it is returned as is.
            localPoint.y = Mathf.Clamp(localPoint.y, -halfSize.y, halfSize.y);
            localPoint.z = Mathf.Clamp(localPoint.z, -halfSize.z, halfSize.z);

            // Transform the local closest point back to world space
            return matrix.MultiplyPoint3x4(localPoint);
        }


        public bool PointInBox(Vector3 point)
        {
            Matrix4x4 matrix = Matrix4x4.TRS(transform.TransformPoint(Center), transform.rotation, transform.localScale);
            Vector3 halfSize = Extents / 2;

            Vector3 pointTransformed = matrix.inverse.MultiplyPoint3x4(point);

            if (InRange(pointTransformed.x, -halfSize.x, halfSize.x) &&
                InRange(pointTransformed.y, -halfSize.y, halfSize.y) &&
                InRange(pointTransformed.z, -halfSize.z, halfSize.z))
            {
                return true;
            }

            return false;
        }


        // Helper method
        protected bool InRange(float point, float min, float max)
        {
            // The comparisons are strict, so a point lying exactly on a face counts as outside.
            return (point > min && point < max);
        }
    }
}
