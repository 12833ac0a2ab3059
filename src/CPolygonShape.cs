using System.Collections.Generic;

namespace ToKMLConversion
{
    /// <summary>
    /// Ear-cutting triangulation of a simple polygon. A hole joined to its outer ring by a bridge
    /// (two edges there and back between the same points) is cut the same way. Every triangle holds
    /// the original vertex objects.
    /// </summary>
    public class CPolygonShape
    {
        /// <summary>
        /// The vertices that are still to be cut: the whole polygon until CutEar runs.
        /// </summary>
        public CPoint2D[] m_aUpdatedPolygonVertices;
        private List<CPoint2D[]> m_alEars = new List<CPoint2D[]>();

        public CPolygonShape(CPoint2D[] vertices)
        {
            if (vertices == null || vertices.Length < 3)
            {
                throw new InvalidInputGeometryDataException("A polygon needs at least three vertices");
            }
            m_aUpdatedPolygonVertices = (CPoint2D[])vertices.Clone();
        }

        public int NumberOfPolygons
        {
            get { return m_alEars.Count; }
        }

        /// <summary>
        /// The i-th triangle, in the direction of the polygon.
        /// </summary>
        public CPoint2D[] Polygons(int index)
        {
            return m_alEars[index];
        }

        /// <summary>
        /// Cuts off one ear at a time: a convex corner whose triangle holds no other vertex. A corner
        /// on a straight line is dropped without a triangle. A polygon of n corners gives n - 2
        /// triangles.
        /// </summary>
        public void CutEar()
        {
            List<CPoint2D> remaining = new List<CPoint2D>(m_aUpdatedPolygonVertices);
            double direction = CPolygon.SignedArea(m_aUpdatedPolygonVertices);
            if (direction == 0)
            {
                throw new NonValidReturnException("The polygon has no area to cut");
            }

            while (remaining.Count > 3)
            {
                int n = remaining.Count;
                int ear = -1;
                int straight = -1;
                for (int i = 0; i < n && ear < 0; i++)
                {
                    CPoint2D prev = remaining[(i + n - 1) % n];
                    CPoint2D next = remaining[(i + 1) % n];
                    double turn = Cross(prev, remaining[i], next) * direction;
                    if (turn == 0 && straight < 0)
                    {
                        straight = i;
                    }
                    else if (turn > 0 && !HoldsOtherVertex(remaining, prev, remaining[i], next))
                    {
                        ear = i;
                    }
                }

                if (ear >= 0)
                {
                    m_alEars.Add(new CPoint2D[] { remaining[(ear + n - 1) % n], remaining[ear], remaining[(ear + 1) % n] });
                    remaining.RemoveAt(ear);
                }
                else if (straight >= 0)
                {
                    remaining.RemoveAt(straight);
                }
                else
                {
                    throw new NonValidReturnException("No ear can be cut: the polygon is not simple");
                }
                m_aUpdatedPolygonVertices = remaining.ToArray();
            }

            if (Cross(remaining[0], remaining[1], remaining[2]) != 0)
            {
                m_alEars.Add(remaining.ToArray());
            }
        }

        private static double Cross(CPoint2D a, CPoint2D b, CPoint2D c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        /// <summary>
        /// True when a vertex other than the triangle's own corners (or copies of them) lies inside
        /// the triangle or on its edges.
        /// </summary>
        private static bool HoldsOtherVertex(List<CPoint2D> vertices, CPoint2D a, CPoint2D b, CPoint2D c)
        {
            foreach (CPoint2D p in vertices)
            {
                if (SamePlace(p, a) || SamePlace(p, b) || SamePlace(p, c))
                {
                    continue;
                }
                double d1 = Cross(a, b, p);
                double d2 = Cross(b, c, p);
                double d3 = Cross(c, a, p);
                bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
                bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
                if (!(hasNegative && hasPositive))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool SamePlace(CPoint2D p, CPoint2D q)
        {
            return p.X == q.X && p.Y == q.Y;
        }
    }
}
