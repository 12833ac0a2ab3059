/*
 * Converts a 2D polygon shape file into one of four 3D outputs, driven either by this form's
 * controls or by command-line options that fakeFormFill copies into the same controls before
 * run_button_Click runs once. run_button_Click checks the paths and branches on the destination
 * extension: KML/KMZ goes through the external ogr2ogr tool into a temporary KML that updateKML
 * rewrites into extruded, styled Placemarks; cityGML is built node by node into a template by
 * createGML; multipatch shape and OBJ go to the Multipatch class after a first-row height check.
 * The XML builders share the xmlDoc, cityModel and appearenceNode fields and the per-run height
 * settings, so each run sets these before calling the helpers that read them. Choosing a source
 * file fills the label and height lists from its attribute columns, and several handlers keep the
 * height column and the constant height from both being selected.
 */
using System;
using System.IO;
using SharpMap;
using SharpMap.Geometries;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using SharpMap.Data.Providers;
using System.Data.OleDb;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Data;
using ICSharpCode.SharpZipLib.Zip;
using System.Text.RegularExpressions;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using CommandLine.Utility;

namespace ToKMLConversion
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// One polygon ring held as two parallel lists: index k of xCoords and yCoords is the same
        /// vertex. fillFeatureCoordinates keeps the two lists equal in length and copies the
        /// vertices in the order and number of the source ring, so the writers can walk both lists
        /// with a single index.
        /// </summary>
        public struct areaCoordinates
        {
            public List<double> xCoords;
            public List<double> yCoords;

            /// <summary>
            /// The int argument is ignored; it only selects this constructor, which creates both
            /// lists. The parameterless new areaCoordinates() leaves both lists null, and reading
            /// them before they are replaced throws.
            /// </summary>
            public areaCoordinates(int dummy)
            {
                xCoords = new List<double>();
                yCoords = new List<double>();
            }
        }

        /// <summary>
        /// Attributes and geometry of one polygon for the cityGML writers. id, height and function
        /// are kept as text because they are written straight into XML, and height is already
        /// multiplied by scaling when extractFeatureDetails stores it. outerArea and innerAreas are
        /// filled by fillFeatureCoordinates.
        /// </summary>
        public struct featureDetails
        {
            public string id;
            public string height;
            public string function;
            public areaCoordinates outerArea;
            public List<areaCoordinates> innerAreas;

            /// <summary>
            /// As with areaCoordinates(int), the argument only picks this constructor. outerArea
            /// gets the default struct value with null lists, so fillFeatureCoordinates must
            /// replace it before any writer reads it; innerAreas starts as an empty list.
            /// </summary>
            public featureDetails(int dummy)
            {
                id = "";
                height = "";
                function = "";
                outerArea = new areaCoordinates();
                innerAreas = new List<areaCoordinates>();
            }
        }

        /// <summary>
        /// Source projection used when the RDS radio button is checked. It is wrapped in double
        /// quotes so that ogr2ogr receives it as a single argument after -s_srs even though it
        /// contains spaces.
        /// </summary>
        private const string RDSProj = "\"+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.999908 +x_0=155000 +y_0=463000" +
        " +ellps=bessel +towgs84=565.237,50.0087,465.658,-0.406857,0.350733,-1.87035,4.0812 +units=m +no_defs <>\"";
        /// <summary>
        /// These four paths are fixed when the form is built, from the working directory the
        /// process had at that moment, so the ogr2ogr tool, the readme and both GML templates are
        /// looked for in subfolders of that directory and not of the program's own folder.
        /// </summary>
        private string ogrPath = Environment.CurrentDirectory + @"\ogr2ogr\ogr2ogr.exe";
        private string helpPath = Environment.CurrentDirectory + @"\help\readme.txt";
        private string gmlTemplate = Environment.CurrentDirectory + @"\Gmltemplate\cityGML_template.gml";
        private string gmlVegTemplate = Environment.CurrentDirectory + @"\Gmltemplate\cityGML_veg_template.gml";
        /// <summary>
        /// Folder of the last path picked in either file dialog; both dialogs open there next time.
        /// It stays null until the first pick.
        /// </summary>
        private string iniDir;
        /// <summary>
        /// Option text for ogr2ogr, rebuilt by each run_button_Click as "-s_srs " plus the chosen
        /// projection; only createKML reads it. projDest is assigned only inside createKML.
        /// </summary>
        private string projSource;
        private string projDest;
        /// <summary>
        /// Attributes of the Placemark being rewritten, filled by extendedData. attNames and
        /// attValues keep document order for addDescription; attValuesByName serves lookups by
        /// field name for the label and the height, and add3DCoordinate overwrites its height entry
        /// with the scaled value.
        /// </summary>
        private List<string> attNames = new List<string>();
        private List<string> attValues = new List<string>();
        private Hashtable attValuesByName = new Hashtable();
        /// <summary>
        /// Names of the label and height attributes. In command-line mode fakeFormFill sets them
        /// from -label and -zvalue; in GUI mode run_button_Click and updateKML clear them and
        /// refill them from the list selections. An empty heightName sends extractFeatureDetails to
        /// the list selection or to fixedHeight.
        /// </summary>
        private string labelName = "";
        private string heightName = "";
        /// <summary>
        /// Constant height used when no numeric height attribute is available. It is 10 until a run
        /// with the constant-height box checked copies height_numeric into it, and that copied
        /// value then stays for later runs until another checked run replaces it.
        /// </summary>
        private decimal fixedHeight = 10;
        /// <summary>
        /// Multiplier applied to every height by extractFeatureDetails and add3DCoordinate.
        /// run_button_Click parses scaling_box into it with the current culture before any writer
        /// runs. Example: a height of 12.5 with scaling 2 is written as 25.0.
        /// </summary>
        private decimal scaling = 1;
        /// <summary>
        /// Document in which every insert and append helper creates its nodes. createGML and
        /// updateKML each replace it at their start, so the helpers must only be called after one
        /// of them has loaded its document.
        /// </summary>
        private XmlDocument xmlDoc;
        /// <summary>
        /// Root CityModel element of the loaded template. Besides being the parent of all added
        /// content, it is the node whose declared prefixes (gml, core, app, bldg, veg and the
        /// default one) give every prefixed element its namespace.
        /// </summary>
        private XmlNode cityModel;
        /// <summary>
        /// The X3DMaterial node returned by getAppearanceNode. Each city object appends a target
        /// naming its gml:id here, so it must exist before the first addCityObjectMember call.
        /// </summary>
        private XmlNode appearenceNode;

        /// <summary>
        /// The command line with the program path at index 0, so a length above 1 means at least
        /// one argument was given and the constructor runs the conversion unattended.
        /// </summary>
        private string[] arguments = System.Environment.GetCommandLineArgs();
        /// <summary>
        /// Six hex digits rrggbb from -color, checked by fakeFormFill. When not empty it takes the
        /// place of color_box1 in both getAppearanceNode and updateKML.
        /// </summary>
        private string argColor = "";

        /// <summary>
        /// Output-type flags set from the destination extension by run_button_Click. isKmz is read
        /// by updateKML to decide whether the finished KML is zipped.
        /// </summary>
        private bool isKmz;
        private bool isGml;
        private bool isShp;
        private bool isOBJ;
        /// <summary>
        /// Parsing style and a format whose decimal separator the constructor sets to a dot.
        /// featureUpgrade, addLabelPoint and add3DCoordinate use these fields, so their numbers are
        /// read and written with a dot whatever the current culture.
        /// </summary>
        private NumberStyles ns = NumberStyles.Number;
        private NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
        /// <summary>
        /// Destination path with its extension removed, set by run_button_Click. The temporary KML
        /// is this plus "_temp.kml" and the final file this plus its extension; for C:\out\city.kmz
        /// it is C:\out\city, giving C:\out\city_temp.kml.
        /// </summary>
        private string noExOutputFileName;
        /// <summary>
        /// Height range for the GML envelope. createGML sets both to 0, and they are only widened
        /// by extractFeatureDetails, so 0 always lies inside the range.
        /// </summary>
        private double minZ, maxZ;

        public Form1()
        {
            // InitializeComponent has to come first: the lines below and fakeFormFill write to the
            // controls it creates.
            InitializeComponent();
            format.NumberDecimalSeparator = ".";
            this.Visible = false;
            loglabel2.Text = "Convert 2D shape files (.shp) into 3D files (KML/KMZ, cityGML, shape mulitpatch, OBJ)";
            // Index 0 is the "100%" entry; updateKML turns it into alpha 255, a fully solid fill.
            opacity_combo.SelectedIndex = 0;

            // if commandline arguments where found, fill new form
            if (arguments.Length > 1)
            {
                //arguments[0] is the application location, arg[1] first parameter...
                fakeFormFill();
                // In command-line mode the controls are filled, the same conversion as the Run
                // button runs, and the form closes without being shown. Arguments that
                // fakeFormFill refused have closed the form already, and nothing is converted.
                if (!this.IsDisposed) run_button_Click(run_button, null);
                this.Close();
            }
        }

        #region commandlineArguments

        /// <summary>
        /// Translates command-line options into the same controls and fields the Run button reads.
        /// Options are checked in a fixed order (color, constz, scale, src, dst, label, zvalue);
        /// the first invalid one throws, its message goes to showUsage and the form is closed, so
        /// the options after it are not applied. -src and -dst are required.
        /// </summary>
        private void fakeFormFill()
        {
            // These locals hide the fields of the same names; both parse with a dot as decimal
            // separator.
            NumberStyles ns = NumberStyles.Number;
            NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            // The code treats a null value of argPars[name] as an option that was not given.
            CommandLine.Utility.Arguments argPars = new CommandLine.Utility.Arguments(arguments);
            try
            {
                if (argPars["color"] != null)
                {
                    // Exactly six hex digits pass, for example ff5522; any other length, eight
                    // digits included, throws and shows the usage.
                    if (Regex.IsMatch(argPars["color"], @"^[0-9a-fA-F]{6,6}$"))
                    {
                        argColor = argPars["color"];
                    }
                    else
                    {
                        throw new Exception("wrong color format. Should be ARGB aarrggbb or RGB rrggbb (being a,r,g,b hexadecimal values)");
                    }
                }

                if (argPars["constz"] != null)
                {
                    decimal argZ;
                    if (!decimal.TryParse(argPars["constz"], ns, format, out argZ))
                    {
                        throw new Exception("the constant z value is not a correct number");
                    }
                    // Math.Floor drops the fraction, so 12.7 becomes 12. NumericUpDown throws when
                    // the value lies outside its range, which the designer sets to at most 299
                    // with the default minimum of 0, so -constz 350 ends in showUsage.
                    height_numeric.Value = Math.Floor(argZ);
                    // Checking the box fires height_checkBox_CheckedChanged, which enables
                    // height_numeric and clears any selection in the height list.
                    height_checkBox.Checked = true;
                }

                if (argPars["scale"] != null)
                {
                    decimal argScale;
                    if (!decimal.TryParse(argPars["scale"], ns, format, out argScale))
                    {
                        throw new Exception("the scaling factor is not a correct number");
                    }
                    // The value is written back with the current culture, the same culture
                    // run_button_Click uses when it parses scaling_box, so a number such as 0.5
                    // survives the round trip.
                    scaling_box.Text = argScale.ToString();
                }

                if (argPars["src"] != null)
                {
                    if (argPars["src"].ToLowerInvariant().EndsWith(".shp"))
                    {
                        string argSrc;
                        // A drive letter followed by a slash or backslash marks an absolute path.
                        // Anything else, for example data/bld.shp, is joined to the working
                        // directory with its slashes turned into backslashes.
                        if (Regex.IsMatch(argPars["src"], @"^[a-zA-Z]:[/\\]"))
                        {
                            argSrc = argPars["src"];
                        }
                        else
                        {
                            argSrc = Environment.CurrentDirectory + @"\" + argPars["src"].Replace(@"/", @"\");
                        }
                        if (System.IO.File.Exists(argSrc))
                        {
                            // Assigning Text fires src_file_TextChanged, which fills the label and
                            // height lists from this file's columns before -label and -zvalue are
                            // handled.
                            this.src_file.Text = argSrc;
                        }
                        else
                        {
                            throw new Exception("The source file " + argSrc + " does not exist");
                        }
                    }
                    else
                    {
                        throw new Exception("The source file is not a shape file (.shp)");
                    }
                }
                else
                {
                    throw new Exception("No Source file specified");
                }

                if (argPars["dst"] != null)
                {
                    string argDst;
                    if (Regex.IsMatch(argPars["dst"], @"^[a-zA-Z]:[/\\]"))
                    {
                        argDst = argPars["dst"];
                    }
                    else
                    {
                        argDst = Environment.CurrentDirectory + @"\" + argPars["dst"].Replace(@"/", @"\");
                    }
                    // The pattern strips the last path segment, so for C:\out\city.kmz it tests
                    // that C:\out\ exists; the output file itself may be new.
                    if (System.IO.Directory.Exists(Regex.Replace(argDst, @"[^/\\]*$", "")))
                    {
                       if (argDst.ToLowerInvariant().EndsWith(".kml")) { this.dst_file.Text = argDst; }
                       else if (argDst.ToLowerInvariant().EndsWith(".kmz")) { this.dst_file.Text = argDst; }
                       else if (argDst.ToLowerInvariant().EndsWith(".gml")) { this.dst_file.Text = argDst; }
                       else if (argDst.ToLowerInvariant().EndsWith(".shp")) { this.dst_file.Text = argDst; }
                       else if (argDst.ToLowerInvariant().EndsWith(".obj")) { this.dst_file.Text = argDst; }
                       else
                       {
                           throw new Exception("The output file " + argDst + " is not KML, KMZ, GML, SHP nor OBJ");
                       }
                    }
                    else
                    {
                        throw new Exception("The output directory of " + argDst + " does not exist");
                    }
                }
                else
                {
                    throw new Exception("No Destination file specified");
                }


                if (argPars["label"] != null)
                {
                    // Stored straight into labelName; updateKML keeps it in command-line mode
                    // instead of reading label_att.
                    this.labelName = argPars["label"];
                }

                // check if height option was given and if it is valid
                if (argPars["zvalue"] != null)
                {
                    // -zvalue is handled after -constz and unchecks the box, so when both are
                    // given the attribute is used. Each feature's value is still parsed later,
                    // with fixedHeight as the fallback for a feature whose value is not a number.
                    heightName = argPars["zvalue"];
                    height_checkBox.Checked = false;
                    // Only the first feature is inspected: if a column with exactly this name
                    // exists, its value, with any comma turned into a dot, must parse as a number.
                    // A name that matches no column passes this check without error.
                    ShapeFile sharpmapSF = new ShapeFile(src_file.Text);
                    sharpmapSF.Open();
                    SharpMap.Data.FeatureDataRow firstRow = sharpmapSF.GetFeature(0);
                    int columnQuantity = firstRow.Table.Columns.Count;

                    for (int i = 0; i < (columnQuantity); i++)
                    {
                        if (firstRow.Table.Columns[i].ColumnName == heightName)
                        {
                            string value = firstRow.ItemArray.GetValue(i).ToString();
                            value = value.Replace(",", ".");
                            double numericValue;

                            bool succ = double.TryParse(value, ns, format, out numericValue);
                            if (!succ)
                            {
                                sharpmapSF.Close();
                                throw new Exception(heightName + " does not contain a correct number to be used as a z value");
                            }

                        }
                    }
                    sharpmapSF.Close();
                }
            }
            catch (Exception e)
            {
                // The message of the first failing check is printed together with the usage text.
                showUsage(e.Message);
                this.Close();
                return;
            }
        }
        #endregion


        /// <summary>
        /// Runs one conversion: validates the scaling factor, the destination type and the source
        /// files, builds the -s_srs option, then calls the writer for the output type and reports
        /// the outcome in loglabel2. The Run button stays disabled while the work runs and is
        /// re-enabled before each return below.
        /// </summary>
        private void run_button_Click(object sender, EventArgs e)
        {
            loglabel2.Text = "Conversion in process...";
            // Refresh repaints the box at once, because the conversion runs on the UI thread and
            // no paint message is handled until this method returns.
            loglabel2.Refresh();
            run_button.Enabled = false;

            // Parsed with the current culture into the scaling field that every height writer
            // multiplies by. A text such as abc stops the run before any file is touched.
            if (!decimal.TryParse(this.scaling_box.Text, out scaling))
            {
                loglabel2.Text = "The scaling factor (" + this.scaling_box.Text + ") is not a correct number";
                run_button.Enabled = true;
                return;
            }

            isGml = false;
            isShp = false;
            isOBJ = false;
            // In GUI mode the height attribute is the one picked for this run, not one kept from
            // an earlier run. In command-line mode the -zvalue set by fakeFormFill is kept.
            if (arguments.Length <= 1) heightName = "";
            // The suffix tests are case-sensitive. Replace removes every occurrence of the
            // extension text, which for an ordinary name is just the suffix: C:\out\city.kml gives
            // C:\out\city.
            if (dst_file.Text.EndsWith(".kmz"))
            {
                noExOutputFileName = dst_file.Text.Replace(".kmz", "");
                isKmz = true;
            }
            else if (dst_file.Text.EndsWith(".kml"))
            {
                noExOutputFileName = dst_file.Text.Replace(".kml", "");
                isKmz = false;
            }
            else if (dst_file.Text.EndsWith(".gml"))
            {
                noExOutputFileName = dst_file.Text.Replace(".gml", "");
                isKmz = false;
                isGml = true;
            }
            else if (dst_file.Text.EndsWith(".shp"))
            {
                noExOutputFileName = dst_file.Text.Replace(".shp", "");
                isShp = true;
            }
            else if (dst_file.Text.EndsWith(".obj"))
            {
                noExOutputFileName = dst_file.Text.Replace(".obj", "");
                isOBJ = true;
            }
            else
            {
                loglabel2.Text = "Unknown destination file type";
                run_button.Enabled = true;
                return;
            }

            if (!src_file.Text.EndsWith(".shp"))
            {
                loglabel2.Text = "Source File is not a shape file";
                run_button.Enabled = true;
                return;
            }

            // Checks if shx and dbf files exist
            if (!(System.IO.File.Exists(src_file.Text.Replace(".shp", ".shx")) &&
                   System.IO.File.Exists(src_file.Text.Replace(".shp", ".dbf"))))
            {
                loglabel2.Text = "To start the convertion, a '.shx' and '.dbf' file must exist with the same name and location " +
                                   "as the shape file";
                run_button.Enabled = true;
                return;
            }

            //projection is taken from GUI
           projSource = "-s_srs ";
           // RDS is the designer's default choice. A user projection is passed exactly as typed,
           // so it must be text ogr2ogr accepts after -s_srs. Only createKML uses projSource; the
           // GML, SHP and OBJ writers ignore it.
           if (this.proj_radio2.Checked)
               projSource += RDSProj;
           else if (this.proj_radio3.Checked)
               projSource += proj_textBox.Text;
           else
               projSource += "EPSG:4326";

            if (!System.IO.File.Exists(src_file.Text))
            {
                loglabel2.Text = "Shape File " + src_file.Text + " does not exist";
                run_button.Enabled = true;
                return;
            }
            // Only the KML/KMZ branch has two stages: createKML writes noExOutputFileName_temp.kml
            // through ogr2ogr and updateKML rewrites it into the final file, so a failure in
            // createKML returns at once without calling updateKML.
            if (isGml)
            {
                if (createGML())
                {
                    loglabel2.Text = "Shape file conversion completed";
                }
                else
                {
                    loglabel2.Text += "\r\nShape file conversion error";
                }
            }
            else if (isShp)
            {
                if (createSHP())
                {
                    loglabel2.Text = "Shape file conversion completed";
                }
                else
                {
                    loglabel2.Text += "\r\nShape file conversion error";
                }
            }
            else if (isOBJ)
            {
                if (createOBJ())
                {
                    loglabel2.Text = "Shape file conversion completed";
                }
                else
                {
                    loglabel2.Text += "\r\nShape file conversion error";
                }
            }
            else 
            {
                if (createKML(isGml))
                {
                    loglabel2.Text = "temporal file created";
                }
                else
                {
                    loglabel2.Text += "\r\nError when creating " + dst_file.Text;
                    run_button.Enabled = true;
                    return;
                }

                if (updateKML())
                {
                    loglabel2.Text = "Shape file conversion completed";
                }
                else
                {
                    loglabel2.Text += "\r\nShape file conversion error";
                }
            }

            // The temporary KML is deleted after every output type; File.Delete does nothing when
            // the file does not exist, as is the case after GML, SHP and OBJ output.
            System.IO.File.Delete(noExOutputFileName + "_temp.kml");

            run_button.Enabled = true;
        }


        /// <summary>
        /// Runs ogr2ogr to turn the source shape into noExOutputFileName_temp.kml with WGS84
        /// coordinates carrying a third value, and returns false on a non-zero exit code or any
        /// exception. A source file name with spaces is first copied, with its .shx and .dbf, under
        /// a name with underscores, and those copies are deleted once the tool has ended.
        /// </summary>
        private bool createKML(bool isGml)
        {
            try
            {
                // run ogr (command line tool) to create kml from shp file, it handles coordinates transform

                Process command;
                // Spaces are replaced in the file name only; spaces in the directory part stay,
                // and the quotes placed around both paths keep each one a single argument.
                string newFilePath = System.IO.Path.GetDirectoryName(src_file.Text) + "\\" +
                                                   System.IO.Path.GetFileName(src_file.Text).Replace(" ", "_");
                ProcessStartInfo startInfo;

                // If file name contains spaces create a temporal copy without spaces and then erease
                if (System.IO.Path.GetFileName(src_file.Text).Contains(" "))
                {
                    // The user's own files under the underscore name are kept: the copy takes a
                    // name that none of its .shp, .shx and .dbf has yet.
                    while (System.IO.File.Exists(newFilePath) || System.IO.File.Exists(newFilePath.Replace(".shp", ".shx")) ||
                           System.IO.File.Exists(newFilePath.Replace(".shp", ".dbf")))
                        newFilePath = newFilePath.Replace(".shp", "_.shp");
                    if (System.IO.File.Exists(newFilePath))
                    {
                        System.IO.File.Delete(newFilePath);
                    }
                    // Example: my roads.shp is copied as my_roads.shp, or as my_roads_.shp when a
                    // my_roads file with any of the three extensions is already there, so existing
                    // files are never overwritten.
                    System.IO.File.Copy(src_file.Text, newFilePath);

                    if (System.IO.File.Exists(newFilePath.Replace(".shp", ".shx")))
                    {
                        System.IO.File.Delete(newFilePath.Replace(".shp", ".shx"));
                    }
                    System.IO.File.Copy(src_file.Text.Replace(".shp", ".shx"), newFilePath.Replace(".shp", ".shx"));

                    if (System.IO.File.Exists(newFilePath.Replace(".shp", ".dbf")))
                    {
                        System.IO.File.Delete(newFilePath.Replace(".shp", ".dbf"));
                    }
                    System.IO.File.Copy(src_file.Text.Replace(".shp", ".dbf"), newFilePath.Replace(".shp", ".dbf"));

                    if (!isGml)
                    {
                        // Arguments are the options, then the output file, then the input file.
                        // -dim 3 makes the written coordinates carry a third value, which
                        // add3DCoordinate later replaces with the feature height.
                        startInfo = new ProcessStartInfo(ogrPath, "-f KML -dim 3 " + projSource + " -t_srs WGS84 \"" + noExOutputFileName + "_temp.kml\" \"" + newFilePath + "\"");
                    }
                    else
                    {
                        projDest = "-t_srs " + RDSProj;
                        startInfo = new ProcessStartInfo(ogrPath, "-f KML " + projSource + " " + projDest + " \"" + noExOutputFileName + "_temp.kml\" \"" + newFilePath + "\"");
                    }
                }
                else
                {
                    if (!isGml)
                    {
                        startInfo = new ProcessStartInfo(ogrPath, "-f KML -dim 3 " + projSource + " -t_srs WGS84 \"" + noExOutputFileName + "_temp.kml\" \"" + src_file.Text + "\"");
                    }
                    else
                    {
                        startInfo = new ProcessStartInfo(ogrPath, "-f KML \"" + noExOutputFileName + "_temp.kml\" \"" + newFilePath + "\"");
                    }

                }

                //redirect output for easier error reporting
                startInfo.RedirectStandardOutput = true;
                // UseShellExecute has to be false for the output redirection and for
                // CreateNoWindow to take effect.
                startInfo.UseShellExecute = false;
                // set CreateNoWindow to false for debuging
                startInfo.CreateNoWindow = true;

                //exec kml transformation
                command = Process.Start(startInfo);
                // Waits until ogr2ogr ends, however long a large source takes.
                command.WaitForExit();

                // erease temporal files created when file name had spaces
                if (System.IO.Path.GetFileName(src_file.Text).Contains(" "))
                {
                    // These deletions run before the exit code is examined, so the copies are
                    // removed whether or not ogr2ogr succeeded.
                    if (System.IO.File.Exists(newFilePath))
                    {
                        System.IO.File.Delete(newFilePath);
                    }
                    if (System.IO.File.Exists(newFilePath.Replace(".shp", ".shx")))
                    {
                        System.IO.File.Delete(newFilePath.Replace(".shp", ".shx"));
                    }
                    if (System.IO.File.Exists(newFilePath.Replace(".shp", ".dbf")))
                    {
                        System.IO.File.Delete(newFilePath.Replace(".shp", ".dbf"));
                    }
                }

                //check exec exit code
                if (command.ExitCode != 0)
                {
                    command.Close();
                    return false;
                }
                command.Close();
                return true;
            }
            catch (Exception e)
            {
                // This replaces the log text instead of appending to it; run_button_Click then
                // adds its own error line below.
                loglabel2.Text = "\r\n" + e.Message;
                return false;
            }
        }


        /// <summary>
        /// Builds a cityGML file straight from the shape's polygons, without ogr2ogr: loads a
        /// template, adds one appearance block, then one city object per polygon with a top face, a
        /// bottom face at height 0 and a wall for every ring edge, and finally a bounding envelope
        /// and a name. Coordinates are written as stored in the shape file, so no reprojection
        /// takes place.
        /// </summary>
        private bool createGML()
        {
            try
            {
                // A new NumberFormatInfo uses a dot as decimal separator, which the envelope
                // numbers below need whatever the current culture.
                NumberFormatInfo format = new NumberFormatInfo();
                int recordCount = 0;
                bool isVeg = false;
                minZ = maxZ = 0;

                // Creates XML document using the GML3 template
                // cityModel is converted into the root element of the gml document
                xmlDoc = new XmlDocument();
                // With XmlResolver set to null the loaded document does not fetch external DTDs or
                // entities.
                xmlDoc.XmlResolver = null;
                // A source named veg.shp in any letter case switches to the vegetation template,
                // whose root is looked up with its core: prefix; any other name loads the building
                // template and its CityModel root. If the element is missing, cityModel is null
                // and the first insert throws into the catch.
                if (Path.GetFileNameWithoutExtension(this.src_file.Text).ToLower() == "veg")
                {
                    isVeg = true;
                    xmlDoc.Load(gmlVegTemplate);
                    cityModel = xmlDoc.GetElementsByTagName("core:CityModel")[0];
                }
                else
                {
                    isVeg = false;
                    xmlDoc.Load(gmlTemplate);
                    cityModel = xmlDoc.GetElementsByTagName("CityModel")[0];
                }

                // Must follow the template load and precede the feature loop: it inserts the
                // appearanceMember into cityModel and sets appearenceNode, which every city object
                // appends its target to.
                appearenceNode = getAppearanceNode();

                // Creates SharpMap shape file object for analyis if it is a polygon
                ShapeFile sharpmapSF = new ShapeFile(src_file.Text);
                // Only Polygon, PolygonM and PolygonZ shapes can be extruded here; point or line
                // shapes return false with a log message.
                if (sharpmapSF.ShapeType != ShapeType.Polygon && sharpmapSF.ShapeType != ShapeType.PolygonM && sharpmapSF.ShapeType != ShapeType.PolygonZ)
                {
                    loglabel2.Text = loglabel2.Text + "Source file is not a polygon shape.";
                    return false;
                }
                sharpmapSF.Open();
                if (!sharpmapSF.IsOpen)
                {
                    loglabel2.Text = loglabel2.Text + "Shape file is not open.";
                    return false;
                }

                // Starts the capture of variables
                featureDetails details;
                SharpMap.Data.FeatureDataRow feature;

                recordCount = sharpmapSF.GetFeatureCount();

                // If height_checkBox is checked assign a fixed value to height
                if (height_checkBox.Checked) fixedHeight = height_numeric.Value;

                // Goes through all features
                for (int i = 0; i < recordCount; i++)
                {
                    details = new featureDetails(1);
                    //Get the i-th feature.
                    feature = sharpmapSF.GetFeature((uint)i);
                    // The height is read and scaled once per feature and widens minZ and maxZ;
                    // every polygon of a multipolygon is then written with that same height.
                    details = extractFeatureDetails(feature, details, i);

                    featureDetails multiPolygonDetails;
                    multiPolygonDetails = new featureDetails(1);

                    // The geometry is chosen by its runtime type name: a polygon gives one city
                    // object, a multipolygon one city object per polygon, and any other type adds
                    // nothing.
                    if (feature.Geometry.GetType().Name == "Polygon")
                    {
                        // Fills out the details record with coordinates and area for a single polygon feature
                        multiPolygonDetails = fillFeatureCoordinates((Polygon)feature.Geometry, details);

                        // use details variable to create XML in the document
                        addCityObjectMember(multiPolygonDetails, isVeg);
                    }
                    else if (feature.Geometry.GetType().Name == "MultiPolygon")
                    {
                        // Fills out the details record with coordinates and area for a multi polygon feature
                        // For each area create a separate XML record
                        foreach (Polygon polygon in (MultiPolygon)feature.Geometry)
                        {
                            multiPolygonDetails = fillFeatureCoordinates(polygon, details);
                            // use details variable to create XML in the document       
                            addCityObjectMember(multiPolygonDetails, isVeg);
                        }
                    }
                }

                // gml:boundedBy
                BoundingBox bbox = sharpmapSF.GetExtents();
                // The extents are read before Close; left, bottom, right and top become the
                // envelope's x and y values, with minZ and maxZ as the z values.
                sharpmapSF.Close();
                // insertSimpleElement puts each node first, so the name inserted afterwards ends
                // up before boundedBy. Both precede the city objects, which were also inserted at
                // the front and therefore appear in reverse feature order, followed by the
                // appearanceMember and any children the template already had.
                XmlNode nodeBoundedBy = insertSimpleElement("boundedBy", "", cityModel, "gml", cityModel);
                XmlNode nodeEnvelope = appendSimpleElement("Envelope", "", nodeBoundedBy, "gml", cityModel);
                nodeEnvelope.Attributes.Append(xmlDoc.CreateAttribute("srsName"));
                nodeEnvelope.Attributes["srsName"].Value = "urn:ogc:def:crs,crs:EPSG:7.5:4289,crs:EPSG:7.5:5709";
                // srsDimension 3 states that each corner below holds three numbers.
                nodeEnvelope.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
                nodeEnvelope.Attributes["srsDimension"].Value = "3";
                // Example: extents from 10,20 to 30,40 with heights between 0 and 25.0 give
                // lowerCorner "10 20 0" and upperCorner "30 40 25".
                appendSimpleElement("lowerCorner",
                    bbox.Left.ToString(format) + " " + bbox.Bottom.ToString(format) + " " + minZ.ToString(format),
                    nodeEnvelope, "gml", cityModel);
                appendSimpleElement("upperCorner",
                    bbox.Right.ToString(format) + " " + bbox.Top.ToString(format) + " " + maxZ.ToString(format),
                    nodeEnvelope, "gml", cityModel);
                insertSimpleElement("name", System.IO.Path.GetFileName(dst_file.Text), cityModel, "gml", cityModel);

                // Saves XML file
                xmlDoc.Save(dst_file.Text);
            }
            catch (Exception e)
            {
                // Any exception raised while reading the shape or adding a feature ends the run
                // here; the file is saved only after every feature has been added.
                loglabel2.Text += "\r\n" + e.Message;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Prepares the height settings and scaling factor for Multipatch.createMultipatch, which
        /// writes the multipatch shape file. Either a nonzero constant height or a height attribute
        /// is passed; an attribute is checked to be numeric on the first feature only, and any
        /// failure is appended to the log with false returned.
        /// </summary>
        private bool createSHP()
        {
            try
            {
                NumberStyles ns = NumberStyles.Number;
                NumberFormatInfo format = new NumberFormatInfo();
                int constantheight = (int)this.height_numeric.Value;
                bool heightIsZero = false;

                // heightIsZero is true only when the constant box is checked with a nonzero value;
                // a checked box holding 0 falls through to the attribute branch. There, with
                // heightName still empty as in GUI mode, the selected list item is used; with
                // nothing selected SelectedItem is null, the call throws and the catch logs it.
                if (height_checkBox.Checked && height_numeric.Value != 0)
                    heightIsZero = true;
                else
                    if (heightName == "")
                        heightName = height_att.SelectedItem.ToString();

                if (!heightIsZero)
                {
                    ShapeFile sharpmapSF = new ShapeFile(src_file.Text);
                    sharpmapSF.Open();
                    SharpMap.Data.FeatureDataRow firstRow = sharpmapSF.GetFeature(0);
                    int columnQuantity = firstRow.Table.Columns.Count;

                    for (int i = 0; i < (columnQuantity); i++)
                    {
                        if (firstRow.Table.Columns[i].ColumnName == heightName)
                        {
                            string value = firstRow.ItemArray.GetValue(i).ToString();
                            value = value.Replace(",", ".");
                            double numericValue;

                            bool succ = double.TryParse(value, ns, format, out numericValue);
                            if (!succ)
                            {
                                sharpmapSF.Close();
                                throw new Exception(heightName + " does not contain a correct number to be used as a z value");
                            }
                        }
                    }
                    sharpmapSF.Close();
                }

                // sColor holds the scaling text with a comma turned into a dot, so 0,5 becomes 0.5
                // and is parsed with a dot separator; this value, not the scaling field, is what
                // gets passed on.
                string sColor = this.scaling_box.Text.Replace(',', '.');
                double scale;
                bool succ2 = double.TryParse(sColor, ns, format, out scale);
                if (!succ2)
                {
                    throw new Exception("the scaling factor is not a correct number");
                }

                // Passes the attribute name, the source and destination paths, the scale, whether
                // the constant height applies, and the constant height truncated to a whole
                // number.
                Multipatch.createMultipatch(heightName, src_file.Text, dst_file.Text, scale, heightIsZero, constantheight);
            }
            catch (Exception e)
            {
                loglabel2.Text += "\r\n" + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Repeats the checks of createSHP step by step and differs only in handing the settings to
        /// Multipatch.createOBJ, which writes the OBJ file; a change to the height or scale rules
        /// has to be made in both methods.
        /// </summary>
        private bool createOBJ()
        {
            try
            {
                NumberStyles ns = NumberStyles.Number;
                NumberFormatInfo format = new NumberFormatInfo();
                int constantheight = (int)this.height_numeric.Value;
                bool heightIsZero = false;

                if (height_checkBox.Checked && height_numeric.Value != 0)
                    heightIsZero = true;
                else
                    if (heightName == "")
                        heightName = height_att.SelectedItem.ToString();

                if (!heightIsZero)
                {
                    ShapeFile sharpmapSF = new ShapeFile(src_file.Text);
                    sharpmapSF.Open();
                    SharpMap.Data.FeatureDataRow firstRow = sharpmapSF.GetFeature(0);
                    int columnQuantity = firstRow.Table.Columns.Count;

                    for (int i = 0; i < (columnQuantity); i++)
                    {
                        if (firstRow.Table.Columns[i].ColumnName == heightName)
                        {
                            string value = firstRow.ItemArray.GetValue(i).ToString();
                            value = value.Replace(",", ".");
                            double numericValue;

                            bool succ = double.TryParse(value, ns, format, out numericValue);
                            if (!succ)
                            {
                                sharpmapSF.Close();
                                throw new Exception(heightName + " does not contain a correct number to be used as a z value");
                            }
                        }
                    }
                    sharpmapSF.Close();
                }

                string sColor = this.scaling_box.Text.Replace(',', '.');
                double scale;
                bool succ2 = double.TryParse(sColor, ns, format, out scale);
                if (!succ2)
                {
                    throw new Exception("the scaling factor is not a correct number");
                }

                Multipatch.createOBJ(heightName, src_file.Text, dst_file.Text, scale, heightIsZero, constantheight);
            }
            catch (Exception e)
            {
                loglabel2.Text += "\r\n" + e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the single appearanceMember of the city model, holding one X3DMaterial whose
        /// diffuse colour comes from -color or from color_box1, and returns that material so each
        /// city object can append its target to it.
        /// </summary>
        private XmlNode getAppearanceNode()
        {
            NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            int argbColor;

            if (this.argColor != "")
            {
                argbColor = int.Parse(this.argColor, System.Globalization.NumberStyles.HexNumber);
            }
            else
            {
                Color polygonColor = this.color_box1.BackColor;
                // The mask removes the alpha byte, leaving 0xRRGGBB.
                argbColor = polygonColor.ToArgb() & 0x00ffffff;
                //color is a number between 0 and 16,777,215
            }

            // Both operands are integers, so each channel is shifted down by integer division
            // before it becomes a double. For the default gray 0x808080: r = 0x800000 / 0xffff =
            // 128, g = 0x8000 / 0xff = 128, b = 128, and each divided by 256 gives 0.5, so
            // diffuseColor reads "0.5 0.5 0.5".
            double r = (argbColor & 0x00ff0000) / 0xffff;//65,535
            double g = (argbColor & 0x0000ff00) / 0xff;//255
            double b = (argbColor & 0x000000ff);

            string rgb =
                (r / 256).ToString(format) + " " +
                (g / 256).ToString(format) + " " +
                (b / 256).ToString(format);

            // The two fixed gml:id values set below stay unique within the document because this
            // method runs once per createGML call.
            XmlNode surfaceMember = insertSimpleElement("appearanceMember", "",
                                                        cityModel, "app", cityModel);
            surfaceMember = insertSimpleElement("Appearance", "", surfaceMember, "app", cityModel);
            //Id must be unique for the entire city model. The convention is to use an UUID 
            //of the form UUID_?????? (followed by an eight-digit incremental counter) 
            surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("gml", "id",
                                                                   cityModel.GetNamespaceOfPrefix("gml")));
            surfaceMember.Attributes["gml:id"].Value = "UUID_00000000_0000_0000_0000_000000000001";
            insertSimpleElement("theme", "zalvaTix", surfaceMember, "app", cityModel);

            surfaceMember = appendSimpleElement("surfaceDataMember", "", surfaceMember, "app", cityModel);
            surfaceMember = insertSimpleElement("X3DMaterial", "", surfaceMember, "app", cityModel);
            surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("gml", "id",
                                                                   cityModel.GetNamespaceOfPrefix("gml")));
            surfaceMember.Attributes["gml:id"].Value = "UUID_00000000_0000_0000_0000_000000000002";
            insertSimpleElement("ambientIntensity", "0.4", surfaceMember, "app", cityModel);
            // ambientIntensity is inserted first and diffuseColor appended, so the targets
            // appended later come after both.
            appendSimpleElement("diffuseColor", rgb, surfaceMember, "app", cityModel);

            return surfaceMember;
        }

        /// <summary>
        /// Writes one extruded polygon as a closed set of surfaces: the general elements for a
        /// vegetation object or a building give the node to fill, then the top face at the feature
        /// height, the bottom face at 0, and a vertical wall between each consecutive pair of
        /// points of the outer ring and of every inner ring. A closed outer ring of five points,
        /// four corners plus the repeated first, gives four walls.
        /// </summary>
        private void addCityObjectMember(featureDetails details, bool isVeg)
        {
            if (isVeg)
            {
                XmlNode compositeSurface = addVegCityObjectMemberGeneralElements(details);

                createVegPolygonHorizontalFases(details, compositeSurface, true);
                createVegPolygonHorizontalFases(details, compositeSurface, false);

                for (int i = 0; (i < details.outerArea.xCoords.Count - 1); i++)
                {
                    // isOuter is passed as true for every wall, inner rings included, so all walls
                    // list their points in the same order.
                    createPolygonVerticalFases(details.outerArea.xCoords[i], details.outerArea.yCoords[i],
                                               details.outerArea.xCoords[i + 1], details.outerArea.yCoords[i + 1],
                                               details.height, compositeSurface, true);
                }

                foreach (areaCoordinates interArea in details.innerAreas)
                {
                    for (int i = 0; (i < interArea.xCoords.Count - 1); i++)
                    {
                        createPolygonVerticalFases(interArea.xCoords[i], interArea.yCoords[i],
                                                   interArea.xCoords[i + 1], interArea.yCoords[i + 1],
                                                   details.height, compositeSurface, true);
                    }
                }
            }
            else
            {
                XmlNode compositeSurface = addCityObjectMemberGeneralElements(details);

                createPolygonHorizontalFases(details, compositeSurface, true);
                createPolygonHorizontalFases(details, compositeSurface, false);

                for (int i = 0; (i < details.outerArea.xCoords.Count - 1); i++)
                {
                    createPolygonVerticalFases(details.outerArea.xCoords[i], details.outerArea.yCoords[i],
                                               details.outerArea.xCoords[i + 1], details.outerArea.yCoords[i + 1],
                                               details.height, compositeSurface, true);
                }

                foreach (areaCoordinates interArea in details.innerAreas)
                {
                    for (int i = 0; (i < interArea.xCoords.Count - 1); i++)
                    {
                        createPolygonVerticalFases(interArea.xCoords[i], interArea.yCoords[i],
                                                   interArea.xCoords[i + 1], interArea.yCoords[i + 1],
                                                   details.height, compositeSurface, true);
                    }
                }
            }
        }

        // it will return the compositeSiurface of the cityObjectMember to add the polygons
        private XmlNode addVegCityObjectMemberGeneralElements(featureDetails details)
        {
            // Builds a SolitaryVegetationObject with fixed placeholder attributes, an identity
            // transformation matrix and reference point 0 0 0, and returns the MultiSurface under
            // relativeGMLGeometry into which addCityObjectMember writes the faces. Its gml:id
            // Vegetation_ plus the feature id is also appended as a target of the shared material.
            DateTime nowTime = DateTime.Now;
            XmlNode cityObjectMember = insertSimpleElement("cityObjectMember", "", cityModel, "core", cityModel);
            cityObjectMember = appendSimpleElement("SolitaryVegetationObject", "", cityObjectMember, "veg", cityModel);
            //Id must be unique for the entire city model
            cityObjectMember.Attributes.Append(xmlDoc.CreateAttribute("gml", "id",
                                                                     cityModel.GetNamespaceOfPrefix("gml")));
            cityObjectMember.Attributes["gml:id"].Value = "Vegetation_" + details.id;
            appendSimpleElement("description", "Vegetation from Vector NL 2008", cityObjectMember, "gml", cityModel);
            appendSimpleElement("name", "Vegetation_" + details.id, cityObjectMember, "gml", cityModel);
            // creationDate is the local date of the run, written as year, month and day padded to
            // four, two and two digits.
            appendSimpleElement("creationDate", nowTime.Year.ToString("0000") + "-" + nowTime.Month.ToString("00") + "-" + nowTime.Day.ToString("00"),
                                cityObjectMember, "core", cityModel);
            appendSimpleElement("class", "9999", cityObjectMember, "veg", cityModel);
            appendSimpleElement("species", "9999", cityObjectMember, "veg", cityModel);
            appendSimpleElement("trunkDiameter", "?", cityObjectMember, "veg", cityModel);
            appendSimpleElement("crownDiameter", "?", cityObjectMember, "veg", cityModel);
            appendSimpleElement("height", details.height, cityObjectMember, "veg", cityModel);

            cityObjectMember = appendSimpleElement("lod1ImplicitRepresentation", "", cityObjectMember, "veg", cityModel);

            XmlNode nodeImplicitGeometry = appendSimpleElement("ImplicitGeometry", "", cityObjectMember, "core", cityModel);
            // The 4x4 identity matrix, written row by row, leaves the relative geometry where it
            // is.
            appendSimpleElement("transformationMatrix",
                                "\n1.0 0.0 0.0 0.0\n0.0 1.0 0.0 0.0\n0.0 0.0 1.0 0.0\n0.0 0.0 0.0 1.0\n",
                                nodeImplicitGeometry, "core", cityModel);

            cityObjectMember = appendSimpleElement("relativeGMLGeometry", "", nodeImplicitGeometry, "core", cityModel);
            cityObjectMember = appendSimpleElement("MultiSurface", "", cityObjectMember, "gml", cityModel);

            // nodeImplicitGeometry is reused as a cursor going down through referencePoint and
            // Point to pos, which receives the srsDimension attribute.
            nodeImplicitGeometry = appendSimpleElement("referencePoint", "", nodeImplicitGeometry, "core", cityModel);
            nodeImplicitGeometry = appendSimpleElement("Point", "", nodeImplicitGeometry, "gml", cityModel);
            nodeImplicitGeometry = appendSimpleElement("pos", "0 0 0", nodeImplicitGeometry, "gml", cityModel);
            nodeImplicitGeometry.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
            nodeImplicitGeometry.Attributes["srsDimension"].Value = "3";

            appendSimpleElement("target", "Vegetation_" + details.id, appearenceNode, "app", cityModel);

            return cityObjectMember;
        }

        // adds a vegetation XML with the format used in the case of this specific shapefile
        private void createVegPolygonHorizontalFases(featureDetails details, XmlNode compositeSurface, bool isTop)
        {
            // Writes the same face structure as createPolygonHorizontalFases: the top face at the
            // feature height with its points in reverse order, the bottom face at 0 in stored
            // order, each with one interior ring per hole.
            string height = "0";
            if (isTop) height = details.height;

            XmlNode surfaceMember = appendSimpleElement("surfaceMember", "",
                                                        compositeSurface, "gml", cityModel);
            XmlNode polygon = appendSimpleElement("Polygon", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("exterior", "", polygon, "gml", cityModel);
            surfaceMember = appendSimpleElement("LinearRing", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("posList", createCoordinatesString(details.outerArea, height, isTop),
                                                surfaceMember, "gml", cityModel);
            surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
            surfaceMember.Attributes["srsDimension"].Value = "3";

            // Adds as many interior areas as the initial details variable contains
            foreach (areaCoordinates interArea in details.innerAreas)
            {
                surfaceMember = appendSimpleElement("interior", "", polygon,
                    "gml", cityModel);
                surfaceMember = appendSimpleElement("LinearRing", "", surfaceMember, "gml", cityModel);
                surfaceMember = appendSimpleElement("posList", createCoordinatesString(interArea, height, isTop),
                    surfaceMember, "gml", cityModel);
                surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
                surfaceMember.Attributes["srsDimension"].Value = "3";
            }
        }

        private void createPolygonHorizontalFases(featureDetails details, XmlNode compositeSurface, bool isTop)
        {
            // isTop chooses both the height and the point order: the top ring is listed backwards
            // at details.height, the bottom forwards at 0. Example: a ring A,B,C,A gives A,C,B,A
            // at the height on top and A,B,C,A at 0 below, so the two faces run in opposite
            // directions.
            string height = "0";
            if (isTop) height = details.height;
  
            XmlNode surfaceMember = appendSimpleElement("surfaceMember", "",
                                                        compositeSurface, "gml", cityModel);
            XmlNode polygon = appendSimpleElement("Polygon", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("exterior", "", polygon, "gml", cityModel);
            surfaceMember = appendSimpleElement("LinearRing", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("posList", createCoordinatesString(details.outerArea, height, isTop),
                                                surfaceMember, "gml", cityModel);
            surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
            surfaceMember.Attributes["srsDimension"].Value = "3";

            // Adds as many interior areas as the initial details variable contains
            foreach (areaCoordinates interArea in details.innerAreas)
            {
                surfaceMember = appendSimpleElement("interior", "", polygon,
                                                    "gml", cityModel);
                surfaceMember = appendSimpleElement("LinearRing", "", surfaceMember, "gml", cityModel);
                surfaceMember = appendSimpleElement("posList", createCoordinatesString(interArea, height, isTop),
                                                    surfaceMember, "gml", cityModel);
                surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
                surfaceMember.Attributes["srsDimension"].Value = "3";
            }
        }

        /// <summary>
        /// Writes one wall as a polygon whose exterior ring holds the five points from
        /// createCoordinatesString; walls get no interior rings.
        /// </summary>
        private void createPolygonVerticalFases(double Ax, double Ay, double Bx, double By, string height,
                                                 XmlNode compositeSurface, bool isOuter)
        {

            XmlNode surfaceMember = appendSimpleElement("surfaceMember", "", compositeSurface, "gml", cityModel);
            surfaceMember = appendSimpleElement("Polygon", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("exterior", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("LinearRing", "", surfaceMember, "gml", cityModel);
            surfaceMember = appendSimpleElement("posList", createCoordinatesString(Ax, Ay, Bx, By, height, isOuter),
                                                surfaceMember, "gml", cityModel);
            surfaceMember.Attributes.Append(xmlDoc.CreateAttribute("srsDimension"));
            surfaceMember.Attributes["srsDimension"].Value = "3";
        }


        // It is configured to generate the GML for an specific shape file
        private string createCoordinatesString(areaCoordinates c, string height, bool clockwise)
        {
            // Builds a posList with one "x y z" line per vertex, z being the height text copied
            // unchanged; clockwise true walks the lists from last to first. Example: points (1,2)
            // and (3,4) with height 10 and clockwise false give a newline, "1 2 10", a newline, "3
            // 4 10", a newline.
            NumberFormatInfo format = new NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            string coordinatesValue = "\n";

            if (clockwise == true)
            {
                for (int i = (c.xCoords.Count - 1); i >= 0; i--)
                {
                    coordinatesValue = coordinatesValue +
                                        c.xCoords[i].ToString(format) + " " + c.yCoords[i].ToString(format) + " " +
                                        height + "\n";
                }
            }
            else
            {
                for (int i = 0; i < (c.xCoords.Count); i++)
                {
                    coordinatesValue = coordinatesValue +
                                        c.xCoords[i].ToString(format) + " " + c.yCoords[i].ToString(format) + " " +
                                        height + "\n";
                }
            }
            return coordinatesValue;
        }


        // Generates just a vertical surface measured with two points
        // of the shape file.
        private string createCoordinatesString(double Ax, double Ay, double Bx, double By, string height, bool clockwise)
        {
            // Closes a rectangle over segment A-B from ground level 0 up to the height. Example:
            // A=(1,2), B=(3,4), height 10, clockwise true gives 1 2 0, 1 2 10, 3 4 10, 3 4 0, 1 2
            // 0; clockwise false goes to B at 0 first and then up, the opposite direction.
            NumberFormatInfo format = new NumberFormatInfo();
            format.NumberDecimalSeparator = ".";
            string coordinatesValue = "\n";

            if (clockwise == true)
            {
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " 0\n";
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " " + height + "\n";
                coordinatesValue = coordinatesValue +
                    Bx.ToString(format) + " " + By.ToString(format) + " " + height + "\n";
                coordinatesValue = coordinatesValue +
                    Bx.ToString(format) + " " + By.ToString(format) + " 0\n";
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " 0\n";
            }
            else
            {
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " 0\n";
                coordinatesValue = coordinatesValue +
                    Bx.ToString(format) + " " + By.ToString(format) + " 0\n";
                coordinatesValue = coordinatesValue +
                    Bx.ToString(format) + " " + By.ToString(format) + " " + height + "\n";
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " " + height + "\n";
                coordinatesValue = coordinatesValue +
                    Ax.ToString(format) + " " + Ay.ToString(format) + " 0\n";
            }
            return coordinatesValue;
        }


        /// <summary>
        /// Builds a Building holding one BuildingPart with the same description, name, date,
        /// function, roof type, storey counts and height, then descends through lod1Solid, Solid
        /// and exterior to the CompositeSurface it returns for the faces. The target building_part_
        /// plus the feature id is appended to the shared material.
        /// </summary>
        private XmlNode addCityObjectMemberGeneralElements(featureDetails details)
        {
            DateTime nowTime = DateTime.Now;
            //height is a integer if it is not an integer transform it into an integer
            string doubleHeight = details.height.Replace(',', '.');
            // Only the integer part of the height feeds the storey count: "25.0" gives 25 and (25
            // - 2) / 3 = 7 by integer division; heights from 0 up to below 5 give 0, since integer
            // division truncates toward zero, so "3.5" gives (3 - 2) / 3 = 0.
            string[] splitDouble = doubleHeight.Split(new char[] { '.' });
            int heightInteger = Int32.Parse(splitDouble[0]);

            // The empty prefix resolves to the root's default namespace, so cityObjectMember and
            // creationDate are written in that namespace without a prefix.
            XmlNode cityObjectMember = insertSimpleElement("cityObjectMember", "", cityModel, "", cityModel);
            cityObjectMember = appendSimpleElement("Building", "", cityObjectMember, "bldg", cityModel);
            //Id must be unique for the entire city model ->  "building_" + fid
            cityObjectMember.Attributes.Append(xmlDoc.CreateAttribute("gml", "id", cityModel.GetNamespaceOfPrefix("gml")));
            cityObjectMember.Attributes["gml:id"].Value = "building_" + details.id;

            appendSimpleElement("description", "Building from Vector NL 2008", cityObjectMember, "gml", cityModel);
            appendSimpleElement("name", "Building_" + details.id, cityObjectMember, "gml", cityModel);
            appendSimpleElement("creationDate", nowTime.Year.ToString("0000") + "-" + nowTime.Month.ToString("00") + "-" + nowTime.Day.ToString("00"),
                                cityObjectMember, "", cityModel);
            appendSimpleElement("function", details.function, cityObjectMember, "bldg", cityModel);
            appendSimpleElement("roofType", "1000", cityObjectMember, "bldg", cityModel);
            appendSimpleElement("storeysAboveGround", ((heightInteger - 2) / 3).ToString(),
                                cityObjectMember, "bldg", cityModel);
            appendSimpleElement("storeysBelowGround", "0", cityObjectMember, "bldg", cityModel);
            appendSimpleElement("measuredHeight", details.height, cityObjectMember, "bldg", cityModel);

            cityObjectMember = appendSimpleElement("consistsOfBuildingPart", "", cityObjectMember, "bldg", cityModel);
            cityObjectMember = appendSimpleElement("BuildingPart", "", cityObjectMember, "bldg", cityModel);
            //Id: = "building_part_" + fid; Id must be unique for the entire city model
            cityObjectMember.Attributes.Append(xmlDoc.CreateAttribute("gml", "id", cityModel.GetNamespaceOfPrefix("gml")));
            cityObjectMember.Attributes["gml:id"].Value = "building_part_" + details.id;

            appendSimpleElement("description", "Building from Vector NL 2008", cityObjectMember, "gml", cityModel);
            appendSimpleElement("name", "Building_" + details.id, cityObjectMember, "gml", cityModel);
            appendSimpleElement("creationDate", nowTime.Year.ToString("0000") + "-" + nowTime.Month.ToString("00") + "-" + nowTime.Day.ToString("00"),
                                cityObjectMember, "", cityModel);
            appendSimpleElement("function", details.function, cityObjectMember, "bldg", cityModel);
            appendSimpleElement("roofType", "1000", cityObjectMember, "bldg", cityModel);
            appendSimpleElement("storeysAboveGround", ((heightInteger - 2) / 3).ToString(),
                                cityObjectMember, "bldg", cityModel);
            appendSimpleElement("storeysBelowGround", "0", cityObjectMember, "bldg", cityModel);
            appendSimpleElement("measuredHeight", details.height, cityObjectMember, "bldg", cityModel);

            cityObjectMember = appendSimpleElement("lod1Solid", "", cityObjectMember, "bldg", cityModel);
            cityObjectMember = appendSimpleElement("Solid", "", cityObjectMember, "gml", cityModel);
            cityObjectMember = appendSimpleElement("exterior", "", cityObjectMember, "gml", cityModel);
            cityObjectMember = appendSimpleElement("CompositeSurface", "", cityObjectMember, "gml", cityModel);
            appendSimpleElement("target", "building_part_" + details.id, appearenceNode, "app", cityModel);

            return cityObjectMember;
        }


        // Captures the name of feacture or a sequential integer, the function (type, i.e. nonresidential)
        // and the height of the shape file feature. The details of the feature are fed into details variable.
        public featureDetails extractFeatureDetails(SharpMap.Data.FeatureDataRow feature, featureDetails details, int i)
        {
            NumberStyles ns = NumberStyles.Number;
            NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            //Captures only the attribute Function
            int columnQuantity = feature.Table.Columns.Count;
            // Column names are matched exactly and with case; without a Function column, function
            // stays empty. After this loop the id is the feature index padded to six digits, so
            // index 7 becomes 000007.
            for (int row = 0; (row < columnQuantity); row++)
            {
                if (feature.Table.Columns[row].ColumnName == "Function")
                {
                    details.function = feature.ItemArray.GetValue(row).ToString();
                    break;
                }
            }

            // Gives as ID a sequential number, 6 digit string
            details.id = i.ToString("D6");

            // Captures the height attribute; if it is not a number the fixed height is used
            decimal fieldHeight = 0;
            bool isHeightAttribute = false;
            // Height sources in order: the heightName column, then the column at the selected
            // height_att index, then fixedHeight. The selected index works as a column index
            // because the lists hold the columns in table order. A non-numeric value also falls
            // back to fixedHeight, and every result is multiplied by scaling: "12,5" with scaling
            // 2 gives 12.5 * 2 = "25.0", while "n/a" with fixedHeight 10 gives "10".
            if (heightName != "")
            {
                string value = feature[heightName].ToString();
                value = value.Replace(",", ".");
                isHeightAttribute = decimal.TryParse(value, ns, format, out fieldHeight);
                if (isHeightAttribute)
                {
                    fieldHeight = fieldHeight * scaling;
                    details.height = fieldHeight.ToString(format);
                }
                else
                {
                    decimal userHeight = fixedHeight * scaling;
                    details.height = userHeight.ToString(format);
                }
            }
            else if (height_att.SelectedIndex > -1)
            {
                string value = feature.ItemArray.GetValue(height_att.SelectedIndex).ToString();
                value = value.Replace(",", ".");
                isHeightAttribute = decimal.TryParse(value, ns, format, out fieldHeight);
                if (isHeightAttribute)
                {
                    fieldHeight = fieldHeight * scaling;
                    details.height = fieldHeight.ToString(format);
                }
                else
                {
                    decimal userHeight = fixedHeight * scaling;
                    details.height = userHeight.ToString(format);
                }
            }
            else
            {
                string newHeight = (fixedHeight * scaling).ToString(format);
                details.height = newHeight;
            }

            double doubleHeight = 0;
            // The stored height text is read back as a double only to widen minZ and maxZ for the
            // envelope.
            if (double.TryParse(details.height, ns, format, out doubleHeight))
            {
                if (doubleHeight < minZ) minZ = doubleHeight;
                if (doubleHeight > maxZ) maxZ = doubleHeight;
            }

            return details;
        }


        // Captures the coordinates of the polygons present in the shape file and stores it as a double in the record
        // Later these coordinates will be transformed into strings and stored in the XML document
        // As a result we fill the class featureDetails.outerArea and featureDetails.innerAreas
        private featureDetails fillFeatureCoordinates(Polygon polygon, featureDetails details)
        {
            // Captures the coordinates of the outerArea of the polygon 
            areaCoordinates coordinates = new areaCoordinates(0);
            // Acces the points along the outside ring of the polygon
            foreach (SharpMap.Geometries.Point v in polygon.ExteriorRing.Vertices)
            {
                // The x and y coordinates are inserted in to the record as double numbers.
                coordinates.xCoords.Add(v.X);
                // Vertices are copied in ring order, so the winding and any closing repeat of the
                // first point carry over into the faces and walls.
                coordinates.yCoords.Add(v.Y);
            }
            details.outerArea = coordinates;

            // Captures the coordinates of the interior areas of the polygon
            // Checks if the polygon has interior area if it has it inserted it in the record
            foreach (LinearRing lr in polygon.InteriorRings)
            {
                // Access the points along the interior ring
                coordinates = new areaCoordinates(0);
                foreach (SharpMap.Geometries.Point v in lr.Vertices)
                {
                    coordinates.xCoords.Add(v.X);
                    coordinates.yCoords.Add(v.Y);
                }
                // Each interior ring becomes one entry of innerAreas, later written as an interior
                // ring of both horizontal faces and as its own run of walls.
                details.innerAreas.Add(coordinates);
            }

            return details;
        }


        // General purpose function that updates a kml file with Google Earth parameters. Some of these parameters
        // are optional but affect the display of the volume feature.
        private bool updateKML()
        {
            try
            {
                // Reloads the ogr2ogr output into a fresh xmlDoc, the document the insert and
                // append helpers below create their nodes in.
                xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(noExOutputFileName + "_temp.kml");

                // GUI mode clears both names so this run's list selections decide; command-line
                // mode keeps -label and -zvalue. The height name is then read from label_att.Items
                // at the height list's index, which gives the same text because both lists are
                // filled with the same columns.
                if (arguments.Length <= 1)
                {
                    heightName = "";
                    labelName = "";
                }
                if (label_att.SelectedIndex > -1 && labelName == "")
                    labelName = (string)label_att.Items[label_att.SelectedIndex];
                if (height_att.SelectedIndex > -1 && heightName == "")
                    heightName = (string)label_att.Items[height_att.SelectedIndex];
                if (height_checkBox.Checked)
                {
                    fixedHeight = height_numeric.Value;
                } 

                string color = "";
                if (argColor != "")
                {
                    color = argColor;
                }
                else
                {
                    color = (color_box1.BackColor.ToArgb() & (0x00FFFFFF)).ToString("X6");
                }

                // Opacity index to alpha in steps of 64: 100% gives 255, 75% gives 191, 50% gives
                // 127, 25% gives 63, and 0% gives -1, clamped to 0.
                int alpha = 255 - opacity_combo.SelectedIndex * 4 * 16;
                if (alpha < 0) alpha = 0;
                // The mask keeps one byte, so X2 always yields two hex digits. The colour built
                // below is alpha, blue, green, red: for FF5522 at 100% that is FF + 22 + 55 + FF =
                // FF2255FF.
                string blend = (alpha & 0xff).ToString("X2");

                //Help at http://code.google.com/apis/kml/documentation/kmlreference.html#styleselector
                string newcol =
                    //kml colors are written as aabbggrr
                    blend +
                    color.Substring(4, 2) +
                    color.Substring(2, 2) +
                    color.Substring(0, 2);

                // One shared Style with id folderStyle takes the place of the Schema, and every
                // Placemark later points to it through styleUrl #folderStyle. Because
                // insertSimpleElement prepends, its children come out as IconStyle, LabelStyle,
                // PolyStyle, LineStyle, and LabelStyle holds scale before color.
                XmlNode xNode_FolderStyle = xmlDoc.CreateElement("Style");

                xNode_FolderStyle.Attributes.Append(xmlDoc.CreateAttribute("id"));
                xNode_FolderStyle.Attributes["id"].Value = "folderStyle";
                // The outline is drawn in opaque black while the polygon fill takes the computed
                // colour.
                insertSimpleElement("color", "ff000000", insertSimpleElement("LineStyle", "", xNode_FolderStyle));
                insertSimpleElement("color", newcol, insertSimpleElement("PolyStyle", "", xNode_FolderStyle));

                XmlNode xNode_LabelStyle = insertSimpleElement("LabelStyle", "", xNode_FolderStyle);
                //set placemark text to this color
                insertSimpleElement("color", "ffffffff", xNode_LabelStyle);
                //placemark size
                insertSimpleElement("scale", "0.7", xNode_LabelStyle);
                insertSimpleElement("Icon", "", insertSimpleElement("IconStyle", "", xNode_FolderStyle));

                XmlNode oldNode_FolderSchema = xmlDoc.GetElementsByTagName("Schema")[0];
                // A Schema must be present in the ogr2ogr output; it is replaced in the node that
                // holds it (the Document, for ogr2ogr 3). If it is missing, the null reference ends
                // in the catch.
                oldNode_FolderSchema.ParentNode.ReplaceChild(xNode_FolderStyle, oldNode_FolderSchema);//remove the schema


                // Starts at the first Placemark in the document and walks only its later siblings,
                // so Placemarks must share one parent to be rewritten. i counts every sibling
                // visited, non-Placemarks included, and becomes the number in "no label" names.
                XmlNode feature = xmlDoc.GetElementsByTagName("Placemark")[0];//this vector should be filled with only input features

                int i = 0;
                //for each feature in the main folder
                while (feature != null)
                {
                    if (feature.Name.ToLowerInvariant() == "placemark")
                        featureUpgrade(feature, i);
                    else if (feature.Name.ToLowerInvariant() == "container" || feature.Name.ToLowerInvariant() == "overlay" || feature.Name.ToLowerInvariant() == "feature")
                        loglabel2.Text += "\r\nNon \"placemark\" features" + feature.Name;
                    else loglabel2.Text += "\r\nNon feature sibiling: " + feature.Name;
                    feature = feature.NextSibling;
                    i++;
                }
                // The result is written under the destination name beside the temporary file; for
                // KMZ the KML is zipped into noExOutputFileName.kmz and then deleted, leaving only
                // the archive.
                xmlDoc.Save(noExOutputFileName + ".kml");
                if (isKmz)
                {
                    ZipIt(noExOutputFileName + ".kml", noExOutputFileName + ".kmz", "");
                    System.IO.File.Delete(noExOutputFileName + ".kml");
                }
                return true;


            }
            catch (Exception e)
            {
                // Appended so that the line run_button_Click adds follows the message that caused
                // it.
                loglabel2.Text += "\r\n" + e.Message;
                return false;
            }
        }


        //changes the structure of the Placemark feature, from polygon property to multigeometry
        private void featureUpgrade_old(XmlNode feature, int i)
        {

            if (feature["ExtendedData"] != null)
            {
                extendedData(feature["ExtendedData"]);
                feature.RemoveChild(feature["ExtendedData"]);
            }

            if (labelName != "" && attValuesByName.ContainsKey(labelName))
            {
                insertSimpleElement("name", (string)attValuesByName[labelName], feature);
            }
            else
            {
                insertSimpleElement("name", "no label " + i, feature);
            }

            if (feature["Polygon"] != null)
            {
                updatePolygon(feature["Polygon"], feature);
            }


            //insert Style for this feature
            if (feature["Style"] != null)
            {
                feature.RemoveChild(feature["Style"]); //remove features prestyle
            }
            insertSimpleElement("styleUrl", "#folderStyle", feature);
            //insert Description
            addDescription(feature);
        }

        //changes the structure of the Placemark feature, from polygon property to multigeometry
        private void featureUpgrade(XmlNode feature, int i)
        {

            // ExtendedData is read into the attribute fields and removed before anything else,
            // because the label, the height and the description below all come from those fields.
            // For a Placemark without ExtendedData the fields still hold what the previous
            // Placemark left there.
            if (feature["ExtendedData"] != null)
            {
                extendedData(feature["ExtendedData"]);
                feature.RemoveChild(feature["ExtendedData"]);
            }

            // A numeric label is shown with two decimals: "7,5" becomes 7.5 and then "7.50", using
            // the current culture's decimal mark. Non-numeric text is used as is, and without a
            // usable label field the name is "no label " plus the sibling counter.
            if (labelName != "" && attValuesByName.ContainsKey(labelName))
            {
                double result;
                string tmpValue = (string)attValuesByName[labelName];
                tmpValue = tmpValue.Replace(",", ".");
                bool succ = double.TryParse(tmpValue, ns, format, out result);
                if (succ)
                {
                    tmpValue = result.ToString("F2");
                }
                insertSimpleElement("name", tmpValue, feature);
            }
            else
            {
                insertSimpleElement("name", "no label " + i, feature);
            }

            XmlNode xNode_multiGeometry;
            // A Placemark that already holds a MultiGeometry keeps it; others get an empty one,
            // into which updatePolygon later moves the polygon, so this has to happen before the
            // polygon loop.
            if (feature["MultiGeometry"] == null)
            {
                xNode_multiGeometry = appendSimpleElement("MultiGeometry", "", feature);
            }
            else
            {
                xNode_multiGeometry = feature["MultiGeometry"];
            }
            // The label point is added before add3DCoordinate runs, so its coordinates also
            // receive the feature height when they match add3DCoordinate's pattern.
            addLabelPoint(xNode_multiGeometry, feature);

            add3DCoordinate(feature);

            // Polygons are found at any depth, so polygons already inside a MultiGeometry also
            // receive altitudeMode and extrude.
            List<XmlNode> polygonNodes = nestedSearch(feature, "Polygon");

            polygonNodes.ForEach(N =>
            {
                updatePolygon(N, feature);
            });

            //insert Style for this feature
            if (feature["Style"] != null)
            {
                // Any per-feature Style is dropped so that folderStyle applies; styleUrl and then
                // description are prepended, so the Placemark begins with description, styleUrl,
                // name.
                feature.RemoveChild(feature["Style"]); //remove features prestyle
            }
            insertSimpleElement("styleUrl", "#folderStyle", feature);
            //insert Description
            addDescription(feature);
        }


        //inserts a point
        private void addLabelPoint(XmlNode multiGeometry, XmlNode feature)
        {
            // The centre is computed before the Point exists, so it does not count itself. The
            // Point is placed first in the MultiGeometry, ahead of the polygons, and its
            // coordinates use the dot format field, for example "5.25,52.1,0".
            double[] center = calculateCenter(feature);
            XmlNode point = insertSimpleElement("Point", "", multiGeometry);
            insertSimpleElement("altitudeMode", "relativeToGround", point);
            string coordinateString = center[0].ToString(format) + "," + center[1].ToString(format) + "," + center[2].ToString(format);
            appendSimpleElement("coordinates", coordinateString, point);
        }

        /// <summary>
        /// Sets the third value of every coordinate triple in the Placemark to the feature height
        /// and reverses the point order of each coordinates element. The height is the scaled
        /// heightName attribute when it parses as a number, else fixedHeight times scaling; the
        /// scaled text is also written back into attValuesByName, while attValues keeps the
        /// unscaled text shown in the description.
        /// </summary>
        private void add3DCoordinate(XmlNode feature)
        {
            // fixed/flat height
            string height;

            // we want to replace the value of the height attribute with a multiplied version
            decimal fieldHeight = 0;
            bool isHeightAttribute = false;
            if (heightName != "" && attValuesByName.ContainsKey(heightName))
            {
                // The stored text is parsed as it is, with the dot separator of the format field.
                isHeightAttribute = decimal.TryParse((string)attValuesByName[heightName], ns, format, out fieldHeight);
                if (isHeightAttribute)
                {
                    fieldHeight *= scaling;
                    attValuesByName[heightName] = fieldHeight.ToString(format);
                }
            }

            if (isHeightAttribute && heightName != "")
            {
                height = (string)attValuesByName[heightName];
            }
            else
            {
                decimal userHeight = fixedHeight * scaling;
                height = userHeight.ToString(format);
            }

            //retrieves all coordinates entries
            List<XmlNode> coordinates = nestedSearch(feature, "coordinates");


            //for each coordinate entry
            //It replaces the height value with a calculated height value
            coordinates.ForEach(N =>
            {
                //Replaces the previous height (third entry) with the calculated height
                string pattern = @"(?<=([0-9]+.[0-9]+),([0-9]+.[0-9]+),)[0-9]+[^ ]{0,1}[0-9]*";

                // The look-behind needs an x and a y, each written as digits, one character,
                // digits, both followed by commas; the match is the z value. With height 12.5,
                // "5.1,52.3,0 5.2,52.4,0" becomes "5.1,52.3,12.5 5.2,52.4,12.5".
                N.InnerText = Regex.Replace(N.InnerText, pattern, height);

                // Splitting on spaces and rebuilding from the end reverses the point order, which
                // flips the ring's winding; every point is followed by a space, so "a b" becomes
                // "b a ".
                string[] coords = N.InnerText.Split(' ');
                N.InnerText = "";
                for (int i = coords.Length - 1; i >= 0; i--)
                {
                    N.InnerText = N.InnerText + coords[i] + " ";
                }
            });
        }

        //multiGeometry is the new structure for which we must convert the Polygon
        private void updatePolygon(XmlNode polygon, XmlNode feature)
        {
            //add appropriate value to polygon
            insertSimpleElement("altitudeMode", "relativeToGround", polygon);
            // Both elements are prepended, so extrude ends up first in the Polygon, followed by
            // altitudeMode.
            insertSimpleElement("extrude", "1", polygon);

            //remove the old parent
            if (polygon.ParentNode.Name == "Placemark")
            {
                // Only a Polygon sitting directly in the Placemark is moved. This relies on
                // featureUpgrade having given the Placemark a MultiGeometry child beforehand.
                feature.RemoveChild(polygon);
                feature["MultiGeometry"].AppendChild(polygon);
            }
        }

        //post-convert-update. called twice if polygon is no part of a multigeometry
        //multiGeometry is the new structure for which we must convert the Polygon
        private void updatePolygon_old(XmlNode polygon, XmlNode feature)
        {
            NumberStyles ns = NumberStyles.Number;
            NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            //add appropriate value to polygon
            insertSimpleElement("altitudeMode", "relativeToGround", polygon);
            insertSimpleElement("extrude", "1", polygon);

            // we want to replace the value of the height attribute with a multiplied version
            decimal fieldHeight = 0;
            bool isHeightAttribute = false;
            if (heightName != "" && attValuesByName.ContainsKey(heightName))
            {
                isHeightAttribute = decimal.TryParse((string)attValuesByName[heightName], ns, format, out fieldHeight);
                if (isHeightAttribute)
                {
                    fieldHeight *= scaling;
                    attValuesByName[heightName] = fieldHeight.ToString(format);
                }
            }

            // flat/fixed height
            string height;
            if (isHeightAttribute && heightName != "")
            {
                height = (string)attValuesByName[heightName];//associated attribute is chosen if present
            }
            else
            {
                decimal userHeight = fixedHeight * scaling;
                height = userHeight.ToString(format);
            }

            //retrieves all coordinates entries
            List<XmlNode> coordinates = nestedSearch(polygon, "coordinates");

            //for each coordinate entry
            //It replaces the height value with a calculated height value
            coordinates.ForEach(N =>
            {
                //Replaces the previous height (third entry) with the calculated height

                string pattern = @"(?<=([0-9]+.[0-9]+),([0-9]+.[0-9]+),)[0-9]+[^ ][0-9]*";

                N.InnerText = Regex.Replace(N.InnerText, pattern, height);

                string[] coords = N.InnerText.Split(' ');
                N.InnerText = "";
                for (int i = coords.Length - 1; i >= 0; i--)
                {
                    N.InnerText = N.InnerText + coords[i] + " ";
                }
            });

            //post convert update - create a "Point" per polygon calculate extrude "true"
            double[] center = calculateCenter(polygon);

            //convert the polygon tag into a multigeometry (kml extension)
            appendSimpleElement("MultiGeometry", "", feature);

            //remove the old parent
            feature.RemoveChild(polygon);
            //appene the polygon to the returned multigeometry
            feature["MultiGeometry"].AppendChild(polygon);
            //add the Point to the xml and the MultiGeometry
            XmlNode Point = insertSimpleElement("Point", "", feature);

            insertSimpleElement("altitudeMode", "relativeToGround", Point);

            string coordinateString = center[0].ToString(format) + "," + center[1].ToString(format) + "," + center[2].ToString(format);

            appendSimpleElement("coordinates", coordinateString, Point);

            //add the point infront of the polygon (cosmetic) and in the MultiGeometry
            feature["MultiGeometry"].InsertBefore(Point, polygon);
        }

        /// <summary>
        /// SimpleData elements are collected at any depth below ExtendedData; one without a name
        /// attribute makes Attributes["name"] null and the read of Value throws.
        /// </summary>
        private void extendedData(XmlNode extData)
        {
            // Fills attNames and attValues in order for the description, and attValuesByName for
            // lookup by name. Hashtable.Add throws on a repeated name, which ends updateKML.
            attValues.Clear();
            attNames.Clear();
            attValuesByName.Clear();

            List<XmlNode> attributes = nestedSearch(extData, "SimpleData");
            foreach (XmlNode X in attributes)
            {
                attNames.Add(X.Attributes["name"].Value);
                attValues.Add(X.InnerText);
                attValuesByName.Add(X.Attributes["name"].Value, X.InnerText);
            }
        }

        /// <summary>
        /// Builds the description as a CDATA section so the HTML tags stay text in the KML. Names H
        /// and Type with values 12 and house give "&lt;![CDATA[
        /// AreaType&lt;br&gt;&lt;br&gt;&lt;b&gt;H&lt;/b&gt; =
        /// 12&lt;br&gt;&lt;br&gt;&lt;b&gt;Type&lt;/b&gt; = house ]]&gt;"; setting InnerXml parses
        /// this into one CDATA child.
        /// </summary>
        private void addDescription(XmlNode feature)
        {
            string desc = @"<![CDATA[ AreaType";
            //create set of paragraphs
            for (int i = 0; i < attNames.Count; i++)
            {
                desc += @"<br><br><b>" + attNames[i] + @"</b> = " + attValues[i];
            }
            desc += " ]]>";
            XmlNode xNode_Desc = insertSimpleElement("description", "", feature);
            xNode_Desc.InnerXml = desc;
        }


        /// <summary>
        /// Depth-first, in document order, collecting every descendant whose name equals the given
        /// name ignoring case; matches nested inside other matches are included too. The starting
        /// node itself is not tested. Names are compared with any prefix they carry.
        /// </summary>
        private List<XmlNode> nestedSearch(XmlNode node, string name)
        {
            List<XmlNode> foundNodes = new List<XmlNode>();

            if (node.HasChildNodes)
            {
                foreach (XmlNode N in node.ChildNodes)
                {
                    if (N.Name.ToLowerInvariant() == name.ToLowerInvariant()) foundNodes.Add(N);
                    if (N.HasChildNodes)
                    {
                        nestedSearch(N, name).ForEach(N2 => foundNodes.Add(N2));
                    }
                }
            }
            return foundNodes;
        }

        /// <summary>
        /// Creates an element without a namespace in xmlDoc and makes it the wrapper's first child,
        /// so repeated calls on one wrapper list their elements in reverse call order. The text is
        /// set as InnerText, so markup characters in it are escaped.
        /// </summary>
        private XmlNode insertSimpleElement(string name, string text, XmlNode wrapper)
        {
            XmlNode newNode = xmlDoc.CreateElement(name);
            newNode.InnerText = text;
            wrapper.InsertBefore(newNode, wrapper.FirstChild);
            return newNode;
        }

        /// <summary>
        /// Same placement, but the element gets the prefix and the namespace URI that namespaceNode
        /// declares for that prefix.
        /// </summary>
        private XmlNode insertSimpleElement(string name, string text, XmlNode wrapper, string prefix, XmlNode namespaceNode)
        {
            XmlNode newNode = xmlDoc.CreateElement(prefix, name, namespaceNode.GetNamespaceOfPrefix(prefix));
            newNode.InnerText = text;
            wrapper.InsertBefore(newNode, wrapper.FirstChild);
            return newNode;
        }

        /// <summary>
        /// Adds the element as the last child, so repeated calls keep their call order.
        /// </summary>
        private XmlNode appendSimpleElement(string name, string text, XmlNode wrapper)
        {
            XmlNode newNode = xmlDoc.CreateElement(name);
            newNode.InnerText = text;
            wrapper.AppendChild(newNode);
            return newNode;
        }

        /// <summary>
        /// Prefixed version of the append helper, with the namespace resolved through namespaceNode
        /// as in the prefixed insert.
        /// </summary>
        private XmlNode appendSimpleElement(string name, string text, XmlNode wrapper, string prefix, XmlNode namespaceNode)
        {
            XmlNode newNode = xmlDoc.CreateElement(prefix, name, namespaceNode.GetNamespaceOfPrefix(prefix));
            newNode.InnerText = text;
            wrapper.AppendChild(newNode);
            return newNode;
        }


        /// <summary>
        /// Averages every x, y and z in all coordinates elements below the node. Tokens are split
        /// on spaces and then on commas, and tokens without a digit, such as empty strings from
        /// extra spaces, are skipped. "0,0,0 2,0,0 2,2,0 0,0,0" gives (1, 0.5, 0), the closing
        /// point counted again. A token with fewer than three parts throws, and updateKML's catch
        /// reports it.
        /// </summary>
        private double[] calculateCenter(XmlNode feature)
        {
            NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
            format.NumberDecimalSeparator = ".";

            double xAdd = 0.0, yAdd = 0.0, zAdd = 0.0;
            int pointsCount = 0;
            double[] center = new double[3];


            //1.get all coordinates entries
            List<XmlNode> pointList = nestedSearch(feature, "coordinates");


            //2.sum all points
            pointList.ForEach(N =>
            {

                string[] coords = N.InnerText.Split(' ');
                foreach (string coordinate in coords)
                {
                    if (Regex.IsMatch(coordinate, "[0-9]"))//dummy check
                    {
                        pointsCount++;
                        xAdd += Double.Parse((coordinate.Split(','))[0], format);
                        yAdd += Double.Parse((coordinate.Split(','))[1], format);
                        zAdd += Double.Parse((coordinate.Split(','))[2], format);

                    }
                }


            });
            //3. divide by count
            center[0] = xAdd / pointsCount;
            center[1] = yAdd / pointsCount;
            center[2] = zAdd / pointsCount;

            return center;
        }

        /// <summary>
        /// Writes a single file into a new zip archive at compression level 9, replacing any
        /// existing archive of that name, and names the entry by the file's path after its parent
        /// folder. For C:\out\city.kml the parent C:\out has 6 characters, intTrim becomes 7 and
        /// the entry is city.kml. An empty password leaves the archive unencrypted.
        /// </summary>
        public static void ZipIt(string file, string outPathAndZipFile, string password)
        {
            int intTrim = (Directory.GetParent(file)).ToString().Length; intTrim++;
            ZipOutputStream zStream = new ZipOutputStream(File.Create(outPathAndZipFile));
            if (password != string.Empty) zStream.Password = password;
            zStream.SetLevel(9);
            ZipEntry zEntry = new ZipEntry(file.Remove(0, intTrim)); //Remove unwanted path
            zStream.PutNextEntry(zEntry);
            if (!file.EndsWith(@"/"))//check if this is actually a directory
            {
                FileStream FStream = File.OpenRead(file);
                // The whole file is read into one buffer, so memory use grows with the size of the
                // KML.
                byte[] arrBuffer = new byte[FStream.Length];
                FStream.Read(arrBuffer, 0, arrBuffer.Length);
                zStream.Write(arrBuffer, 0, arrBuffer.Length);
                FStream.Close();
            }
            zStream.Finish();
            zStream.Close();
        }

        /// <summary>
        /// A cancelled dialog returns null and leaves the text box and iniDir as they were;
        /// otherwise setting Text fires src_file_TextChanged and the attribute lists are refilled.
        /// </summary>
        private void src_button_Click(object sender, EventArgs e)
        {
            string path = SelectShapeFile();
            if (path != null)
            {
                this.src_file.Text = path;
                iniDir = System.IO.Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Setting Text fires dst_file_TextChanged, which enables or disables the options for the
        /// chosen output type.
        /// </summary>
        private void dst_button_Click(object sender, EventArgs e)
        {
            string path = SelectKMLFile();
            if (path != null)
            {
                this.dst_file.Text = path;
                iniDir = System.IO.Path.GetDirectoryName(path);
            }
        }

        // return the selected shape file path, or null if nothing
        private string SelectShapeFile()
        {
            // InitialDirectory is iniDir, so the dialog reopens in the folder of the last source
            // or destination picked.
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.Filter = "shp files (*.shp)|*.shp|All files (*.*)|*.*";
            openFileDialog.InitialDirectory = iniDir;

            openFileDialog.Title = "Select Shape file location";

            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            return openFileDialog.FileName;
        }

        // return the selected kml file path, or null if nothing
        private string SelectKMLFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "kml files (*.kml)|*.kml|kmz files (*.kmz)|*.kmz|cityGML files (*.gml, *.xml)|*.gml;*.xml|shape multipatch files (*.shp)|*.shp|obj files (*.obj)|*.obj";
            saveFileDialog.InitialDirectory = iniDir;
            saveFileDialog.Title = "Select KML/KMZ, cityGML, shape multipatch or obj file location";
            if (this.src_file.Text.EndsWith(".shp"))
            {
                // The suggested name is the source's name without .shp, so bld.shp proposes bld
                // and the dialog supplies the extension of the chosen filter.
                saveFileDialog.FileName = System.IO.Path.GetFileName(this.src_file.Text).Replace(".shp", "");
            }
            
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }
            return saveFileDialog.FileName;
        }

        // Populates label menu with shape files attributes
        private void populateLabelMenu(string filePath)
        {
            // Fills label_att and height_att with the column names of the source's first feature.
            // The lists are emptied when no .dbf exists. While the columns are read, the .dbf is
            // copied to a temporary name that no file has yet, and the copy is deleted afterwards.
            bool workingDirectoryIsRoot = true;
            string tempPath = "";

            // The .dbf is expected beside the .shp with the same base name, C:\data\bld.shp giving
            // C:\data\bld.dbf; text without .shp is kept as typed and the existence test below
            // then decides.
            filePath = filePath.Replace(".shp", ".dbf");

            try
            {
                // Do the files lie in a directory with a space? An emptied source box is no path,
                // and its error goes to the log box.
                string savePath = System.IO.Path.GetDirectoryName(filePath) + @"\";
                bool spaceInPath = savePath.Contains(" ");
                // If the dbf file exists read its fields
                if (System.IO.File.Exists(filePath))
                {
                    // Copy to a Temp folder when the path contains spaces
                    if (spaceInPath)
                    {
                        if (!workingDirectoryIsRoot)
                        {
                            tempPath = Path.GetTempPath() + System.IO.Path.GetFileName(filePath);
                        }
                        else
                        {
                            // Create a temp directory on the C drive
                            try
                            {
                                if (!System.IO.Directory.Exists(@"c:\Temp"))
                                {
                                    System.IO.Directory.CreateDirectory(@"C:\Temp");
                                }
                                tempPath = @"c:\Temp\" + System.IO.Path.GetFileName(filePath);
                            }
                            catch { }
                        }

                        // In case the program failes to create a temp directory, which could be the case on a non-
                        // administrator account, return error and exit
                        if (tempPath == "")
                        {
                            loglabel2.Text = "No fields can be extrated for label/Z-value due to spaces in the shp file path: " + filePath;
                            return;
                        }
                    }
                    else
                    {
                        tempPath = filePath;
                    }

                    // Alter the name of the file to remove spaces since the application ogr2ogr does not support spaces
                    // in the shape file name and it would not take it as an input file
                    if (System.IO.Path.GetFileName(tempPath).Contains(" "))
                    {
                        tempPath = tempPath.Replace(" ", "_");
                    }
                    // Names longer than 11 characters, extension included, are cut to their first
                    // 7 characters plus .dbf. Example: my buildings.dbf under C:\My Data becomes
                    // c:\Temp\my buildings.dbf, then c:\Temp\my_buildings.dbf, then
                    // c:\Temp\my_buil.dbf.
                    if (System.IO.Path.GetFileName(tempPath).Length > 11)
                        tempPath = System.IO.Path.GetDirectoryName(tempPath) + @"\" +
                                   System.IO.Path.GetFileName(tempPath).Replace(".dbf", "").Remove(7) + ".dbf";

                    // Only copy if the filenames differ and no file of the user's has the copy's name
                    bool copied = filePath != tempPath && !System.IO.File.Exists(tempPath);
                    if (copied)
                    {
                        if (System.IO.File.Exists(tempPath))
                        {
                            System.IO.File.Delete(tempPath);
                        }
                        System.IO.File.Copy(filePath, tempPath);
                    }

                    // Creates SharpMap shape file object for analyis
                    ShapeFile sharpmapSF = new ShapeFile(src_file.Text);
                    // Only the first feature's table is read, so the lists receive the column
                    // names in column order, the order extractFeatureDetails relies on when it
                    // reads a value by the selected index.
                    sharpmapSF.Open();
                    SharpMap.Data.FeatureDataRow firstRow = sharpmapSF.GetFeature(0);

                    int columnQuantity = firstRow.Table.Columns.Count;
                    string[] shapeAttributes = new string[columnQuantity];

                    for (int i = 0; i < (columnQuantity); i++)
                    {
                        shapeAttributes[i] = firstRow.Table.Columns[i].ColumnName;
                    }
                    sharpmapSF.Close();

                    // Fill attribute lists
                    fillListBox(label_att, shapeAttributes);
                    // Both lists receive the same names, which lets updateKML take the height name
                    // from label_att at the height list's index.
                    fillListBox(height_att, shapeAttributes);

                    if (copied)
                    {
                        System.IO.File.Delete(tempPath);
                    }
                }
                else
                {
                    emptyListBox(label_att);
                    emptyListBox(height_att);
                }
            }
            catch (NullReferenceException ex)
            {
                // A NullReferenceException is shown in a message box; every other error only
                // replaces the log text.
                MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                loglabel2.Text = ex.Message;
            }
        }

        /// <summary>
        /// The dialog's Color is copied unless it is Color.Empty; color_box1.BackColor is what
        /// getAppearanceNode and updateKML read when no -color was given.
        /// </summary>
        private void color_button1_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.ShowDialog();
            if (!colorDialog.Color.IsEmpty)
            {
                color_box1.BackColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Dispose closes the window and releases the form and its controls.
        /// </summary>
        private void close_button_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Runs on every change of the text, typed or set by code, so the lists are rebuilt while a
        /// path is being typed; the success message is written first and populateLabelMenu may
        /// replace it with its error text.
        /// </summary>
        private void src_file_TextChanged(object sender, EventArgs e)
        {
            this.loglabel2.Text = "Correct source shapefile";
            // Populate the label field menu when input file changes
            populateLabelMenu(src_file.Text);
        }

        /// <summary>
        /// Enables only the options the chosen output uses: cityGML turns off projection, opacity
        /// and label; multipatch shape and OBJ turn off projection, colour, opacity and label, the
        /// later blocks overriding the general assignments. The extension is compared with case, so
        /// .SHP counts as none of these and leaves everything enabled.
        /// </summary>
        private void dst_file_TextChanged(object sender, EventArgs e)
        {
            bool is_shape = System.IO.Path.GetExtension(dst_file.Text).Replace(".", "") == "shp";
            bool is_gml = System.IO.Path.GetExtension(dst_file.Text).Replace(".", "") == "gml";
            bool is_obj = System.IO.Path.GetExtension(dst_file.Text).Replace(".", "") == "obj";

            proj_lbl.Enabled = !is_gml;
            proj_radio1.Enabled = !is_gml;
            proj_radio2.Enabled = !is_gml;
            proj_radio3.Enabled = !is_gml;
            proj_textBox.Enabled = !is_gml;

            color_box1.Enabled = !is_shape;
            color_button1.Enabled = !is_shape;
            color_expl_lbl.Enabled = !is_shape;
            color_expl_lbl2.Enabled = !is_shape;
            color_lbl1.Enabled = !is_shape;

            opacity_expl_lbl.Enabled = !is_gml;
            opacity_combo.Enabled = !is_gml;
            label_lbl.Enabled = !is_gml;
            label_expl_lbl.Enabled = !is_gml;
            label_att.Enabled = !is_gml;

            if (is_shape)
            {
                proj_lbl.Enabled = !is_shape;
                proj_radio1.Enabled = !is_shape;
                proj_radio2.Enabled = !is_shape;
                proj_radio3.Enabled = !is_shape;
                proj_textBox.Enabled = !is_shape;

                color_box1.Enabled = !is_shape;
                color_button1.Enabled = !is_shape;
                color_expl_lbl.Enabled = !is_shape;
                color_expl_lbl2.Enabled = !is_shape;
                color_lbl1.Enabled = !is_shape;

                opacity_expl_lbl.Enabled = !is_shape;
                opacity_combo.Enabled = !is_shape;
                label_lbl.Enabled = !is_shape;
                label_expl_lbl.Enabled = !is_shape;
                label_att.Enabled = !is_shape;
            }

            if (is_obj)
            {
                proj_lbl.Enabled = !is_obj;
                proj_radio1.Enabled = !is_obj;
                proj_radio2.Enabled = !is_obj;
                proj_radio3.Enabled = !is_obj;
                proj_textBox.Enabled = !is_obj;

                color_box1.Enabled = !is_obj;
                color_button1.Enabled = !is_obj;
                color_expl_lbl.Enabled = !is_obj;
                color_expl_lbl2.Enabled = !is_obj;
                color_lbl1.Enabled = !is_obj;

                opacity_expl_lbl.Enabled = !is_obj;
                opacity_combo.Enabled = !is_obj;
                label_lbl.Enabled = !is_obj;
                label_expl_lbl.Enabled = !is_obj;
                label_att.Enabled = !is_obj;
            }
        }

        /// <summary>
        /// Puts back the placeholder and disables the list; after Clear no item is selected, so
        /// extractFeatureDetails cannot take a height index from it.
        /// </summary>
        private void emptyListBox(ListBox field)
        {
            field.Items.Clear();
            field.Items.Add("(Empty List)");
            field.Enabled = false;
            return;
        }

        /// <summary>
        /// An empty name array leaves the list as it was. Otherwise the first item is selected
        /// unless a constant height is checked; this applies to the label list too, and selecting
        /// in height_att fires height_att_SelectedIndexChanged.
        /// </summary>
        private void fillListBox(ListBox field, string[] shpAttributes)
        {
            if (shpAttributes.Length > 0)
            {
                field.Items.Clear();
                foreach (string att in shpAttributes)
                {
                    field.Items.Add(att);
                }
                field.Enabled = true;

                if (height_checkBox.Checked == false)
                {
                    field.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Keeps the two height sources exclusive: checking enables the number box and clears the
        /// list selection; unchecking disables it and, when nothing is selected in an enabled list,
        /// selects the first column. Together with height_att_SelectedIndexChanged, picking a
        /// column unchecks the box again.
        /// </summary>
        private void height_checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (height_checkBox.Checked)
            {
                height_numeric.Enabled = true;
                height_att.ClearSelected();
            }
            else
            {
                height_numeric.Enabled = false;
                if (height_att.SelectedIndex == -1 && height_att.Enabled == true)
                {
                    height_att.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// ClearSelected in the checkbox handler fires this with index -1, which is ignored, so the
        /// two handlers do not undo each other.
        /// </summary>
        private void height_att_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (height_att.SelectedIndex != -1)
            {
                height_checkBox.Checked = false;
            }
        }

        /// <summary>
        /// Any edit, even clearing the box, selects the user-defined projection, so
        /// run_button_Click passes this text to ogr2ogr after -s_srs.
        /// </summary>
        private void proj_textBox_TextChanged(object sender, EventArgs e)
        {
            proj_radio3.Checked = true;
        }

        /// <summary>
        /// Opens the readme in notepad without waiting for it; if the editor cannot be started, the
        /// error only goes to the log box.
        /// </summary>
        private void help_button_Click(object sender, EventArgs e)
        {
            try
            {
                // Quoted, so a path with spaces or backslashes reaches the editor as one argument.
                ProcessStartInfo startInfo = new ProcessStartInfo("notepad", "\"" + helpPath + "\"");

                //redirect output
                startInfo.RedirectStandardOutput = true;
                startInfo.UseShellExecute = false;
                // show no window
                startInfo.CreateNoWindow = true;

                //notepad readme.txt
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                loglabel2.Text = "\r\n" + ex.Message;
            }
        }

        /// <summary>
        /// Prints the error and the option summary to standard output; fakeFormFill calls it once,
        /// for the first option that fails its check.
        /// </summary>
        private void showUsage(string msg)
        {
            Console.WriteLine("error: " + msg + "\n");
            Console.WriteLine("Usage: Open3d_DataConverter [-label labelField] [-zvalue zValueField]");
            Console.WriteLine("                         [-constz constantZValue] [-color colorCode]");
            Console.WriteLine("                         [-o opacityCode] [-scale scalingFactor]");
            Console.WriteLine("                         -dst destinationFile -src sourceFile\n");
            Console.WriteLine(" -label labelField: name of the polygon field to be used as label in the kml");
            Console.WriteLine("                    file. This name has to be present in the .dbf file bounded");
            Console.WriteLine("                    to the shape file. Otherwise a numeric value is assigned to");
            Console.WriteLine("                    the label (ie. -label UID)");
            Console.WriteLine("                    this function cannot be used when the output is a multipatch");
            Console.WriteLine("                    shape or a CityGML file");
            Console.WriteLine(" -zvalue zValueField: as the label, a polygon field (from the .dbf) to be used");
            Console.WriteLine("                      as z value (the height of the volume). The value of the");
            Console.WriteLine("                      field has to be possible to parse as a double. If the");
            Console.WriteLine("                      field name is incorrect or 'zvalue' is not introduced a");
            Console.WriteLine("                      constant z value would be used (ie. -zvalue RELELEV)");
            Console.WriteLine(" -constz constantZValue: decimal number setting the constant z value (the");
            Console.WriteLine("                         height of the volume) in meters <Default 1>");
            Console.WriteLine(" -color colorCode: RGB volume color code <Default Grey>");
            Console.WriteLine("          - color rrggbb <6 hexadecimal digits for RGB format>");
            Console.WriteLine("                    this function cannot be used when the output is a multipatch");
            Console.WriteLine("                    shape file");
            Console.WriteLine(" -scale scalingFactor: sets the scaling factor. The number that is going to");
            Console.WriteLine("                       multiply the z value (height of the volume) <Default 1>");
            Console.WriteLine(" -dst destinationFile: relative/absolute path to the kml/kmz/gml/multipatch");
            Console.WriteLine("                       shape destination file");
            Console.WriteLine(" -src sourceFile: relative/absolute path to the source shape file");
            Console.WriteLine(" ");
            Console.WriteLine(" Opacity: 100%");
            Console.WriteLine(" Projection transformation in KML/KMZ is RD New to Google Earth projection ");
            Console.WriteLine(" while for cityGML and multipatch shape there is no transformation.");
            Console.WriteLine(" ");
            Console.WriteLine(" Example:");
            Console.WriteLine(" toGoogleEarthComm -proj EPSG:4326 -label ZipCode -zvalue RelElev");
            Console.WriteLine("                   -color ff5522 -scale 0.5 -o aa -dst test.kmz -src bld.shp\n");
        }

    }
}
