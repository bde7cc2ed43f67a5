// Stand-in for UnityEngine.Rect: a rectangle in pixels, from its lower left corner.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return $"(x:{x}, y:{y}, width:{width}, height:{height})";
        }
    }
}
