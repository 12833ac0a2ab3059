/*
 * Runs the built program under mono as a separate process with command-line arguments, so no
 * window is involved. A valid argument set converts the bld source in a fresh folder to KMZ and
 * OBJ and prints nothing. Each invalid set must print its error, and the bad colour also prints
 * the usage. The test ends by checking that none of the failing runs left a GML file.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace ToKMLConversion.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Runs the program with arguments, from its folder as its users do, and returns what it printed.
        /// </summary>
        private static string Program(string arguments)
        {
            // The program runs from the test's base folder, so relative paths such as
            // "cli-…/bld.shp" resolve inside the folder this test created.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            return Data.Run("mono", "ToKMLConversion.exe " + arguments, folder);
        }

        [Fact]
        public void ArgumentsConvertWithoutTheWindowOrPrintTheUsageWithTheError()
        {
            string name = "cli-" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            Directory.CreateDirectory(folder);
            Data.Shapefile(folder, "bld");

            // Trim lets a lone line break through, but any message at all fails the check.
            Assert.Equal("", Program("-src " + name + "/bld.shp -dst " + name + "/bld.kmz -label LABEL -zvalue HEIGHT -scale 2 -color ff5522").Trim());
            using (ZipFile zip = new ZipFile(folder + "/bld.kmz"))
            {
                string kml = new StreamReader(zip.GetInputStream(zip.GetEntry("bld.kml"))).ReadToEnd();
                // KML colours are aabbggrr, so rrggbb ff5522 becomes FF (opaque), 22 (blue), 55
                // (green), ff (red): FF2255ff.
                Assert.Contains("<color>FF2255ff</color>", kml);
                Assert.Contains(">Hall</name>", kml);
                Assert.Contains(",25.000000000000000 ", kml);
                Assert.Contains(",16.000000000000000 ", kml);
            }

            Program("-src " + name + "/bld.shp -dst " + name + "/bld.obj -constz 4 -scale 2");
            // A constant height of 4 at scale 2 gives 4 × 2 = 8 as the top vertices' third value.
            Assert.Contains("v 121000 487000 8", File.ReadAllLines(folder + "/bld.obj"));

            string usage = Program("-src " + name + "/bld.shp -dst " + name + "/red.gml -color red");
            Assert.Contains("error: wrong color format", usage);
            Assert.Contains("Usage:", usage);
            Assert.Contains("does not exist", Program("-src " + name + "/none.shp -dst " + name + "/none.gml"));
            Assert.Contains("error: LABEL does not contain a correct number", Program("-src " + name + "/bld.shp -dst " + name + "/label.gml -zvalue LABEL"));
            // The colour, missing-source and non-numeric-height runs all stop before any GML is
            // written.
            Assert.Empty(Directory.GetFiles(folder, "*.gml"));
            Directory.Delete(folder, true);
        }
    }
}
