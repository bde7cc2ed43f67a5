// Stand-in for UnityEngine.LineRenderer: a line through its points, kept for the draw.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        /// <summary>
        /// This starts with no points, where a LineRenderer added in Unity starts with two.
        /// </summary>
        private Vector3[] positions = new Vector3[0];
        public bool useWorldSpace = true;
        public bool loop;
        public float widthMultiplier = 1f;
        public int numCapVertices;
        public int numCornerVertices;
        public LineAlignment alignment;
        public Color startColor;
        public Color endColor;

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}
