/*
 * Drives the main window through FormDriver for each output type: it converts a shapefile written
 * into a fresh folder, then reads the result back. KML and KMZ are read as XML, CityGML as
 * buildings or vegetation, MultiPatch shapefiles through their header bytes and ogrinfo, and OBJ
 * through its text lines. Across the bld tests, Hall has an outer ring with one hole and the Twins
 * two polygons, so face, hole and triangle counts follow from those rings. Failures are read from
 * the window's log, and a point source must leave every Multipatch file handle at zero.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace ToKMLConversion.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these conversions through Form1
    /// never overlap.
    /// </summary>
    [Collection("Form1")]
    public class ConversionTests
    {
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";
        private static readonly XNamespace Gml = "http://www.opengis.net/gml";
        private static readonly XNamespace Bldg = "http://www.opengis.net/citygml/building/1.0";
        private static readonly XNamespace App = "http://www.opengis.net/citygml/appearance/1.0";

        /// <summary>The third values of every x,y,z tuple under the element.</summary>
        private static IEnumerable<double> Heights(XElement element)
        {
            // Distinct keeps each height once in first-seen order, so a result of [25.0] means
            // every tuple lies at 25. A tuple without a third value would throw.
            return element.Descendants().Where(e => e.Name.LocalName == "coordinates")
                          .SelectMany(e => e.Value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
                          .Select(tuple => double.Parse(tuple.Split(',')[2], CultureInfo.InvariantCulture)).Distinct();
        }

        private static XElement Child(XElement element, string name)
        {
            // Single also asserts there is exactly one such child: none or two throw.
            return element.Elements().Single(e => e.Name.LocalName == name);
        }

        [Fact]
        public void KmlHasTheSharedStyleLabelsAndExtrudedHeights()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                // ogr2ogr taking more than ten seconds, as on a large source, is waited for.
                string slow = folder + "/slow-ogr2ogr";
                // The wrapper sleeps 11 seconds and then hands every argument to ogr2ogr.exe under
                // the current directory. Writing its path into the private ogrPath field makes the
                // form call the wrapper, so the conversion must wait past ten seconds to succeed.
                File.WriteAllText(slow, "#!/bin/sh\nsleep 11\nexec \"" + System.Environment.CurrentDirectory + "/ogr2ogr/ogr2ogr.exe\" \"$@\"\n");
                Data.Run("chmod", "+x \"" + slow + "\"", folder);
                typeof(Form1).GetField("ogrPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(window.Form, slow);
                window.Type("scaling_box", "2");
                string log = window.Convert(Data.Shapefile(folder, "bld"), folder + "/bld.kml");
                Assert.Equal("Shape file conversion completed", log);
            }
            // The intermediate KML is removed once the final KML is written.
            Assert.False(File.Exists(folder + "/bld_temp.kml"));

            XElement document = XDocument.Load(folder + "/bld.kml").Root.Element(Kml + "Document");
            XElement style = document.Elements().Single(e => e.Name.LocalName == "Style");
            Assert.Equal("folderStyle", (string)style.Attribute("id"));
            // No colour was chosen, so the shared style is grey: FF808080 in aabbggrr order.
            Assert.Equal("FF808080", Child(Child(style, "PolyStyle"), "color").Value);

            XElement[] placemarks = document.Descendants(Kml + "Placemark").ToArray();
            Assert.Equal(new[] { "Hall", "Twins" }, placemarks.Select(p => Child(p, "name").Value));
            // At scale 2, Hall sits at 25 and the Twins at 16, with a single height in each
            // placemark.
            Assert.Equal(new[] { 25.0 }, Heights(placemarks[0]));
            Assert.Equal(new[] { 16.0 }, Heights(placemarks[1]));
            foreach (XElement placemark in placemarks)
            {
                XElement multi = Child(placemark, "MultiGeometry");
                // Each MultiGeometry holds exactly one Point beside its extruded polygons.
                Assert.Single(multi.Elements(), e => e.Name.LocalName == "Point");
                foreach (XElement polygon in multi.Elements().Where(e => e.Name.LocalName == "Polygon"))
                {
                    Assert.Equal("1", Child(polygon, "extrude").Value);
                    Assert.Equal("relativeToGround", Child(polygon, "altitudeMode").Value);
                }
                Assert.Equal("#folderStyle", Child(placemark, "styleUrl").Value);
                Assert.Contains("<b>HEIGHT</b>", Child(placemark, "description").Value);
            }
            // The Twins are one placemark with two Polygon elements, while GML gives them two
            // Buildings.
            Assert.Equal(2, placemarks[1].Descendants().Count(e => e.Name.LocalName == "Polygon"));
            // Longitude and latitude of Amsterdam, where the RD coordinates lie.
            string[] first = Child(placemarks[0], "MultiGeometry").Descendants().First(e => e.Name.LocalName == "coordinates").Value.Split(',');
            // These ranges hold only if the metre coordinates were reprojected to degrees.
            Assert.InRange(double.Parse(first[0], CultureInfo.InvariantCulture), 4.88, 4.89);
            Assert.InRange(double.Parse(first[1], CultureInfo.InvariantCulture), 52.36, 52.37);
        }

        [Fact]
        public void KmzIsAZipOfTheKmlAloneFromAUserDefinedProjection()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                // A projection typed by the user replaces the one read from the source. The fixed
                // height of 7 replaces the attribute, so 7 is the only height in the KMZ.
                window.Type("proj_textBox", "EPSG:28992");
                window.Control<CheckBox>("height_checkBox").Checked = true;
                window.Control<NumericUpDown>("height_numeric").Value = 7;
                // A name with spaces goes to ogr2ogr as a copy; the user's own file under the
                // name with underscores stays.
                Data.Shapefile(folder, "my_bld");
                window.Type("src_file", Data.Shapefile(folder, "my bld"));
                window.Type("dst_file", folder + "/bld.kmz");
                window.Click("run_button_Click");
                Assert.Equal("Shape file conversion completed", window.Log);
            }
            // The underscore copy made for ogr2ogr must not overwrite or delete these files.
            Assert.All(new[] { ".shp", ".shx", ".dbf" }, extension => Assert.True(File.Exists(folder + "/my_bld" + extension)));

            // Neither the plain KML nor the temporary one may stay beside the KMZ.
            Assert.False(File.Exists(folder + "/bld.kml"));
            Assert.False(File.Exists(folder + "/bld_temp.kml"));
            using (ZipFile zip = new ZipFile(folder + "/bld.kmz"))
            {
                // The archive holds one entry, named after the destination with a .kml extension.
                Assert.Equal(new[] { "bld.kml" }, zip.Cast<ZipEntry>().Select(entry => entry.Name));
                XElement kml = XElement.Load(zip.GetInputStream(zip.GetEntry("bld.kml")));
                Assert.Equal(new[] { 7.0 }, Heights(kml));
                Assert.Equal(2, kml.Descendants(Kml + "Placemark").Count());
            }
        }

        [Fact]
        public void GmlHasABuildingPerPolygonWithItsFacesHolesHeightAndColour()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                window.Type("scaling_box", "2");
                Assert.Equal("Shape file conversion completed", window.Convert(Data.Shapefile(folder, "bld"), folder + "/bld.gml"));
            }

            XElement model = XDocument.Load(folder + "/bld.gml").Root;
            Assert.Equal("CityModel", model.Name.LocalName);
            // Objects are inserted first in the model, so they stand in reverse feature order.
            var parts = model.Descendants(Bldg + "BuildingPart").Select(part => new
            {
                Height = part.Element(Bldg + "measuredHeight").Value,
                Faces = part.Descendants(Gml + "surfaceMember").Count(),
                Holes = part.Descendants(Gml + "interior").Count()
            }).ToArray();
            // There is one Building per polygon: Hall plus each of the Twins' two polygons gives
            // 3.
            Assert.Equal(3, model.Descendants(Bldg + "Building").Count());
            Assert.Equal(new[] { "16", "16", "25.0" }, parts.Select(p => p.Height));
            // Faces are walls plus floor and roof. The Twins' 4-corner polygon gives 4 + 2 = 6 and
            // the 6-corner one 6 + 2 = 8. Hall's 4-corner ring and 4-corner hole give 8 walls + 2
            // = 10.
            Assert.Equal(new[] { 6, 8, 10 }, parts.Select(p => p.Faces));
            // Hall's hole appears in both its floor and its roof, giving 2 interiors. The Twins
            // have none.
            Assert.Equal(new[] { 0, 0, 2 }, parts.Select(p => p.Holes));
            Assert.Equal("0.5 0.5 0.5", model.Descendants(App + "diffuseColor").Single().Value);
            // One grey appearance is shared, with a target per building: 3.
            Assert.Equal(3, model.Descendants(App + "target").Count());
            XElement envelope = model.Element(Gml + "boundedBy").Element(Gml + "Envelope");
            Assert.Equal("121000 487000 0", envelope.Element(Gml + "lowerCorner").Value);
            // The envelope's z runs from the ground at 0 to the tallest height, Hall's 25.
            Assert.Equal("121034 487010 25", envelope.Element(Gml + "upperCorner").Value);
        }

        [Fact]
        public void GmlOfASourceNamedVegHasVegetationObjects()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                // The source name veg, not any option, selects vegetation objects.
                Assert.Equal("Shape file conversion completed", window.Convert(Data.Shapefile(folder, "veg"), folder + "/veg.gml"));
            }

            XElement model = XDocument.Load(folder + "/veg.gml").Root;
            XNamespace veg = "http://www.opengis.net/citygml/vegetation/1.0";
            // The root must use the core prefix, not just the CityGML namespace.
            Assert.Equal("core:CityModel", model.GetPrefixOfNamespace(model.Name.Namespace) + ":" + model.Name.LocalName);
            Assert.Equal(3, model.Descendants(veg + "SolitaryVegetationObject").Count());
            Assert.Empty(model.Descendants(Bldg + "Building"));
            // Without scaling the heights are 8, 8 and 12.5, half of the bld runs' 16, 16 and 25
            // at scale 2.
            Assert.Equal(new[] { "8", "8", "12.5" }, model.Descendants(veg + "height").Select(h => h.Value));
        }

        [Fact]
        public void ShpIsAMultiPatchOfOneRecordPerPolygonWithItsColumnsAndWallType()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                window.Type("scaling_box", "2");
                Assert.Equal("Shape file conversion completed", window.Convert(Data.Shapefile(folder, "bld"), folder + "/out.shp"));
                // Another height attribute picked for the next run is the one it checks and uses.
                window.SelectHeight("LABEL");
                window.Click("run_button_Click");
                Assert.Contains("LABEL does not contain a correct number", window.Log);
            }

            byte[] header = File.ReadAllBytes(folder + "/out.shp");
            // Bytes 32 to 35 of a shapefile header hold the little-endian shape type; 31 is
            // MultiPatch.
            Assert.Equal(31, System.BitConverter.ToInt32(header, 32));
            string info = Data.Run("ogrinfo", "-al \"" + folder + "/out.shp\"", folder);
            // Two records come out here, one for Hall and one for the Twins.
            Assert.Contains("Feature Count: 2", info);
            // Every record gets the added WallType column with the value ALL.
            Assert.Equal(2, Regex.Matches(info, @"WallType \(String\) = ALL").Count);
            // The source's own columns are copied, such as LABEL.
            Assert.Contains("LABEL (String) = Twins", info);
            string[] records = Regex.Matches(info, @"MULTIPOLYGON Z .*").Cast<Match>().Select(m => m.Value).ToArray();
            // Each record's top is its scaled height: Hall 25, Twins 16.
            Assert.Equal(new[] { 25.0, 16.0 }, records.Select(MaxZ));
            // Hall: 8 walls, then bottom and top, each of its outer ring and hole.
            Assert.Equal(10, Regex.Matches(records[0], @"\(\(").Count);
            // A ring that closes directly into another ring of the same polygon marks a hole.
            // Hall's floor and roof give 2.
            Assert.Equal(2, Regex.Matches(records[0], @"\d\),\(\d").Count);
        }

        [Fact]
        public void ShpAndObjOfAPointSourceFailAndLetGoOfEveryFile()
        {
            string folder = Data.NewFolder();
            // One point feature with HEIGHT 3, so only its shape type can fail the run.
            string points = Data.Shapefile(folder, "pts", @"{""type"":""FeatureCollection"",""features"":[
{""type"":""Feature"",""properties"":{""HEIGHT"":3},""geometry"":{""type"":""Point"",""coordinates"":[121000,487000]}}]}");
            // The internal Multipatch type is looked up by name so that its private static handles
            // can be read.
            System.Type multipatch = typeof(Form1).Assembly.GetType("ToKMLConversion.Multipatch");
            using (FormDriver window = new FormDriver())
            {
                window.Control<CheckBox>("height_checkBox").Checked = true;
                window.Control<NumericUpDown>("height_numeric").Value = 3;
                window.Type("src_file", points);
                // Both destinations must refuse the point source, and every handle must be back at
                // zero after each refusal.
                foreach (string destination in new[] { "/out.shp", "/out.obj" })
                {
                    window.Type("dst_file", folder + destination);
                    window.Click("run_button_Click");
                    Assert.Contains("is not a polygon shape", window.Log);
                    Assert.All(new[] { "inShp", "inDbf", "outShp", "outDbf" },
                               handle => Assert.Equal(System.IntPtr.Zero, multipatch.GetField(handle, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)));
                }
            }
            // The MultiPatch begun before the failure is closed into an empty shapefile.
            Assert.Contains("Feature Count: 0", Data.Run("ogrinfo", "-al out.shp", folder));
        }

        private static double MaxZ(string wkt)
        {
            // The last of each three-number group is its z: "121000 487000 25" gives 25. The
            // pattern has no minus sign, so it assumes positive coordinates.
            return Regex.Matches(wkt, @"[\d.]+ [\d.]+ ([\d.]+)").Cast<Match>()
                        .Max(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void ObjHasWallsAndTriangulatedCapsPerFeatureWithItsMaterials()
        {
            string folder = Data.NewFolder();
            using (FormDriver window = new FormDriver())
            {
                // A MultiPatch made before in the same window leaves no file handle open behind it.
                window.Convert(Data.Shapefile(folder, "bld"), folder + "/multipatch.shp");
                window.Control<CheckBox>("height_checkBox").Checked = true;
                window.Control<NumericUpDown>("height_numeric").Value = 5;
                window.Type("scaling_box", "3");
                window.Type("dst_file", folder + "/bld.obj");
                window.Click("run_button_Click");
                Assert.Equal("Shape file conversion completed", window.Log);
            }

            // The material library is written beside the OBJ, under a fixed name.
            Assert.True(File.Exists(folder + "/colors.mtl"));
            string[] lines = File.ReadAllLines(folder + "/bld.obj");
            Assert.Contains("mtllib colors.mtl", lines);
            List<double[]> vertices = lines.Where(l => l.StartsWith("v ")).Select(l => l.Substring(2).Split(' ')
                                           .Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
            // A fixed height of 5 at scale 3 gives 15 for the tops, with 0 for the ground.
            Assert.Equal(new[] { 0.0, 15.0 }, vertices.Select(v => v[2]).Distinct());

            // Faces per group and material: g poly0 is Hall, g poly1 the Twins.
            var groups = new List<Dictionary<string, List<int[]>>>();
            string material = null;
            foreach (string line in lines)
            {
                // Each g line opens a group with the three known materials. Each face goes under
                // the last usemtl, so an unknown material throws.
                if (line.StartsWith("g ")) groups.Add(new Dictionary<string, List<int[]>> { { "grey", new List<int[]>() }, { "red", new List<int[]>() }, { "blue", new List<int[]>() } });
                else if (line.StartsWith("usemtl ")) material = line.Substring(7);
                else if (line.StartsWith("f ")) groups.Last()[material].Add(line.Substring(2).Trim().Split(' ').Select(int.Parse).ToArray());
            }
            // OBJ indices count from 1, so every index must lie between 1 and the number of v
            // lines.
            Assert.All(groups.SelectMany(g => g.Values).SelectMany(f => f).SelectMany(f => f), index => Assert.InRange(index, 1, vertices.Count));
            // Grey faces are walls: Hall's 4 + 4 = 8, the Twins' 4 + 6 = 10.
            Assert.Equal(new[] { 8, 10 }, groups.Select(g => g["grey"].Count));
            // Hall: 10 merged corners of ring and hole give 8 triangles; the Twins: 6 - 2 and 4 - 2.
            Assert.Equal(new[] { 8, 6 }, groups.Select(g => g["red"].Count));
            Assert.Equal(new[] { 8, 6 }, groups.Select(g => g["blue"].Count));
            // Half the absolute cross product of two edges in x and y gives the triangle's
            // footprint area.
            double Area(int[] f)
            {
                double[] a = vertices[f[0] - 1], b = vertices[f[1] - 1], c = vertices[f[2] - 1];
                return System.Math.Abs((b[0] - a[0]) * (c[1] - a[1]) - (b[1] - a[1]) * (c[0] - a[0])) / 2;
            }
            // Each cap must cover the footprint exactly once. Hall is 100 less its hole of 16, and
            // the Twins' polygons add 36 and 16.
            Assert.Equal(new[] { 100.0 - 16.0, 36.0 + 16.0 }, groups.Select(g => g["red"].Sum(Area)));
            Assert.Equal(new[] { 100.0 - 16.0, 36.0 + 16.0 }, groups.Select(g => g["blue"].Sum(Area)));
        }
    }
}
