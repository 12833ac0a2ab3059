// Stand-in for SharpMap's geometry classes, which NuGet does not serve: only the members that
// Form1 calls. ShapeFile (ShapeFile.cs beside this file) builds them from a shapefile record.
using System.Collections;
using System.Collections.Generic;

namespace SharpMap.Geometries
{
    /// <summary>
    /// Geometry has no members in this stub, whereas SharpMap's abstract Geometry carries methods
    /// such as AsText and GetBoundingBox.
    /// </summary>
    public abstract class Geometry
    {
    }

    public class Point : Geometry
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class LinearRing : Geometry
    {
        public LinearRing(List<Point> vertices)
        {
            Vertices = vertices;
        }

        public List<Point> Vertices { get; set; }
    }

    public class Polygon : Geometry
    {
        public Polygon(LinearRing exteriorRing)
        {
            ExteriorRing = exteriorRing;
            InteriorRings = new List<LinearRing>();
        }

        public LinearRing ExteriorRing { get; set; }
        public List<LinearRing> InteriorRings { get; set; }
    }

    public class MultiPolygon : Geometry, IEnumerable<Polygon>
    {
        public MultiPolygon(List<Polygon> polygons)
        {
            Polygons = polygons;
        }

        public List<Polygon> Polygons { get; set; }

        public IEnumerator<Polygon> GetEnumerator()
        {
            return Polygons.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class BoundingBox
    {
        public BoundingBox(double minX, double minY, double maxX, double maxY)
        {
            Left = minX;
            Bottom = minY;
            Right = maxX;
            Top = maxY;
        }

        public double Left { get; private set; }
        public double Bottom { get; private set; }
        public double Right { get; private set; }
        public double Top { get; private set; }
    }
}
