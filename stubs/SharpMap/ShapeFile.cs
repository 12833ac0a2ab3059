// Stand-in for SharpMap's shapefile provider, which NuGet does not serve: only the members that
// Form1 calls. The reading is handed on to the shapelib binding (stubs/MapTools/ShapeLib.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using MapTools;
using SharpMap.Geometries;

namespace SharpMap.Data.Providers
{
    /// <summary>Shapefile shape types, with the values of the file header.</summary>
    public enum ShapeType
    {
        /// <summary>
        /// Only polygon types are named here, whereas SharpMap's ShapeType also names Point,
        /// PolyLine, MultiPoint and their Z and M forms. In this stub, any other source's header
        /// value casts to an unnamed number.
        /// </summary>
        Polygon = 5,
        PolygonZ = 15,
        PolygonM = 25
    }

    public class ShapeFile
    {
        private readonly string filename;
        private readonly int featureCount;
        private readonly double[] minBound = new double[4];
        private readonly double[] maxBound = new double[4];
        private IntPtr shp = IntPtr.Zero;
        private IntPtr dbf = IntPtr.Zero;
        private FeatureDataTable table;

        /// <summary>Reads the header, so ShapeType, the count and the extents are known before Open.</summary>
        public ShapeFile(string filename)
        {
            this.filename = filename;
            IntPtr handle = ShapeLib.SHPOpen(filename, "rb");
            if (handle == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to open '" + filename + "'");
            }
            ShapeLib.ShapeType type = 0;
            ShapeLib.SHPGetInfo(handle, ref featureCount, ref type, minBound, maxBound);
            ShapeLib.SHPClose(handle);
            ShapeType = (ShapeType)type;
        }

        public ShapeType ShapeType { get; private set; }

        public bool IsOpen
        {
            get { return shp != IntPtr.Zero && dbf != IntPtr.Zero; }
        }

        /// <summary>Opens the .shp and .dbf and makes a table with a column for each .dbf field.</summary>
        public void Open()
        {
            shp = ShapeLib.SHPOpen(filename, "rb");
            dbf = ShapeLib.DBFOpen(filename, "rb");
            if (!IsOpen)
            {
                return;
            }
            table = new FeatureDataTable();
            int width = 0, decimals = 0;
            for (int i = 0; i < ShapeLib.DBFGetFieldCount(dbf); i++)
            {
                StringBuilder name = new StringBuilder(12);
                ShapeLib.DBFFieldType type = ShapeLib.DBFGetFieldInfo(dbf, i, name, ref width, ref decimals);
                table.Columns.Add(name.ToString(), ColumnType(type));
            }
        }

        public int GetFeatureCount()
        {
            return featureCount;
        }

        public BoundingBox GetExtents()
        {
            return new BoundingBox(minBound[0], minBound[1], maxBound[0], maxBound[1]);
        }

        public FeatureDataRow GetFeature(uint rowId)
        {
            int row = (int)rowId;
            FeatureDataRow feature = (FeatureDataRow)table.NewRow();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                Type type = table.Columns[i].DataType;
                if (type == typeof(int)) feature[i] = ShapeLib.DBFReadIntegerAttribute(dbf, row, i);
                else if (type == typeof(double)) feature[i] = ShapeLib.DBFReadDoubleAttribute(dbf, row, i);
                else if (type == typeof(bool)) feature[i] = ShapeLib.DBFReadLogicalAttribute(dbf, row, i);
                else if (type == typeof(DateTime)) feature[i] = ShapeLib.DBFReadDateAttribute(dbf, row, i);
                else feature[i] = ShapeLib.DBFReadStringAttribute(dbf, row, i);
            }
            feature.Geometry = ReadGeometry(row);
            table.Rows.Add(feature);
            return feature;
        }

        public void Close()
        {
            ShapeLib.SHPClose(shp);
            ShapeLib.DBFClose(dbf);
            shp = IntPtr.Zero;
            dbf = IntPtr.Zero;
        }

        private static Type ColumnType(ShapeLib.DBFFieldType type)
        {
            switch (type)
            {
                case ShapeLib.DBFFieldType.FTInteger: return typeof(int);
                case ShapeLib.DBFFieldType.FTDouble: return typeof(double);
                case ShapeLib.DBFFieldType.FTLogical: return typeof(bool);
                case ShapeLib.DBFFieldType.FTDate: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Groups the record's rings as shapefiles define them: a clockwise ring starts a polygon and
        /// the counter-clockwise rings after it are its holes. One polygon gives a Polygon, more give a
        /// MultiPolygon.
        /// </summary>
        private Geometry ReadGeometry(int row)
        {
            // Every record is read as polygon rings whatever its ShapeType, unlike SharpMap, which
            // builds point and line geometries for those shape types.
            IntPtr handle = ShapeLib.SHPReadObject(shp, row);
            ShapeLib.SHPObject shape = new ShapeLib.SHPObject();
            Marshal.PtrToStructure(handle, shape);
            double[] x = new double[shape.nVertices];
            double[] y = new double[shape.nVertices];
            int[] partStart = new int[shape.nParts];
            Marshal.Copy(shape.padfX, x, 0, shape.nVertices);
            Marshal.Copy(shape.padfY, y, 0, shape.nVertices);
            Marshal.Copy(shape.paPartStart, partStart, 0, shape.nParts);
            ShapeLib.SHPDestroyObject(handle);

            List<Polygon> polygons = new List<Polygon>();
            for (int part = 0; part < partStart.Length; part++)
            {
                int end = part < partStart.Length - 1 ? partStart[part + 1] : x.Length;
                List<Point> vertices = new List<Point>();
                double signedArea = 0;
                for (int i = partStart[part]; i < end; i++)
                {
                    vertices.Add(new Point(x[i], y[i]));
                    if (i < end - 1) signedArea += x[i] * y[i + 1] - x[i + 1] * y[i];
                }
                LinearRing ring = new LinearRing(vertices);
                if (signedArea < 0 || polygons.Count == 0)
                {
                    polygons.Add(new Polygon(ring));
                }
                else
                {
                    polygons[polygons.Count - 1].InteriorRings.Add(ring);
                }
            }
            if (polygons.Count == 1)
            {
                return polygons[0];
            }
            return new MultiPolygon(polygons);
        }
    }
}
