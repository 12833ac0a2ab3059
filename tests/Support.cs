using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ToKMLConversion.Tests
{
    /// <summary>
    /// Drives a Form1 as its user does: text typed into its boxes, its handlers called as the
    /// buttons call them. Form1 keeps its controls and handlers private, so they are reached by reflection.
    /// </summary>
    public sealed class FormDriver : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public FormDriver()
        {
            Form = new Form1();
        }

        public Form1 Form { get; private set; }

        public T Control<T>(string name) where T : Control
        {
            return (T)typeof(Form1).GetField(name, Private).GetValue(Form);
        }

        public string Log
        {
            get { return Control<TextBox>("loglabel2").Text; }
        }

        public void Type(string box, string text)
        {
            Control<TextBox>(box).Text = text;
        }

        public void Click(string handler)
        {
            typeof(Form1).GetMethod(handler, Private).Invoke(Form, new object[] { null, EventArgs.Empty });
        }

        public void SelectHeight(string column)
        {
            ListBox heights = Control<ListBox>("height_att");
            heights.SelectedIndex = heights.Items.IndexOf(column);
        }

        /// <summary>Runs a conversion of source to destination and returns the log box's text.</summary>
        public string Convert(string source, string destination)
        {
            Type("src_file", source);
            SelectHeight("HEIGHT");
            Type("dst_file", destination);
            Click("run_button_Click");
            return Log;
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }

    /// <summary>
    /// Makes the test shapefiles in RD New coordinates with Debian's ogr2ogr: Hall, a 10 m square
    /// with a 4 m square hole, 12.5 m high; Twins, a MultiPolygon of an L of 6 corners and a 4 m square,
    /// 8 m high.
    /// </summary>
    public static class Data
    {
        private const string Buildings = @"{""type"":""FeatureCollection"",""features"":[
{""type"":""Feature"",""properties"":{""LABEL"":""Hall"",""HEIGHT"":12.5,""Function"":""office""},""geometry"":{""type"":""Polygon"",""coordinates"":[
 [[121000,487000],[121010,487000],[121010,487010],[121000,487010],[121000,487000]],
 [[121003,487003],[121003,487007],[121007,487007],[121007,487003],[121003,487003]]]}},
{""type"":""Feature"",""properties"":{""LABEL"":""Twins"",""HEIGHT"":8,""Function"":""house""},""geometry"":{""type"":""MultiPolygon"",""coordinates"":[
 [[[121020,487000],[121026,487000],[121026,487004],[121023,487004],[121023,487008],[121020,487008],[121020,487000]]],
 [[[121030,487000],[121034,487000],[121034,487004],[121030,487004],[121030,487000]]]]}}]}";

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "tokml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Writes folder/name.shp with its .shx and .dbf, of the buildings or the given GeoJSON, and returns its path.</summary>
        public static string Shapefile(string folder, string name, string geojson = Buildings)
        {
            string json = Path.Combine(folder, name + ".geojson");
            File.WriteAllText(json, geojson);
            string shp = Path.Combine(folder, name + ".shp");
            Run("ogr2ogr", "-f \"ESRI Shapefile\" \"" + shp + "\" \"" + json + "\"", folder);
            return shp;
        }

        /// <summary>Runs a program to its end and returns what it printed.</summary>
        public static string Run(string program, string arguments, string workingDirectory)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.WorkingDirectory = workingDirectory;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
