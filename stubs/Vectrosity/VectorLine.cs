// Stand-in for the Vectrosity line renderer: a line keeps the points it had when last drawn, and
// the host's screen (show) lists the drawn lines.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        internal static readonly List<VectorLine> drawn = new List<VectorLine>();
        internal List<Vector2> shown;

        public List<Vector2> points2;
        public int layer;
        public float textureScale;

        public VectorLine(string name, List<Vector2> points, Texture2D texture, float width)
        {
            points2 = points;
        }

        public void Draw()
        {
            shown = new List<Vector2>(points2);
            if (!drawn.Contains(this)) drawn.Add(this);
        }

        public static void SetCanvasCamera(Camera camera)
        {
        }

        public static void Destroy(ref VectorLine line)
        {
            drawn.Remove(line);
            line = null;
        }
    }
}
