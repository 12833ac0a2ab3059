using System;

namespace ToKMLConversion
{
    public enum PolygonDirection
    {
        Clockwise,
        Count_Clockwise
    }

    /// <summary>
    /// A polygon outline. The vertices are not repeated: the last one joins the first.
    /// </summary>
    public class CPolygon
    {
        public CPoint2D[] m_aVertices;

        public CPolygon()
        {
        }

        /// <summary>
        /// The array is copied, so reversing this polygon leaves the caller's array as it was.
        /// </summary>
        public CPolygon(CPoint2D[] points)
        {
            if (points == null || points.Length < 3)
            {
                throw new InvalidInputGeometryDataException("A polygon needs at least three vertices");
            }
            m_aVertices = (CPoint2D[])points.Clone();
        }

        public CPoint2D this[int index]
        {
            get { return m_aVertices[index]; }
        }

        /// <summary>
        /// The index of the first vertex at the same X and Y as vertex.
        /// </summary>
        public int VertexIndex(CPoint2D vertex)
        {
            for (int i = 0; i < m_aVertices.Length; i++)
            {
                if (m_aVertices[i].X == vertex.X && m_aVertices[i].Y == vertex.Y)
                {
                    return i;
                }
            }
            throw new NonValidReturnException("The point is not a vertex of the polygon");
        }

        /// <summary>
        /// The sign of the shoelace area: positive for counter-clockwise with Y pointing up.
        /// </summary>
        internal static double SignedArea(CPoint2D[] vertices)
        {
            double area = 0;
            for (int i = 0, j = vertices.Length - 1; i < vertices.Length; j = i++)
            {
                area += vertices[j].X * vertices[i].Y - vertices[i].X * vertices[j].Y;
            }
            return area / 2;
        }

        public PolygonDirection VerticesDirection()
        {
            double area = SignedArea(m_aVertices);
            if (area == 0)
            {
                throw new NonValidReturnException("The polygon has no area, so it has no direction");
            }
            return area < 0 ? PolygonDirection.Clockwise : PolygonDirection.Count_Clockwise;
        }

        public void ReverseVerticesDirection()
        {
            Array.Reverse(m_aVertices);
        }
    }
}
