/*
 * Exercises Form1 through FormDriver on shapefiles written by Data: how typing a source fills the
 * attribute lists, how the destination extension and the height controls enable one another, which
 * messages a refused run leaves in the log box, how help launches notepad and how closing ends the
 * message loop. Each test makes its own form and temporary folder. The help test also changes PATH
 * and the current directory for the whole process and puts them back at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ToKMLConversion.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, which keeps the process-wide PATH and
    /// directory changes of the help test away from the other form tests.
    /// </summary>
    [Collection("Form1")]
    public class WindowTests
    {
        [Fact]
        public void WindowOpensWithItsControlsAndIcon()
        {
            using (FormDriver window = new FormDriver())
            {
                window.Form.Show();
                // Lets the form handle the messages queued by Show before its state is checked.
                Application.DoEvents();

                Assert.True(window.Form.Visible);
                Assert.NotNull(window.Form.Icon);
                // Counts only the form's direct children, so adding or removing a top-level
                // control changes this number.
                Assert.Equal(35, window.Form.Controls.Count);
                Assert.Equal("100%", window.Control<ComboBox>("opacity_combo").Text);
                Assert.StartsWith("Convert 2D shape files", window.Log);
            }
        }

        [Fact]
        public void SourceFillsLabelAndHeightListsWithTheDbfColumnsInFileOrder()
        {
            string folder = Data.NewFolder();
            string source = Data.Shapefile(folder, "bld");
            using (FormDriver window = new FormDriver())
            {
                // Only the text is set and nothing is clicked, so the lists below are filled by
                // the form reacting to the text change.
                window.Type("src_file", source);

                Assert.Equal("Correct source shapefile", window.Log);
                foreach (string list in new[] { "label_att", "height_att" })
                {
                    ListBox box = window.Control<ListBox>(list);
                    // The order is that of the GeoJSON properties Data writes, as they end up in
                    // the .dbf.
                    Assert.Equal(new[] { "LABEL", "HEIGHT", "Function" }, box.Items.Cast<string>());
                    Assert.True(box.Enabled);
                    Assert.Equal(0, box.SelectedIndex);
                }

                // A long-named source leaves alone the .dbf named after its first seven characters.
                File.WriteAllText(folder + "/buildin.dbf", "the user's own");
                window.Type("src_file", Data.Shapefile(folder, "buildings_2008"));
                Assert.Equal("Correct source shapefile", window.Log);
                Assert.Equal("the user's own", File.ReadAllText(folder + "/buildin.dbf"));

                // An emptied box is no path: its error goes to the log box.
                window.Type("src_file", "");
                Assert.NotEqual("Correct source shapefile", window.Log);

                // A source without its .dbf empties the lists.
                File.Delete(Path.ChangeExtension(source, ".dbf"));
                window.Type("src_file", folder + "/other/bld.shp");
                // Typing a different path first matters: setting Text to the value it already has
                // raises no TextChanged, so the source would not be read again.
                window.Type("src_file", source);
                Assert.Equal(new[] { "(Empty List)" }, window.Control<ListBox>("height_att").Items.Cast<string>());
                Assert.False(window.Control<ListBox>("label_att").Enabled);
            }
        }

        [Fact]
        public void DestinationExtensionSwitchesTheOptions()
        {
            using (FormDriver window = new FormDriver())
            {
                string[] options = { "proj_radio1", "proj_textBox", "color_button1", "opacity_combo", "label_att" };
                // Types one destination and reads the Enabled state of the five options, in the
                // order listed above.
                bool[] Enabled(string destination)
                {
                    window.Type("dst_file", destination);
                    return options.Select(name => window.Control<Control>(name).Enabled).ToArray();
                }

                Assert.Equal(new[] { true, true, true, true, true }, Enabled("out.kmz"));
                Assert.Equal(new[] { false, false, true, false, false }, Enabled("out.gml"));
                Assert.Equal(new[] { false, false, false, false, false }, Enabled("out.shp"));
                Assert.Equal(new[] { false, false, false, false, false }, Enabled("out.obj"));
                // Going back to .kml enables everything again, so each extension sets the options
                // afresh rather than only turning them off.
                Assert.Equal(new[] { true, true, true, true, true }, Enabled("out.kml"));
            }
        }

        [Fact]
        public void ConstantHeightAndHeightListTakeOverFromEachOther()
        {
            using (FormDriver window = new FormDriver())
            {
                window.Type("src_file", Data.Shapefile(Data.NewFolder(), "bld"));
                CheckBox constant = window.Control<CheckBox>("height_checkBox");
                ListBox heights = window.Control<ListBox>("height_att");

                constant.Checked = true;
                // Checking the box clears the column choice, shown as SelectedIndex -1, and
                // enables the numeric height.
                Assert.Equal(-1, heights.SelectedIndex);
                Assert.True(window.Control<NumericUpDown>("height_numeric").Enabled);

                window.SelectHeight("HEIGHT");
                Assert.False(constant.Checked);
                Assert.False(window.Control<NumericUpDown>("height_numeric").Enabled);

                window.Type("proj_textBox", "EPSG:28992");
                // Typing a projection string selects the third radio button and clears the second.
                Assert.True(window.Control<RadioButton>("proj_radio3").Checked);
                Assert.False(window.Control<RadioButton>("proj_radio2").Checked);
            }
        }

        [Fact]
        public void RunRefusesWithItsMessageInTheLogBox()
        {
            string folder = Data.NewFolder();
            string source = Data.Shapefile(folder, "bld");
            using (FormDriver window = new FormDriver())
            {
                window.Type("src_file", source);
                window.Type("dst_file", folder + "/out.kml");
                window.Type("scaling_box", "two");
                window.Click("run_button_Click");
                // The rejected text is quoted back in the message.
                Assert.Equal("The scaling factor (two) is not a correct number", window.Log);

                window.Type("scaling_box", "1");
                window.Type("dst_file", folder + "/out.txt");
                window.Click("run_button_Click");
                Assert.Equal("Unknown destination file type", window.Log);

                // Without the .shx the run is refused; the button stays enabled for another try
                // and no .kml is written.
                File.Delete(Path.ChangeExtension(source, ".shx"));
                window.Type("dst_file", folder + "/out.kml");
                window.Click("run_button_Click");
                Assert.StartsWith("To start the convertion, a '.shx' and '.dbf' file must exist", window.Log);
                Assert.True(window.Control<Button>("run_button").Enabled);
                Assert.False(File.Exists(folder + "/out.kml"));
            }
        }

        [Fact]
        public void HelpStartsNotepadWithTheHelpTextOrTellsWhyNot()
        {
            // A notepad probe that writes down the argument it gets.
            string probes = Data.NewFolder();
            string argument = Path.Combine(probes, "argument");
            // The script writes its argument to a .part file and then renames it, so the wait loop
            // below never reads a half-written file; printf '%s' adds no newline, which keeps the
            // comparison exact.
            File.WriteAllText(Path.Combine(probes, "notepad"), "#!/bin/sh\nprintf '%s' \"$1\" > \"" + argument + ".part\" && mv \"" + argument + ".part\" \"" + argument + "\"\n");
            // Makes the script executable so that Process can start it by name.
            Data.Run("chmod", "+x notepad", probes);
            string path = Environment.GetEnvironmentVariable("PATH");
            string start = Environment.CurrentDirectory;
            using (FormDriver window = new FormDriver())
            {
                try
                {
                    // Mono looks in the working directory before PATH, and the output folder holds the notepad stand-in.
                    Environment.CurrentDirectory = Data.NewFolder();
                    window.Click("help_button_Click");
                    // With a fresh empty directory and PATH not yet holding the probe, starting
                    // notepad fails and the log names it.
                    Assert.Contains("notepad", window.Log);

                    Environment.SetEnvironmentVariable("PATH", probes + Path.PathSeparator + path);
                    window.Click("help_button_Click");
                    // The probe runs on its own, so this polls every 100 ms for at most 100
                    // rounds, about 10 s, before reading.
                    for (int wait = 0; wait < 100 && !File.Exists(argument); wait++)
                    {
                        Thread.Sleep(100);
                    }
                    string help = File.ReadAllText(argument);
                    // The form passes its start directory joined with a backslash path to the help
                    // text.
                    Assert.Equal(start + @"\help\readme.txt", help);
                    // Backslashes are turned into slashes to check that the file exists on this
                    // file system.
                    Assert.True(File.Exists(help.Replace('\\', '/')));
                }
                finally
                {
                    // Restored even when an assert fails, so later tests start from the original
                    // PATH and directory.
                    Environment.SetEnvironmentVariable("PATH", path);
                    Environment.CurrentDirectory = start;
                }
            }
        }

        [Fact]
        public void CloseEndsTheProgram()
        {
            FormDriver window = new FormDriver();
            // Shown is raised once the form is up inside the loop started below, so the close
            // handler runs as it would from a real click.
            window.Form.Shown += (sender, e) => window.Click("close_button_Click");

            Application.Run(window.Form);

            // Application.Run has returned, so closing ended the loop, and the form is disposed
            // with it.
            Assert.True(window.Form.IsDisposed);
        }
    }
}
