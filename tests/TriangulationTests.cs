/*
 * Checks the polygon geometry classes against hand-worked shapes. CutEar on CPolygonShape must
 * split an outline into triangles of its own points whose areas add up to the outline's. CPolygon
 * must report and reverse the winding and find vertices, and CPoint2D must test containment.
 * Points builds the inputs from flat coordinate pairs and Area measures the triangles. Inputs with
 * too few points, no area or crossing edges must throw.
 */
using System;
using System.Linq;
using Xunit;

namespace ToKMLConversion.Tests
{
    public class TriangulationTests
    {
        private static CPoint2D[] Points(params double[] xy)
        {
            // Takes coordinates in pairs, so (0, 0, 4, 0) gives the points (0,0) and (4,0); an odd
            // last value is dropped by the integer division.
            return Enumerable.Range(0, xy.Length / 2).Select(i => new CPoint2D(xy[2 * i], xy[2 * i + 1])).ToArray();
        }

        private static double Area(CPoint2D[] p)
        {
            double twice = 0;
            // Shoelace sum: j starts at the last point so the closing edge is counted, and Abs
            // makes the result the same for either winding, e.g. 12 for the 4 x 3 rectangle.
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++) twice += p[j].X * p[i].Y - p[i].X * p[j].Y;
            return Math.Abs(twice) / 2;
        }

        /// <summary>
        /// A 10 x 10 square with a 4 x 4 hole, joined by a bridge from (0,0) to (3,3) as mergePolygons
        /// joins them: outer ring clockwise, hole counter-clockwise.
        /// </summary>
        private static CPoint2D[] SquareWithBridgedHole()
        {
            CPoint2D[] outer = Points(0, 0, 0, 10, 10, 10, 10, 0);
            CPoint2D[] hole = Points(3, 3, 7, 3, 7, 7, 3, 7);
            // Gives 10 points: the outer corner, the hole ring, back to the hole start and the
            // outer corner, then the rest of the outer ring, so a triangulation needs 10 - 2 = 8
            // triangles.
            return new[] { outer[0] }.Concat(hole).Concat(new[] { hole[0], outer[0] }).Concat(outer.Skip(1)).ToArray();
        }

        [Fact]
        public void CutEarGivesTrianglesOfTheOriginalPointsCoveringThePolygon()
        {
            // Expected counts are corners minus two; the areas are 4 x 3 = 12, 9 x 6 less the 3 x
            // 4 notch = 42, and 100 less the 16 of the hole = 84.
            var cases = new[]
            {
                new { Outline = Points(0, 0, 4, 0, 4, 3, 0, 3), Triangles = 2, Area = 12.0 },
                // A U of 8 corners, concave at its notch.
                new { Outline = Points(0, 0, 9, 0, 9, 6, 6, 6, 6, 2, 3, 2, 3, 6, 0, 6), Triangles = 6, Area = 42.0 },
                new { Outline = SquareWithBridgedHole(), Triangles = 8, Area = 84.0 }
            };
            foreach (var polygon in cases)
            {
                // Each outline is also cut in reverse order, so CutEar must give the same result
                // for both windings.
                foreach (CPoint2D[] outline in new[] { polygon.Outline, Enumerable.Reverse(polygon.Outline).ToArray() })
                {
                    CPolygonShape shape = new CPolygonShape(outline);
                    shape.CutEar();

                    CPoint2D[][] triangles = Enumerable.Range(0, shape.NumberOfPolygons).Select(shape.Polygons).ToArray();
                    Assert.Equal(polygon.Triangles, triangles.Length);
                    Assert.All(triangles, t => Assert.Equal(3, t.Length));
                    Assert.All(triangles.SelectMany(t => t), p => Assert.Contains(p, outline));
                    // Compared to nine decimal places, so small rounding in the cut still passes.
                    Assert.Equal(polygon.Area, triangles.Sum(Area), 9);
                }
            }
        }

        [Fact]
        public void DirectionAndInsideFollowTheOutline()
        {
            CPolygon u = new CPolygon(Points(0, 0, 9, 0, 9, 6, 6, 6, 6, 2, 3, 2, 3, 6, 0, 6));
            Assert.Equal(PolygonDirection.Count_Clockwise, u.VerticesDirection());
            u.ReverseVerticesDirection();
            Assert.Equal(PolygonDirection.Clockwise, u.VerticesDirection());
            // A plain reversal of the 8 points moves (9,0) from index 1 to 8 - 1 - 1 = 6.
            Assert.Equal(6, u.VertexIndex(new CPoint2D(9, 0)));

            Assert.True(new CPoint2D(1, 5).PointInsidePolygon(u.m_aVertices));
            // (4.5, 4) lies in the notch between the arms and (10, 1) lies right of the outline,
            // while (1, 5) is in the left arm.
            Assert.False(new CPoint2D(4.5, 4).PointInsidePolygon(u.m_aVertices));
            Assert.False(new CPoint2D(10, 1).PointInsidePolygon(u.m_aVertices));
        }

        [Fact]
        public void WhatIsNoPolygonIsRefused()
        {
            Assert.Throws<InvalidInputGeometryDataException>(() => new CPolygonShape(Points(0, 0, 1, 1)));
            Assert.Throws<InvalidInputGeometryDataException>(() => new CPolygon(Points(0, 0, 1, 1)));
            Assert.Throws<InvalidInputGeometryDataException>(() => new CPoint2D(0, 0).PointInsidePolygon(Points(0, 0)));

            CPoint2D[] flat = Points(0, 0, 1, 1, 2, 2, 3, 3);
            // Four collinear points enclose no area, so finding the direction, cutting ears and
            // searching for (5,5), which is not among them, all throw.
            Assert.Throws<NonValidReturnException>(() => new CPolygon(flat).VerticesDirection());
            Assert.Throws<NonValidReturnException>(() => new CPolygonShape(flat).CutEar());
            Assert.Throws<NonValidReturnException>(() => new CPolygon(flat).VertexIndex(new CPoint2D(5, 5)));
            // Crossing edges: a bow tie of two opposite loops has no area to cut.
            Assert.Throws<NonValidReturnException>(() => new CPolygonShape(Points(0, 0, 2, 2, 2, 0, 0, 2)).CutEar());
        }
    }
}
