// Stand-in for the MapTools C# binding of shapelib, which no registry serves as a .NET package.
// It calls Debian's C shapelib (libshp2) through P/Invoke; App.config maps the library name "shp"
// for Mono. Only the members that Multipatch.cs and the SharpMap stand-in call are declared.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace MapTools
{
    public class ShapeLib
    {
        private const string Lib = "shp";

        /// <summary>Shape types, with shapelib's SHPT_* values.</summary>
        public enum ShapeType
        {
            Polygon = 5,
            PolygonZ = 15,
            PolygonM = 25,
            MultiPatch = 31
        }

        /// <summary>MultiPatch part types, with shapelib's SHPP_* values.</summary>
        public enum PartType
        {
            OuterRing = 2,
            InnerRing = 3
        }

        public enum DBFFieldType
        {
            FTString,
            FTInteger,
            FTDouble,
            FTLogical,
            FTDate,
            FTInvalid
        }

        /// <summary>
        /// The leading fields of the C struct SHPObject, in its order, read with
        /// Marshal.PtrToStructure from SHPReadObject's result.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SHPObject
        {
            public ShapeType nSHPType;
            public int nShapeId;
            public int nParts;
            public IntPtr paPartStart;
            public IntPtr paPartType;
            public int nVertices;
            public IntPtr padfX;
            public IntPtr padfY;
            public IntPtr padfZ;
        }

        /// <summary>
        /// The program builds Windows paths; the C library opens them with the platform's separator.
        /// </summary>
        private static string NativePath(string path)
        {
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }

        public static IntPtr SHPOpen(string szShapeFile, string szAccess)
        {
            return NativeSHPOpen(NativePath(szShapeFile), szAccess);
        }

        public static IntPtr SHPCreate(string szShapeFile, ShapeType shpType)
        {
            return NativeSHPCreate(NativePath(szShapeFile), shpType);
        }

        public static IntPtr DBFOpen(string szDBFFile, string szAccess)
        {
            return NativeDBFOpen(NativePath(szDBFFile), szAccess);
        }

        public static IntPtr DBFCreate(string szDBFFile)
        {
            return NativeDBFCreate(NativePath(szDBFFile));
        }

        [DllImport(Lib, EntryPoint = "SHPOpen")]
        private static extern IntPtr NativeSHPOpen(string szShapeFile, string szAccess);

        [DllImport(Lib, EntryPoint = "SHPCreate")]
        private static extern IntPtr NativeSHPCreate(string szShapeFile, ShapeType shpType);

        [DllImport(Lib)]
        public static extern void SHPGetInfo(IntPtr hSHP, ref int pnEntities, ref ShapeType pshpType,
                                             double[] adfMinBound, double[] adfMaxBound);

        [DllImport(Lib)]
        public static extern IntPtr SHPReadObject(IntPtr hSHP, int iShape);

        [DllImport(Lib)]
        public static extern int SHPWriteObject(IntPtr hSHP, int iShape, IntPtr psObject);

        [DllImport(Lib)]
        public static extern void SHPDestroyObject(IntPtr psObject);

        [DllImport(Lib)]
        public static extern IntPtr SHPCreateObject(ShapeType shpType, int nShapeId, int nParts,
                                                    int[] panPartStart, PartType[] paPartType, int nVertices,
                                                    double[] adfX, double[] adfY, double[] adfZ, double[] adfM);

        [DllImport(Lib)]
        public static extern IntPtr SHPCreateSimpleObject(ShapeType shpType, int nVertices,
                                                          double[] adfX, double[] adfY, double[] adfZ);

        [DllImport(Lib)]
        public static extern int SHPRewindObject(IntPtr hSHP, IntPtr psObject);

        [DllImport(Lib)]
        public static extern void SHPClose(IntPtr hSHP);

        [DllImport(Lib, EntryPoint = "DBFOpen")]
        private static extern IntPtr NativeDBFOpen(string szDBFFile, string szAccess);

        [DllImport(Lib, EntryPoint = "DBFCreate")]
        private static extern IntPtr NativeDBFCreate(string szDBFFile);

        [DllImport(Lib)]
        public static extern int DBFGetFieldCount(IntPtr hDBF);

        [DllImport(Lib)]
        public static extern int DBFAddField(IntPtr hDBF, string szFieldName, DBFFieldType eType,
                                             int nWidth, int nDecimals);

        [DllImport(Lib)]
        public static extern DBFFieldType DBFGetFieldInfo(IntPtr hDBF, int iField, StringBuilder szFieldName,
                                                         ref int pnWidth, ref int pnDecimals);

        [DllImport(Lib)]
        public static extern int DBFReadIntegerAttribute(IntPtr hDBF, int iShape, int iField);

        [DllImport(Lib)]
        public static extern double DBFReadDoubleAttribute(IntPtr hDBF, int iShape, int iField);

        [DllImport(Lib, EntryPoint = "DBFReadStringAttribute")]
        private static extern IntPtr NativeDBFReadStringAttribute(IntPtr hDBF, int iShape, int iField);

        /// <summary>The C library owns the returned text, so it is copied, not freed.</summary>
        public static string DBFReadStringAttribute(IntPtr hDBF, int iShape, int iField)
        {
            return Marshal.PtrToStringAnsi(NativeDBFReadStringAttribute(hDBF, iShape, iField));
        }

        /// <summary>The C library reads a logical as text: T, t, Y or y mean true.</summary>
        public static bool DBFReadLogicalAttribute(IntPtr hDBF, int iShape, int iField)
        {
            string value = DBFReadStringAttribute(hDBF, iShape, iField);
            return !string.IsNullOrEmpty(value) && "TtYy".IndexOf(value[0]) >= 0;
        }

        /// <summary>A date is stored as the text yyyyMMdd; an empty date reads as DateTime.MinValue.</summary>
        public static DateTime DBFReadDateAttribute(IntPtr hDBF, int iShape, int iField)
        {
            DateTime date;
            DateTime.TryParseExact(DBFReadStringAttribute(hDBF, iShape, iField), "yyyyMMdd",
                                   CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            return date;
        }

        [DllImport(Lib)]
        public static extern int DBFWriteIntegerAttribute(IntPtr hDBF, int iShape, int iField, int nFieldValue);

        [DllImport(Lib)]
        public static extern int DBFWriteDoubleAttribute(IntPtr hDBF, int iShape, int iField, double dFieldValue);

        [DllImport(Lib)]
        public static extern int DBFWriteStringAttribute(IntPtr hDBF, int iShape, int iField, string szFieldValue);

        [DllImport(Lib, EntryPoint = "DBFWriteLogicalAttribute")]
        private static extern int NativeDBFWriteLogicalAttribute(IntPtr hDBF, int iShape, int iField, byte lFieldValue);

        public static int DBFWriteLogicalAttribute(IntPtr hDBF, int iShape, int iField, bool lFieldValue)
        {
            return NativeDBFWriteLogicalAttribute(hDBF, iShape, iField, (byte)(lFieldValue ? 'T' : 'F'));
        }

        /// <summary>Writes yyyyMMdd; DateTime.MinValue, an empty date when read, stays empty.</summary>
        public static int DBFWriteDateAttribute(IntPtr hDBF, int iShape, int iField, DateTime lFieldValue)
        {
            string value = lFieldValue == DateTime.MinValue ? "" : lFieldValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            return DBFWriteStringAttribute(hDBF, iShape, iField, value);
        }

        [DllImport(Lib)]
        public static extern void DBFClose(IntPtr hDBF);
    }
}
