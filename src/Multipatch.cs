/*
 * Extrudes a polygon shapefile into 3D, either as a MultiPatch shapefile with copied attributes or
 * as Wavefront OBJ text with wall and cap faces. Both public entry points store their arguments in
 * static fields and then run the same pipeline: open the files, reject non-polygon input, find the
 * height column, copy each feature into an areaCoordinates value, build the geometry, and close
 * the files. Each feature's height is either a constant or its value in a named DBF column,
 * multiplied by a scaling factor. The native handles, field arrays and OBJ text builders are
 * static and are shared by every helper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using static MapTools.ShapeLib;
using System.Globalization;


namespace ToKMLConversion
{
    /// <summary>
    /// Everything this class uses between calls lives in static fields. A run's handles, column
    /// index, height settings and OBJ builders are therefore shared, and two conversions must not
    /// run at the same time.
    /// </summary>
    class Multipatch
    {
        /// <summary>
        /// Index of the height column in the input DBF. generateDBF or getExtrusionIndex sets it,
        /// and it stays -1 until a column name matches.
        /// </summary>
        static int extPropertyColumnIndex = -1;
        /// <summary>
        /// Native shapelib handles. IntPtr.Zero means not open; bindFiles sets them and closeFiles
        /// resets them.
        /// </summary>
        static IntPtr inShp = IntPtr.Zero;
        static IntPtr outShp = IntPtr.Zero;
        static IntPtr inDbf = IntPtr.Zero;
        static IntPtr outDbf = IntPtr.Zero;
        static string extProperty;
        static string srcShape;
        static string dstShape;
        static double scaling = 1.0;
        /// <summary>
        /// fieldTypes and fieldNames are parallel arrays indexed by input column. generateDBF fills
        /// them, and addDBFEntry reads them to pick the typed read and write call for each column.
        /// </summary>
        static DBFFieldType[] fieldTypes;
        /// <summary>
        /// The OBJ text for one feature. createVolume replaces vertexDef, facesDef and vDic for
        /// every feature, and createOBJ writes the two builders out after each call. vDic maps the
        /// "X Y" text of a ring point to the 1-based global OBJ index of its bottom vertex.
        /// </summary>
        static StringBuilder vertexDef;
        static StringBuilder facesDef;
        static Dictionary<string, int> vDic;
        static string[] fieldNames;
        static bool isConstantZ;
        static int height;
        /// <summary>
        /// Numbers are written and keyed with "." as the decimal separator, so the OBJ text and the
        /// vDic keys do not depend on the machine's culture.
        /// </summary>
        static System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();

        /// <summary>
        /// Entry point for MultiPatch output. z is used only when constantZ is true; otherwise each
        /// feature's height comes from the column named extProp. Either value is multiplied by
        /// scalingFactor, so z 10 with factor 0.5 gives walls 5 units high.
        /// </summary>
        public static void createMultipatch(string extProp, string srcFile, string dstFile, double scalingFactor, bool constantZ, int z)
        {


            // format is a shared static, so its separator is set again on every call before any
            // number is written.
            format.NumberDecimalSeparator = ".";
            extProperty = extProp;
            dstShape = dstFile;
            srcShape = srcFile;
            scaling = scalingFactor;
            isConstantZ = constantZ;
            height = z;
            // The files are closed whether extrusion finishes or throws.
            try
            {
                extrudeShapefile();
            }
            finally
            {
                closeFiles();
            }
        }

        /// <summary>
        /// Entry point for OBJ output. It takes the same parameters as createMultipatch, but
        /// dstFile is the .obj path, and colors.mtl is placed in the same folder.
        /// </summary>
        public static void createOBJ(string extProp, string srcFile, string dstFile, double scalingFactor, bool constantZ, int z)
        {

            format.NumberDecimalSeparator = ".";
            extProperty = extProp;
            dstShape = dstFile;
            srcShape = srcFile;
            scaling = scalingFactor;
            isConstantZ = constantZ;
            height = z;
            // createObjFile closes the input files in a finally block, so an error thrown here
            // still releases them.
            createObjFile();

        }



        /// <summary>
        /// Opens all four files, rejects non-polygon input and copies the field definitions. It
        /// then turns each input feature into exactly one MultiPatch record with one DBF row. A
        /// feature's index serves as both its input shape index and its input DBF record number.
        /// </summary>
        private static void extrudeShapefile()
        {
            bindFiles();

            ShapeType type = 0;
            int count = 0;
            // Only the entity count and shape type are needed, so null is passed for both bounds
            // arrays.
            SHPGetInfo(inShp, ref count, ref type, null, null);
            if (type != ShapeType.Polygon && type != ShapeType.PolygonM &&
                type != ShapeType.PolygonZ)
            {
                throw new Exception("The input shape '" + srcShape + "' is not a polygon shape");
            }

            // Must run before the loop, because addDBFEntry depends on fieldNames and fieldTypes,
            // and getRelelev depends on extPropertyColumnIndex.
            generateDBF();

            IntPtr psCshape = IntPtr.Zero;
            SHPObject psShape;

            areaCoordinates coords;

            
            

            for (int shape = 0; shape < count; shape++)
            {
                // PtrToStructure copies only the header fields. The coordinate pointers in psShape
                // still refer to native memory, which the areaCoordinates constructor reads before
                // the object is destroyed.
                psCshape = SHPReadObject(inShp, shape);
                psShape = new SHPObject();
                Marshal.PtrToStructure(psCshape, psShape);

                coords = new areaCoordinates(psShape, shape);
                // coords holds managed copies, so the native object is freed here.
                SHPDestroyObject(psCshape);
                
                addMultipatchWalls(coords);

            }
        }

        /// <summary>
        /// Copies each input field definition into the output DBF in the same order, so output
        /// column i matches input column i. WallType is then appended at the index equal to the
        /// input column count. width and decimals are overwritten by each DBFGetFieldInfo call.
        /// </summary>
        private static void generateDBF()
        {
            int columns = DBFGetFieldCount(inDbf);
            fieldTypes = new DBFFieldType[columns];
            fieldNames = new string[columns];
            extPropertyColumnIndex = -1;

            int width = 0;
            int decimals = 0;

            for (int i = 0; i < columns; i++)
            {
                // A capacity of 12 holds an 11-character dBase field name plus its terminator.
                StringBuilder fieldName = new StringBuilder(12);
                fieldTypes[i] = DBFGetFieldInfo(inDbf, i, fieldName, ref width, ref decimals);
                fieldNames[i] = fieldName.ToString();
                DBFAddField(outDbf, fieldNames[i], fieldTypes[i], width, decimals);

                // The match is exact and case-sensitive. When no column matches,
                // extPropertyColumnIndex stays -1 and every height reads as 0.
                if (fieldNames[i] == extProperty)
                {
                    extPropertyColumnIndex = i;
                }
            }

            // This column's index equals fieldNames.Length, which is the column addDBFEntry writes
            // last.
            DBFAddField(outDbf, "WallType", DBFFieldType.FTString, 10, 0);
        }

        /// <summary>
        /// Writes each side wall and the two caps of a feature as separate PolygonZ records, each
        /// with its own DBF row tagged VERTICAL, BOTTOM or TOP. It walks the same edges as
        /// addMultipatchWalls.
        /// </summary>
        private static void addPolygonWalls(areaCoordinates coords)
        {
            coords.relelev = getRelelev(coords);
            int nextOffset;
            for (int part = 0; part < coords.nParts; part++)
            {
                // A part ends where the next part begins, and the last part ends at nVertex. For
                // example, offsets [0, 5] with nVertex 9 give part 0 vertices 0-4 and part 1
                // vertices 5-8.
                if (part < coords.nParts - 1)
                {
                    nextOffset = coords.partOffset[part + 1];
                }
                else
                {
                    nextOffset = coords.nVertex;
                }
                // The loop stops one short of the part's last vertex because each edge uses vertex
                // and vertex+1, and the last point closes the ring by repeating the first. A
                // 5-point square ring gives 4 walls.
                for (int vertex = coords.partOffset[part]; vertex < nextOffset - 1; vertex++)
                {
                    addPolygon(coords, vertex);
                }
            }

            addPolygons(coords);
        }

        /// <summary>
        /// Builds one MultiPatch record per feature: one five-point wall ring per edge, followed by
        /// a bottom and a top ring per part. The record is written with a single DBF row tagged
        /// "ALL".
        /// </summary>
        private static void addMultipatchWalls(areaCoordinates coords)
        {
            int nextOffset;
            // The argument only selects the constructor that creates empty lists.
            // multipatchInformation is a struct whose lists are shared references but whose nParts
            // and nVertex are copied, so each helper's return value must be assigned back to keep
            // the counts.
            multipatchInformation multi = new multipatchInformation(1);
            coords.relelev = getRelelev(coords);
            for (int part = 0; part < coords.nParts; part++)
            {
                if (part < coords.nParts - 1)
                {
                    nextOffset = coords.partOffset[part + 1];
                }
                else
                {
                    nextOffset = coords.nVertex;
                }
                // Same edge walk as addPolygonWalls. Each edge appends five vertices and one
                // OuterRing part to multi.
                for (int vertex = coords.partOffset[part]; vertex < nextOffset - 1; vertex++)
                {
                    multi = addPolygon(coords, vertex, multi);
                }
            }

            // The caps are appended after all walls, so their part offsets continue from the wall
            // vertices.
            multi = addPolygons(coords, multi);
            
            IntPtr shape;
            // The parts and coordinates are passed as arrays, and the final null means no M
            // values.
            shape = SHPCreateObject(ShapeType.MultiPatch, -1, multi.nParts, multi.partOffset.ToArray(), multi.partTypes.ToArray(), multi.nVertex,
                multi.xCoords.ToArray(), multi.yCoords.ToArray(), multi.zCoords.ToArray(), null);

            // SHPRewindObject lets shapelib reorder ring vertices to its winding rules before
            // writing. The -1 appends a new record, and the returned index is used as the output
            // DBF row.
            SHPRewindObject(outShp, shape);
            int newShpIndex = SHPWriteObject(outShp, -1, shape);
            SHPDestroyObject(shape);

            addDBFEntry(coords.fid, newShpIndex, "ALL");
        }

        /// <summary>
        /// Reads the feature's height attribute; the DBF record number is the feature's shape
        /// index.
        /// </summary>
        private static double getRelelev(areaCoordinates coords)
        {
            
            return DBFReadDoubleAttribute(inDbf, coords.fid, extPropertyColumnIndex);
        }

        /// <summary>
        /// Writes a bottom ring at z 0 and a top ring at the extrusion height. Both share the
        /// feature's X/Y lists and part layout, and each is written as its own PolygonZ record with
        /// a DBF row.
        /// </summary>
        private static void addPolygons(areaCoordinates coords)
        {
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;

            }
            else
            {
                extrusionValue = coords.relelev * scaling;
            }

            // create bottom polygon
            double[] Z = new double[coords.nVertex];
            // Z is filled with zeros for the bottom cap, then reused for the top cap after the
            // bottom record has been written and destroyed.
            for (int h = 0; h < coords.nVertex; h++)
            {
                Z[h] = 0;
            }
            IntPtr psShape;
            // Null part types give plain polygon rings.
            psShape = SHPCreateObject(ShapeType.PolygonZ, -1, coords.nParts, coords.partOffset.ToArray(), null, coords.nVertex,
                coords.xCoords.ToArray(), coords.yCoords.ToArray(), Z, null);

            SHPRewindObject(outShp, psShape);
            int newShpIndex = SHPWriteObject(outShp, -1, psShape);
            SHPDestroyObject(psShape);

            addDBFEntry(coords.fid, newShpIndex, "BOTTOM");

            // create top polygon
            for (int h = 0; h < coords.nVertex; h++)
            {
                Z[h] = extrusionValue;
            }
            psShape = SHPCreateObject(ShapeType.PolygonZ, -1, coords.nParts, coords.partOffset.ToArray(), null, coords.nVertex,
                coords.xCoords.ToArray(), coords.yCoords.ToArray(), Z, null);

            newShpIndex = SHPWriteObject(outShp, -1, psShape);
            SHPDestroyObject(psShape);

            addDBFEntry(coords.fid, newShpIndex, "TOP");
        }

        /// <summary>
        /// Appends one bottom ring at z 0 and one top ring from vertices partIni up to partEnd
        /// exclusive, both marked OuterRing. Each new offset is the last offset plus
        /// numberOfVertex, so multi.partOffset must already hold an entry; on an empty list the
        /// index becomes -1 and throws ArgumentOutOfRangeException.
        /// </summary>
        private static multipatchInformation addPolygons(areaCoordinates coords, multipatchInformation multi, int partIni, int partEnd)
        {
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;

            }
            else
            {
                extrusionValue = coords.relelev * scaling;
            }

            // partIni 5 with partEnd 9 copies vertices 5, 6, 7 and 8, so numberOfVertex is 4.
            int numberOfVertex = partEnd - partIni;
            // create bottom polygon
            double[] Z = new double[numberOfVertex];
            for (int h = 0; h < numberOfVertex; h++)
            {
                Z[h] = 0;
            }

            multi.xCoords.AddRange(coords.xCoords.GetRange(partIni, numberOfVertex).ToArray());
            multi.yCoords.AddRange(coords.yCoords.GetRange(partIni, numberOfVertex).ToArray());
            multi.zCoords.AddRange(Z);

            multi.nParts = multi.nParts + 1;
            multi.nVertex = multi.nVertex + numberOfVertex;
            multi.partOffset.Add(multi.partOffset[multi.partOffset.Count - 1] + numberOfVertex);
            multi.partTypes.Add(PartType.OuterRing);//add for multipatch
            // create top polygon
            for (int h = 0; h < numberOfVertex; h++)
            {
                Z[h] = extrusionValue;
            }

            multi.xCoords.AddRange(coords.xCoords.GetRange(partIni, numberOfVertex).ToArray());
            multi.yCoords.AddRange(coords.yCoords.GetRange(partIni, numberOfVertex).ToArray());
            multi.zCoords.AddRange(Z);
            multi.nParts = multi.nParts + 1;
            multi.nVertex = multi.nVertex + numberOfVertex;
            multi.partOffset.Add(multi.partOffset[multi.partOffset.Count - 1] + numberOfVertex);
            multi.partTypes.Add(PartType.OuterRing);//add for multipatch
            
            return multi;
        }

        /// <summary>
        /// Cap overload used by addMultipatchWalls. It appends every part twice, first all parts at
        /// z 0 and then all parts at the extrusion height. In each pass part 0 is an OuterRing and
        /// later parts are InnerRings, matching the polygon's outer ring and holes.
        /// </summary>
        private static multipatchInformation addPolygons(areaCoordinates coords, multipatchInformation multi)
        {
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;

            }
            else
            {
                extrusionValue = coords.relelev * scaling;
            }

            int numberOfVertex = 0;
                        
            
            for (int i = 0; i < coords.nParts; i++)
            {
                if (i < coords.nParts - 1)
                {
                    // A part's length is the gap to the next offset, or to nVertex for the last
                    // part. Offsets [0, 5] with nVertex 9 give lengths 5 and 4.
                    numberOfVertex = coords.partOffset[i + 1] - coords.partOffset[i];
                }
                else
                {
                    numberOfVertex = coords.nVertex - coords.partOffset[i];
                }
               

                double[] Z = new double[numberOfVertex];
                for (int h = 0; h < numberOfVertex; h++)
                {
                    Z[h] = 0;
                }

                multi.xCoords.AddRange(coords.xCoords.GetRange(coords.partOffset[i], numberOfVertex).ToArray());
                multi.yCoords.AddRange(coords.yCoords.GetRange(coords.partOffset[i], numberOfVertex).ToArray());
                multi.zCoords.AddRange(Z);

                multi.nParts = multi.nParts + 1;
                multi.nVertex = multi.nVertex + numberOfVertex;
               
                    
                // The new part starts at the vertex count before it. After 4 walls (20 vertices),
                // a 5-vertex ring starts at 20 and nVertex becomes 25.
                multi.partOffset.Add(multi.nVertex - numberOfVertex);
                
                if (i == 0)
                {
                    multi.partTypes.Add(PartType.OuterRing);//add for multipatch
                }
                else
                {
                    multi.partTypes.Add(PartType.InnerRing);//add for multipatch
                }
            }

            // The second pass repeats the same part layout for the top cap; only the Z values
            // differ.
            for (int i = 0; i < coords.nParts; i++)
            {
                if (i < coords.nParts - 1)
                {
                    numberOfVertex = coords.partOffset[i + 1] - coords.partOffset[i];
                }
                else
                {
                    numberOfVertex = coords.nVertex - coords.partOffset[i];
                }


                double[] Z = new double[numberOfVertex];

                for (int h = 0; h < numberOfVertex; h++)
                {
                    Z[h] = extrusionValue;
                }

                multi.xCoords.AddRange(coords.xCoords.GetRange(coords.partOffset[i], numberOfVertex).ToArray());
                multi.yCoords.AddRange(coords.yCoords.GetRange(coords.partOffset[i], numberOfVertex).ToArray());
                multi.zCoords.AddRange(Z);

                multi.nParts = multi.nParts + 1;
                multi.nVertex = multi.nVertex + numberOfVertex;
                multi.partOffset.Add(multi.nVertex - numberOfVertex);
                if (i == 0)
                {
                    multi.partTypes.Add(PartType.OuterRing);//add for multipatch
                }
                else
                {
                    multi.partTypes.Add(PartType.InnerRing);//add for multipatch
                }
            }

            return multi;
        }

        /// <summary>
        /// Writes one PolygonZ record for the wall along the edge from vertex to vertex+1, with a
        /// DBF row tagged VERTICAL.
        /// </summary>
        private static void addPolygon(areaCoordinates coords, int vertex)
        {
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;
            }
            else
            {
            extrusionValue = coords.relelev * scaling;
            }
        

            // The wall ring runs bottom of vertex, bottom of next, top of next, top of vertex, and
            // back to the start. With edge (0,0)→(10,0) and height 5, this gives (0,0,0),
            // (10,0,0), (10,0,5), (0,0,5), (0,0,0).
            double[] X = new double[]
            {
                coords.xCoords[vertex], coords.xCoords[vertex + 1], 
                coords.xCoords[vertex + 1], coords.xCoords[vertex], coords.xCoords[vertex] 
            };

            double[] Y = new double[]
            {
                coords.yCoords[vertex], coords.yCoords[vertex + 1], 
                coords.yCoords[vertex + 1], coords.yCoords[vertex], coords.yCoords[vertex] 
            };


            double[] Z = new double[]
            {
                0, 0, 
                extrusionValue, extrusionValue, 0
            };

            // A single part of 5 vertices, written without going through SHPRewindObject.
            IntPtr psShape = SHPCreateSimpleObject(ShapeType.PolygonZ, 5, X, Y, Z);
            int newShpIndex = SHPWriteObject(outShp, -1, psShape);
            SHPDestroyObject(psShape);

            addDBFEntry(coords.fid, newShpIndex, "VERTICAL");
        }

        /// <summary>
        /// Builds the same five-point wall ring as the void overload, but appends it to multi as
        /// one OuterRing part.
        /// </summary>
        private static multipatchInformation addPolygon(areaCoordinates coords, int vertex, multipatchInformation multi)
        {
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;
            }
            else
            {
                extrusionValue = coords.relelev * scaling;
            }


            double[] X = new double[]
            {
                coords.xCoords[vertex], coords.xCoords[vertex + 1], 
                coords.xCoords[vertex + 1], coords.xCoords[vertex], coords.xCoords[vertex] 
            };
            multi.xCoords.AddRange(X);

            double[] Y = new double[]
            {
                coords.yCoords[vertex], coords.yCoords[vertex + 1], 
                coords.yCoords[vertex + 1], coords.yCoords[vertex], coords.yCoords[vertex] 
            };
            multi.yCoords.AddRange(Y);

            double[] Z = new double[]
            {
                0, 0, 
                extrusionValue, extrusionValue, 0
            };
            multi.zCoords.AddRange(Z);

            multi.nParts = multi.nParts + 1;
            multi.nVertex = multi.nVertex + 5;
            
            // Offsets step by 5 because every wall part has 5 vertices: the first wall starts at
            // 0, the second at 5 and the third at 10. The first part gets 0 when the list is
            // empty.
            if (multi.partOffset.Count > 0)
            {
                multi.partOffset.Add(multi.partOffset[multi.partOffset.Count - 1] + 5);
            }
            else { multi.partOffset.Add(0); }


                
            
            multi.partTypes.Add(PartType.OuterRing);//add for multipatch

            return multi;

        }

        /// <summary>
        /// Copies input row infid to output row outfid column by column, using the typed read and
        /// write that match each field type. It then writes wallType into the extra column.
        /// FTInvalid columns are left unwritten, and any other unlisted type, strings included, is
        /// copied as text.
        /// </summary>
        private static void addDBFEntry(int infid, int outfid, string wallType)
        {
            for (int i = 0; i < fieldNames.Length; i++)
            {
                switch (fieldTypes[i])
                {
                    case DBFFieldType.FTInvalid: { break; }
                    case DBFFieldType.FTDouble:
                        {
                            double val = DBFReadDoubleAttribute(inDbf, infid, i);
                            DBFWriteDoubleAttribute(outDbf, outfid, i, val);
                            break;
                        }

                    case DBFFieldType.FTLogical:
                        {
                            bool val = DBFReadLogicalAttribute(inDbf, infid, i);
                            DBFWriteLogicalAttribute(outDbf, outfid, i, val);
                            break;
                        }

                    case DBFFieldType.FTInteger:
                        {
                            int val = DBFReadIntegerAttribute(inDbf, infid, i);
                            DBFWriteIntegerAttribute(outDbf, outfid, i, val);
                            break;
                        }

                    case DBFFieldType.FTDate:
                        {
                            DateTime val = DBFReadDateAttribute(inDbf, infid, i);
                            DBFWriteDateAttribute(outDbf, outfid, i, val);
                            break;
                        }

                    default:
                        {
                            string val = DBFReadStringAttribute(inDbf, infid, i);
                            DBFWriteStringAttribute(outDbf, outfid, i, val);
                            break;
                        }
                }
            }

            DBFWriteStringAttribute(outDbf, outfid, fieldNames.Length, wallType);
        }

        /// <summary>
        /// Opens the input .shp and .dbf read-only and creates the output MultiPatch shapefile and
        /// DBF. Any failure throws with the file name. Handles opened before a throw stay in the
        /// statics, where closeFiles finds them.
        /// </summary>
        private static void bindFiles()
        {
            inShp = SHPOpen(srcShape, "rb");
            if (inShp.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to load '" + srcShape + "'");
            }

            // The .shp path is passed straight to DBFOpen. Only the error message builds a .dbf
            // name, by lowercasing the path and replacing the extension.
            inDbf = DBFOpen(srcShape, "rb");
            if (inDbf.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to load '" + srcShape.ToLowerInvariant().Replace(".shp", ".dbf") + "'");
            }

            outShp = SHPCreate(dstShape, ShapeType.MultiPatch);
            if (outShp.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to create '" + dstShape + "'");
            }

            // The path keeps its case: the C library opens it on a case-sensitive file system.
            outDbf = DBFCreate(dstShape.Replace(".shp", ".dbf"));
            if (outDbf.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to create '" + dstShape.Replace(".shp", ".dbf") + "'");
            }
        }

        /// <summary>
        /// Closes all four handles, each in its own try, so one failing close does not stop the
        /// rest. Only a failure closing the input DBF is written to the console.
        /// </summary>
        private static void closeFiles()
        {
            try
            {
                SHPClose(inShp);
            }
            catch
            {
            }

            try
            {
                DBFClose(inDbf);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            

            try
            {
                SHPClose(outShp);
            }
            catch
            {
            }

            try
            {
                DBFClose(outDbf);
            }
            catch
            {
            }
            // The handles are static: cleared, a later run cannot close them a second time.
            inShp = inDbf = outShp = outDbf = IntPtr.Zero;
        }

        /// <summary>
        /// A managed copy of one input feature: coordinate lists, part start offsets, part and
        /// vertex counts, the record index fid, and the height that getRelelev later stores in
        /// relelev.
        /// </summary>
        public struct areaCoordinates
        {
            public List<double> xCoords;
            public List<double> yCoords;
            public List<double> zCoords;
            public List<int> partOffset;
            public List<PartType> partTypes;//add type for multipatch
            public int nParts;
            public int nVertex;
            public int fid;
            public double relelev;

            /// <summary>
            /// The int argument is ignored. It only selects a constructor that creates empty lists,
            /// which a default-initialized struct would leave null.
            /// </summary>
            public areaCoordinates(int dummy)
            {
                xCoords = new List<double>();
                yCoords = new List<double>();
                zCoords = new List<double>();
                partOffset = new List<int>();
                partTypes = new List<PartType>();
                nParts = 0;
                nVertex = 0;
                fid = 0;
                relelev = 0.0;
            }

            /// <summary>
            /// Copies nVertex values from each native coordinate array and nParts part starts. fid
            /// is the shape index and is later used as the DBF record number. partTypes is left
            /// empty.
            /// </summary>
            public areaCoordinates(SHPObject feature, int id)
            {
                nVertex = feature.nVertices;
                nParts = feature.nParts;
                fid = id;
                relelev = 0.0;

                double[] x = new double[nVertex];
                double[] y = new double[nVertex];
                double[] z = new double[nVertex];
                int[] offset = new int[nParts];

                

                // Marshal.Copy reads exactly nVertex doubles from each native pointer, so the
                // native object must still be alive here.
                Marshal.Copy(feature.padfX, x, 0, nVertex);
                Marshal.Copy(feature.padfY, y, 0, nVertex);
                Marshal.Copy(feature.padfZ, z, 0, nVertex);
                Marshal.Copy(feature.paPartStart, offset, 0, nParts);

                xCoords = new List<double>(nVertex);
                xCoords.AddRange(x);
                yCoords = new List<double>(nVertex);
                yCoords.AddRange(y);
                zCoords = new List<double>(nVertex);
                zCoords.AddRange(z);
                partOffset = new List<int>(nParts);
                partOffset.AddRange(offset);
                partTypes = new List<PartType>();
            }
        }
        /// <summary>
        /// Accumulates one MultiPatch record in parallel lists of coordinates, part offsets and
        /// part types. nParts must stay equal to partOffset.Count and partTypes.Count, and nVertex
        /// must stay equal to xCoords.Count; each append here updates both sides.
        /// </summary>
        public struct multipatchInformation
        {
            public List<double> xCoords;
            public List<double> yCoords;
            public List<double> zCoords;
            public List<int> partOffset;
            public List<PartType> partTypes;
            public int nParts;
            public int nVertex;
           

            /// <summary>
            /// The argument is ignored; the constructor exists so the lists start empty instead of
            /// null.
            /// </summary>
            public multipatchInformation(int dummy)
            {
                xCoords = new List<double>();
                yCoords = new List<double>();
                zCoords = new List<double>();
                partOffset = new List<int>();
                partTypes = new List<PartType>();//initialize partTypes for multipatch
                nParts = 0;
                nVertex = 0;
          
            }

        }

        /// <summary>
        /// Writes the OBJ and then copies the material file. On this path bindFiles opens only the
        /// inputs, and closeFiles runs afterward in every case.
        /// </summary>
        private static void createObjFile()
        {
            // The input files are closed whether the OBJ is written or an error is thrown.
            try
            {
                createOBJ();
                copyMTL();
            }
            finally
            {
                closeFiles();
            }
        }

        /// <summary>
        /// Copies colors.mtl from the MtlTemplate folder under the application's startup folder to
        /// the OBJ's folder, where the "mtllib colors.mtl" line finds it. An existing copy is left
        /// untouched, which keeps File.Copy from throwing on an existing file; a missing template
        /// still makes File.Copy throw.
        /// </summary>
        private static void copyMTL()
        {
            string prog_path = System.Windows.Forms.Application.StartupPath;
            string pathOrigen = prog_path + "\\MtlTemplate\\colors.mtl";
            string dstFolder = System.IO.Path.GetDirectoryName(dstShape);
            string pathDestino = dstFolder + "\\colors.mtl";

            

            if (System.IO.File.Exists(pathDestino) == false)
            {
                System.IO.File.Copy(pathOrigen, pathDestino);
            }

            
        }

        /// <summary>
        /// Writes the OBJ: a header, the material library line, and then for each feature a group
        /// "poly&lt;index&gt;" with its vertices and faces. OBJ vertex indices are global and
        /// 1-based, so ndx starts at 1 and carries over from one feature to the next.
        /// </summary>
        private static void createOBJ()
        {

            // false opens only the input shapefile and DBF; no output shapefile is created.
            bindFiles(false);
            StreamWriter sw = new StreamWriter(dstShape);
            sw.WriteLine("# " + dstShape);
            // The added "\n" leaves a blank line after the mtllib line.
            sw.WriteLine("mtllib colors.mtl" + "\n");

            int ndx = 1;
            try
            {

                ShapeType type = 0;
                int count = 0;
                SHPGetInfo(inShp, ref count, ref type, null, null);
                if (type != ShapeType.Polygon && type != ShapeType.PolygonM &&
                    type != ShapeType.PolygonZ)
                {
                    throw new Exception("The input shape '" + srcShape + "' is not a polygon shape");
                }
                // The height column must be known before createVolume reads any feature's height.
                getExtrusionIndex();
                IntPtr psCshape = IntPtr.Zero;
                SHPObject psShape;

                areaCoordinates coords;
                
                for (int shape = 0; shape < count; shape++)
                {
                    psCshape = SHPReadObject(inShp, shape);
                    psShape = new SHPObject();
                    Marshal.PtrToStructure(psCshape, psShape);

                    coords = new areaCoordinates(psShape, shape);
                    SHPDestroyObject(psCshape);
                    createVolume(coords, ndx);
                    // Each part's closing point repeats its first, so a feature writes 2 *
                    // (nVertex - nParts) vertices: one bottom and one top for each distinct point.
                    // A single 5-point square writes 8 vertices, so a feature starting at index 1
                    // moves the next start to 9.
                    ndx = ndx + (coords.nVertex - coords.nParts) * 2;
                    // vertexDef and facesDef were just rebuilt by createVolume for this feature
                    // only.
                    sw.WriteLine("g poly" + shape + "\n");
                    sw.WriteLine(vertexDef.ToString() + "\n");
                    sw.WriteLine(facesDef.ToString() + "\n");
                   
                }
                
                sw.Close();
                
            }
            catch (Exception ex)
            {
                // The writer is closed before the exception is passed on.
                sw.Close();
                throw ex;
            }

        }

        /// <summary>
        /// Builds the vertex and face text for one feature. Each distinct ring point gets a bottom
        /// vertex at z 0, index first+count, and a top vertex at the extrusion height, index
        /// first+count+1. Each edge adds one quad wall face, and createTopBottomFaces adds the
        /// caps.
        /// </summary>
        private static void createVolume(areaCoordinates coords, int polygonFirstVertexIndex)
        {
            vDic = new Dictionary<string, int>();
            int vertexCount = 0;
            vertexDef = new StringBuilder();
            facesDef = new StringBuilder();
            int nextOffset;
            double extrusionValue;

            if (isConstantZ == true)
            {
                extrusionValue = height * scaling;

            }
            else
            {
                extrusionValue = getExtrusionValue(coords) * scaling;
            }

            int count=0;

            for (int part = 0; part < coords.nParts; part++)
            {
                if (part < coords.nParts - 1)
                    nextOffset = coords.partOffset[part + 1];
                else
                    nextOffset = coords.nVertex;
                // firstAux keeps the count at the start of this part, so the last wall can wrap
                // back to the part's first vertex pair.
                int firstAux = count;
                // Walls of each part use the grey material.
                facesDef.Append("usemtl grey\n");
                for (int vertex = coords.partOffset[part]; vertex < nextOffset - 1; vertex++)
                {
                    vertexDef.Append("v " + coords.xCoords[vertex].ToString(format) + " " + coords.yCoords[vertex].ToString(format) + " 0\n");
                    try
                    {
                        // The key is the X text and the Y text with a space between, mapped to the
                        // bottom vertex's global index. A repeated point throws and is ignored, so
                        // the first index is kept.
                        vDic.Add(coords.xCoords[vertex].ToString(format) + " " + coords.yCoords[vertex].ToString(format), (polygonFirstVertexIndex + count));
                    }
                    catch { } 
                    vertexDef.Append("v " + coords.xCoords[vertex].ToString(format) + " " + coords.yCoords[vertex].ToString(format) + " " + extrusionValue.ToString(format) + "\n"); 
                    vertexCount = vertexCount + 2;

                    // For a ring of 4 distinct points starting at index 1, the vertices are 1..8
                    // and the walls are "f 1 2 4 3", "f 3 4 6 5" and "f 5 6 8 7". The else branch
                    // adds "f 7 8 2 1", which closes back to the part's first pair.
                    if (vertex < nextOffset - 2)
                    {
                        facesDef.Append("f " + (polygonFirstVertexIndex + count) + " " + (polygonFirstVertexIndex + count + 1) + " " + (polygonFirstVertexIndex + count + 3)
                            + " " + (polygonFirstVertexIndex + count + 2) + "\n");
                    }
                    else
                    {
                        facesDef.Append("f " + (polygonFirstVertexIndex + count) + " " + (polygonFirstVertexIndex + count + 1) + " " 
                                        + (polygonFirstVertexIndex + firstAux + 1) + " " + (polygonFirstVertexIndex + firstAux) + "\n");
                    }

                    count = count + 2;
                }
            }

            // vertexCount is the number of vertices written for this feature. The cap faces refer
            // to those vertices only through vDic.
            createTopBottomFaces(coords, polygonFirstVertexIndex + vertexCount, extrusionValue);
        }

        /// <summary>
        /// Builds the caps. For each part it makes a polygon from the part's distinct points. A
        /// later part whose first vertex tests inside the previous polygon is merged into it
        /// through a bridge, so a hole joins its outer ring. Otherwise the previous polygon is
        /// ear-cut and emitted, and the current part starts a new run. The last accumulated polygon
        /// is emitted after the loop.
        /// </summary>
        private static void createTopBottomFaces(areaCoordinates coords, int partFirstVertexIndex, double extrusionValue)
        {
            int nextOffset;

            CPolygon RegionP = new CPolygon();
            CPolygon PrevRegionP = new CPolygon();
            
            
            
            
            for (int part = 0; part < coords.nParts; part++)
            {
                if (part < coords.nParts - 1)
                    nextOffset = coords.partOffset[part + 1];
                else
                    nextOffset = coords.nVertex;
                

                // The array excludes the closing duplicate, so a ring of 5 points gives 4
                // vertices.
                CPoint2D[] vertex = new CPoint2D[nextOffset - 1 - coords.partOffset[part]];
                for (int i = coords.partOffset[part]; i < nextOffset - 1; i++)
                {
                    vertex[i - coords.partOffset[part]] = new CPoint2D(coords.xCoords[i], coords.yCoords[i]);
                }
                RegionP = new CPolygon(vertex);

                


                // Obtiene el sentido del poligono
                RegionP.VerticesDirection();


                if (part > 0)
                {
                    
                    // Only the part's first vertex is tested against the previous polygon.
                    CPoint2D P1 = RegionP.m_aVertices[0];
                    if (P1.PointInsidePolygon(PrevRegionP.m_aVertices ))
                    {
                        RegionP = mergePolygons(RegionP,PrevRegionP);
                    }
                    else
                    {
                        CPolygonShape PrevRegionCut = new CPolygonShape(PrevRegionP.m_aVertices);
                        PrevRegionCut.CutEar();
                        drawPol(PrevRegionCut);
                    }

                }
                // A merged polygon becomes the previous polygon, so later parts are tested against
                // it and merged into it.
                PrevRegionP = RegionP;

            }
            CPolygonShape PolCut = new CPolygonShape(PrevRegionP.m_aVertices);
            PolCut.CutEar();

            drawPol(PolCut);
        }

        /// <summary>
        /// Emits a cap pair for one polygon. The face built as topP uses the looked-up z 0 vertices
        /// with material red, and the face built as bottomP uses index+1, the extruded vertices,
        /// with material blue. Both faces list the vertices in the same order.
        /// </summary>
        private static void drawPol(CPolygon Pol)
        {
            string topP = "f ";
            string bottomP = "f ";
            int valorVertex;
            foreach (CPoint2D vertPol in Pol.m_aVertices)
            {
                // Cap vertices are found by the same "X Y" text key used in createVolume. The same
                // format is required, or the lookup throws KeyNotFoundException.
                valorVertex = vDic[vertPol.X.ToString(format) + " " + vertPol.Y.ToString(format)];
                topP = topP + valorVertex + " ";
                bottomP = bottomP + (valorVertex + 1) + " ";
            }
            topP = topP + "\n";
            bottomP = bottomP + "\n";

            facesDef.Append("usemtl red\n");
            
            facesDef.Append(topP);


            facesDef.Append("usemtl blue\n");
            facesDef.Append(bottomP);
        }

        /// <summary>
        /// Same as the CPolygon overload, but emits one cap pair for each polygon held by the
        /// ear-cut shape.
        /// </summary>
        private static void drawPol(CPolygonShape polShape)
        {
            for (int i = 0; i < polShape.NumberOfPolygons; i++)
            {
                
                string topP = "f ";
                string bottomP = "f ";
                int valorVertex;
                for (int k = 0; k < polShape.Polygons(i).Length; k++)
                {
                    valorVertex = vDic[polShape.Polygons(i)[k].X.ToString(format) + " " + polShape.Polygons(i)[k].Y.ToString(format)];
                    topP = topP + valorVertex + " ";
                    bottomP = bottomP + (valorVertex + 1) + " ";
                }
                topP = topP + "\n";
                bottomP = bottomP + "\n";
                

                facesDef.Append("usemtl red\n");
                facesDef.Append(topP);


                facesDef.Append("usemtl blue\n");
                facesDef.Append(bottomP);
            }
        }

        /// <summary>
        /// Splices a hole into its outer ring. After the orientation steps, prevPol reports
        /// clockwise and currentPol counter-clockwise. It finds the prevPol vertex nearest to
        /// currentPol's first vertex and inserts the whole current ring there, giving one ring
        /// joined by a two-way bridge.
        /// </summary>
        private static CPolygon mergePolygons(CPolygon currentPol, CPolygon prevPol)
        {
            if (prevPol.VerticesDirection() != PolygonDirection.Clockwise)
                prevPol.ReverseVerticesDirection();
            if (currentPol.VerticesDirection() != PolygonDirection.Count_Clockwise)
                currentPol.ReverseVerticesDirection();

            double minDist = Double.MaxValue;

            CPoint2D newP1 = new CPoint2D();
            foreach (CPoint2D vertexPrevPol in prevPol.m_aVertices)
            {
                // The comparison is strict, so on a tie the first nearest vertex is kept.
                if (minDist > vertexPrevPol.DistanceTo(currentPol[0]))
                {
                    minDist = vertexPrevPol.DistanceTo(currentPol[0]);
                    newP1 = vertexPrevPol;
                }
            }
            int indexOfNewP1 = prevPol.VertexIndex(newP1);

            // The two extra slots hold the repeated ends of the bridge. With prevPol of 4
            // vertices, nearest index 1 and currentPol of 3, the result is p0 p1 c0 c1 c2 c0 p1 p2
            // p3, which is 4 + 3 + 2 = 9 vertices.
            CPoint2D[] newVertex = new CPoint2D[prevPol.m_aVertices.Length + currentPol.m_aVertices.Length + 2];

            for (int i = 0; i < newVertex.Length; i++)
            {
                if (i <= indexOfNewP1)
                {
                    newVertex[i] = prevPol[i];
                }
                else if (i > indexOfNewP1 && i <= indexOfNewP1 + currentPol.m_aVertices.Length)
                {
                    newVertex[i] = currentPol[i - indexOfNewP1 - 1];
                }
                else if (i == indexOfNewP1 + currentPol.m_aVertices.Length + 1)
                {
                    newVertex[i] = currentPol[0];
                }
                else
                {
                    // The offset restarts at prev[indexOfNewP1], so the bridge returns to the same
                    // vertex it left from.
                    newVertex[i] = prevPol[i - currentPol.m_aVertices.Length - 2];
                }
            }
            return new CPolygon(newVertex);

        }

        /// <summary>
        /// Finds the height column for OBJ output. The match is exact and stops at the first hit;
        /// with no match the index is -1.
        /// </summary>
        private static void getExtrusionIndex()
        {
            int columns = DBFGetFieldCount(inDbf);
            extPropertyColumnIndex = -1;

            int width = 0;
            int decimals = 0;

            for (int i = 0; i < columns; i++)
            {
                StringBuilder fieldName = new StringBuilder(12);
                DBFGetFieldInfo(inDbf, i, fieldName, ref width, ref decimals);

                // Only the index is stored here; field names and types are not kept on the OBJ
                // path.
                if (fieldName.ToString() == extProperty)
                {
                    extPropertyColumnIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// The same read as getRelelev: the height column value from DBF record fid.
        /// </summary>
        private static double getExtrusionValue(areaCoordinates coords)
        {
            return DBFReadDoubleAttribute(inDbf, coords.fid, extPropertyColumnIndex);
        }

        /// <summary>
        /// Opens the input .shp and .dbf. The outputs are created only when outShape is true, and
        /// then the .dbf path is lowercased before the extension is replaced.
        /// </summary>
        private static void bindFiles(bool outShape)
        {
            inShp = SHPOpen(srcShape, "rb");
            if (inShp.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to load '" + srcShape + "'");
            }

            inDbf = DBFOpen(srcShape, "rb");
            if (inDbf.Equals(IntPtr.Zero))
            {
                throw new Exception("Unable to load '" + srcShape.ToLowerInvariant().Replace(".shp", ".dbf") + "'");
            }
            if (outShape == true)
            {
                outShp = SHPCreate(dstShape, ShapeType.MultiPatch);
                if (outShp.Equals(IntPtr.Zero))
                {
                    throw new Exception("Unable to create '" + dstShape + "'");
                }

                outDbf = DBFCreate(dstShape.ToLowerInvariant().Replace(".shp", ".dbf"));
                if (outDbf.Equals(IntPtr.Zero))
                {
                    throw new Exception("Unable to create '" + dstShape.ToLowerInvariant().Replace(".shp", ".dbf") + "'");
                }
            }
        }

        /// <summary>
        /// Opens the destination shapefile read-only, reads its entity count, shape type and bounds
        /// (shapelib uses four values per bound: X, Y, Z, M), then closes the handle. The values
        /// stay in local variables.
        /// </summary>
        private static void ReadSHP()
        {
            IntPtr shape = SHPOpen(dstShape, "rb");

            double[] adfMinBound = new double[4];
            double[] adfMaxBound = new double[4];
            int pnEntities = 0;
            ShapeType type = 0;
            SHPGetInfo(shape, ref pnEntities, ref type, adfMinBound, adfMaxBound);

            SHPClose(shape);

        }

    }

}
