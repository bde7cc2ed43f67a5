// Stand-in for UnityEngine.Quaternion: a rotation.
namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Degrees about Z, then X, then Y, as Unity turns them.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return About(0f, 1f, 0f, y) * About(1f, 0f, 0f, x) * About(0f, 0f, 1f, z);
        }

        /// <summary>The rotation whose forward is the given direction, with no roll.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 direction = forward.normalized;
            double toDegrees = 180.0 / System.Math.PI;
            return Euler((float)(-System.Math.Asin(direction.y) * toDegrees), (float)(System.Math.Atan2(direction.x, direction.z) * toDegrees), 0f);
        }

        public static Quaternion operator *(Quaternion first, Quaternion second)
        {
            return new Quaternion(
                first.w * second.x + first.x * second.w + first.y * second.z - first.z * second.y,
                first.w * second.y - first.x * second.z + first.y * second.w + first.z * second.x,
                first.w * second.z + first.x * second.y - first.y * second.x + first.z * second.w,
                first.w * second.w - first.x * second.x - first.y * second.y - first.z * second.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // v' = v + 2w(q x v) + 2q x (q x v), with q the rotation's vector part.
            var axis = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 twice = Cross(axis, point) * 2f;
            return point + twice * rotation.w + Cross(axis, twice);
        }

        private static Vector3 Cross(Vector3 first, Vector3 second)
        {
            return new Vector3(first.y * second.z - first.z * second.y, first.z * second.x - first.x * second.z, first.x * second.y - first.y * second.x);
        }

        private static Quaternion About(float axisX, float axisY, float axisZ, float degrees)
        {
            double half = degrees * System.Math.PI / 360.0;
            float sin = (float)System.Math.Sin(half);
            return new Quaternion(axisX * sin, axisY * sin, axisZ * sin, (float)System.Math.Cos(half));
        }
    }
}
