// Stand-in for UnityEngine.Vector3.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)System.Math.Sqrt(Dot(this, this));

        /// <summary>
        /// Unity returns zero for magnitudes up to 1e-5; this stub normalizes every nonzero length
        /// and returns the vector unchanged only at exactly zero.
        /// </summary>
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : this;

        public static Vector3 operator +(Vector3 first, Vector3 second)
        {
            return new Vector3(first.x + second.x, first.y + second.y, first.z + second.z);
        }

        public static Vector3 operator -(Vector3 first, Vector3 second)
        {
            return new Vector3(first.x - second.x, first.y - second.y, first.z - second.z);
        }

        public static Vector3 operator *(Vector3 vector, float factor)
        {
            return new Vector3(vector.x * factor, vector.y * factor, vector.z * factor);
        }

        public static float Dot(Vector3 first, Vector3 second)
        {
            return first.x * second.x + first.y * second.y + first.z * second.z;
        }

        public static float Distance(Vector3 first, Vector3 second)
        {
            return (first - second).magnitude;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }
}
