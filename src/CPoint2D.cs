using System;

namespace ToKMLConversion
{
    /// <summary>
    /// A vertex of a polygon outline in the plane.
    /// </summary>
    public class CPoint2D
    {
        public CPoint2D()
        {
        }

        public CPoint2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public double DistanceTo(CPoint2D point)
        {
            double dx = point.X - X;
            double dy = point.Y - Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Even-odd rule: a ray from this point crosses the outline an odd number of times when the
        /// point lies inside. The outline is closed from the last vertex back to the first.
        /// </summary>
        public bool PointInsidePolygon(CPoint2D[] polygonVertices)
        {
            if (polygonVertices == null || polygonVertices.Length < 3)
            {
                throw new InvalidInputGeometryDataException("A polygon needs at least three vertices");
            }

            bool inside = false;
            for (int i = 0, j = polygonVertices.Length - 1; i < polygonVertices.Length; j = i++)
            {
                CPoint2D a = polygonVertices[i];
                CPoint2D b = polygonVertices[j];
                if ((a.Y > Y) != (b.Y > Y) && X < (b.X - a.X) * (Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
