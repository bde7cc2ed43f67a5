// Stand-in for UnityEngine.Mathf: float maths.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;

        public static float Max(float first, float second)
        {
            return System.Math.Max(first, second);
        }

        public static float Pow(float value, float power)
        {
            return (float)System.Math.Pow(value, power);
        }

        public static int RoundToInt(float value)
        {
            return (int)System.Math.Round(value);
        }

        public static float Clamp01(float value)
        {
            return value < 0f ? 0f : value > 1f ? 1f : value;
        }

        public static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * Clamp01(t);
        }

        public static float Cos(float angle)
        {
            return (float)System.Math.Cos(angle);
        }

        public static float Sin(float angle)
        {
            return (float)System.Math.Sin(angle);
        }
    }
}
