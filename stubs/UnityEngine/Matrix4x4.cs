// Stand-in for UnityEngine.Matrix4x4 (the Unity engine is not rebuilt here).
using N = System.Numerics;

namespace UnityEngine
{
    // Kept as the transposed System.Numerics matrix, which multiplies row vectors.
    public struct Matrix4x4
    {
        private N.Matrix4x4 m;

        private Matrix4x4(N.Matrix4x4 m)
        {
            this.m = m;
        }

        // Scales, then rotates, then moves.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4(N.Matrix4x4.CreateScale(s.x, s.y, s.z)
                * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
                * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
        }

        // A matrix that cannot be inverted gives zero, as in Unity.
        public Matrix4x4 inverse
        {
            get
            {
                return new Matrix4x4(N.Matrix4x4.Invert(m, out N.Matrix4x4 r) ? r : new N.Matrix4x4());
            }
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            N.Vector3 v = N.Vector3.Transform(new N.Vector3(p.x, p.y, p.z), m);
            return new Vector3(v.X, v.Y, v.Z);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.m * a.m);
    }
}
