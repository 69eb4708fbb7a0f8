using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PBU_Tool_CamModeller.Tests
{
    /// <summary>
    /// Each test opens the tool's window as the host does, on the sample part, and keeps its
    /// settings in a folder of its own.
    /// </summary>
    public class CamModellerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh, empty settings
        /// folder.
        /// </summary>
        readonly string _ConfigFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public CamModellerTests()
        {
            Directory.CreateDirectory(_ConfigFolder);
            // The settings file CamMod.xml ends up under this folder, where the last test looks
            // for it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _ConfigFolder);
            // The expected texts use a decimal point; the calculation test switches to de-DE
            // itself.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Directory.Delete(_ConfigFolder, true);
        }

        static frmCamModeller OpenWindow()
        {
            // The relative path is resolved against the working directory. Show raises OnLoad, so
            // the rows are filled when this returns.
            frmCamModeller Form = new frmCamModeller(CamModellerHost.Program.OpenPart("sample.part"));
            Form.Show();
            return Form;
        }

        static ListViewItem Row(frmCamModeller Form, string SystemName)
        {
            // Returns null when no row has this system name, and throws if two rows share it.
            return Form.lvDims.Items.Cast<ListViewItem>().SingleOrDefault(i => i.SubItems[clsDimListView.LIST_COL_SYSTEM_NAME].Text == SystemName);
        }

        static string Cells(frmCamModeller Form, string SystemName)
        {
            // Joins all nine cells with '|'. The empty checkbox column gives the leading '|', and
            // "-" in the seventh cell means no calculation is chosen.
            return string.Join("|", Row(Form, SystemName).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        }

        static string[] Names(frmCamModeller Form, bool OnlyChecked)
        {
            return Form.lvDims.Items.Cast<ListViewItem>().Where(i => i.Checked || !OnlyChecked)
                .Select(i => i.SubItems[clsDimListView.LIST_COL_SYSTEM_NAME].Text).ToArray();
        }

        [Fact]
        public void Listing_WritesTheCellsOfEachKindAndLeavesOutAngularAndUnknownFeatures()
        {
            using (frmCamModeller Form = OpenWindow())
            {
                // Eleven rows are listed while ShowAllDims is on.
                Assert.Equal(new[] { "ExtrudedProtrusion_1", "ExtrudedCutout_1", "Round_1", "Chamfer_1", "Face_1", "Rib_1",
                                     "Skizze1", "Skizze2", "Lip_1", "Thicken_1", "WebNetwork_1" }, Names(Form, false));

                Assert.Equal("|Länge|20.00|H7|0.02|0.00|-||ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));
                Assert.Equal("|Bohrung|12.00||0.10|-0.10|-||ExtrudedCutout_1", Cells(Form, "ExtrudedCutout_1"));
                Assert.Equal("|Radius|5.00||||-||Round_1", Cells(Form, "Round_1"));
                Assert.Equal("|Fase|2.00||||-||Chamfer_1", Cells(Form, "Chamfer_1"));
                Assert.Equal("|Abstand|45.50||||-||Face_1", Cells(Form, "Face_1"));
                Assert.Equal("|Rippe|8.00||0.05|-0.05|-||Rib_1", Cells(Form, "Rib_1"));
                Assert.Equal("|Höhe|7.00||||-||Skizze1", Cells(Form, "Skizze1"));
                // Hanging and invalid rows show these texts in the value cell, which are the texts
                // ToolBase.DoCalculate skips, and they leave the calculation cell empty.
                Assert.Equal("|Breite|Abgehängt||0.20|-0.20|||Skizze2", Cells(Form, "Skizze2"));
                Assert.Equal("|Lippe|Ein Ende abgehängt||||||Lip_1", Cells(Form, "Lip_1"));
                // Thicken_1's upper deviation is below its lower one, so TolError is set and the
                // deviation cells show "?".
                Assert.Equal("|Wand|Ungültige Toleranz||?|?|||Thicken_1", Cells(Form, "Thicken_1"));
                Assert.Equal("|Steg|6.00||||-||WebNetwork_1", Cells(Form, "WebNetwork_1"));

                // The text colour marks the kind of row: fit class, plain, hanging, invalid
                // tolerance.
                Assert.Equal(Color.DarkBlue, Row(Form, "ExtrudedProtrusion_1").ForeColor);
                Assert.Equal(Color.Blue, Row(Form, "Round_1").ForeColor);
                Assert.Equal(Color.Brown, Row(Form, "Skizze2").ForeColor);
                Assert.Equal(Color.Red, Row(Form, "Thicken_1").ForeColor);

                // Without ShowAllDims only rows with a class, a tolerance or a user's class stay.
                Form.chkShowAllDims.Checked = false;
                // Unchecking runs the handler, which reads the part again, so the list shrinks
                // from eleven rows to six at once.
                Assert.Equal(new[] { "ExtrudedProtrusion_1", "ExtrudedCutout_1", "Rib_1", "Skizze2", "Thicken_1", "WebNetwork_1" },
                             Names(Form, false));
            }
        }

        [Fact]
        public void Filter_ChecksMatchingRowsButNeverHangingOrInvalidOnes()
        {
            using (frmCamModeller Form = OpenWindow())
            {
                // Filter index 1 checks only the row with a fit class and gives it a SkyBlue
                // background.
                Form.cbFilter.SelectedIndex = 1;
                Assert.Equal(new[] { "ExtrudedProtrusion_1" }, Names(Form, true));
                Assert.Equal(Color.SkyBlue, Row(Form, "ExtrudedProtrusion_1").BackColor);

                Form.cbFilter.SelectedIndex = 2;
                // Skizze2 has deviations but hangs, and Thicken_1 is invalid, so neither is
                // checked.
                Assert.Equal(new[] { "ExtrudedCutout_1", "Rib_1" }, Names(Form, true));

                Form.cbFilter.SelectedIndex = 3;
                Assert.Equal(new[] { "ExtrudedProtrusion_1", "ExtrudedCutout_1", "Rib_1" }, Names(Form, true));

                Form.cbFilter.SelectedIndex = 0;
                Assert.Empty(Names(Form, true));
            }
        }

        [Fact]
        public void Calculation_GivesTheLimitSizesInTheCurrentCulture()
        {
            // The culture is set before the window opens, because the cells are formatted when the
            // part is read.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // A fresh UserOptions stores three tolerance decimals, which the window then reads,
            // giving 0,021 instead of 0,02.
            new UserOptions().DimToleranceDecimals = 3;

            using (frmCamModeller Form = OpenWindow())
            {
                Assert.Equal("|Länge|20,00|H7|0,021|0,000|-||ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));

                Form.cbCalculation.SelectedIndex = 1;
                // Höchstmaß is value plus upper deviation: 20 + 0.021 = 20.021, shown with four
                // decimals as 20,0210.
                Assert.Equal("|Länge|20,00|H7|0,021|0,000|Höchstmaß|20,0210|ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));

                Form.cbCalculation.SelectedIndex = 2;
                // Mittenmaß adds the mean of both deviations: 20 + (0.021 + 0) / 2 = 20.0105.
                Assert.Equal("|Länge|20,00|H7|0,021|0,000|Mittenmaß|20,0105|ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));

                Form.cbCalculation.SelectedIndex = 3;
                // Mindestmaß adds the lower deviation: 20 + 0 = 20,0000.
                Assert.Equal("|Länge|20,00|H7|0,021|0,000|Mindestmaß|20,0000|ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));

                // Rows without a tolerance, hanging rows and invalid tolerances are not calculated.
                Assert.Equal("|Radius|5,00||||-||Round_1", Cells(Form, "Round_1"));
                Assert.Equal("|Breite|Abgehängt||0,200|-0,200|||Skizze2", Cells(Form, "Skizze2"));
                Assert.Equal("|Wand|Ungültige Toleranz||?|?|||Thicken_1", Cells(Form, "Thicken_1"));

                Form.cbCalculation.SelectedIndex = 0;
                // Index 0 puts "-" back and clears the result.
                Assert.Equal("|Länge|20,00|H7|0,021|0,000|-||ExtrudedProtrusion_1", Cells(Form, "ExtrudedProtrusion_1"));
            }
        }

        [Fact]
        public void Settings_ChangedInOneWindowAreFoundByTheNext()
        {
            using (frmCamModeller Form = OpenWindow())
            {
                // The filter and ShowAllDims are stored by their handlers, the column width by
                // ColumnWidthChanged, and the bounds by OnFormClosing during Close.
                Form.cbFilter.SelectedIndex = 2;
                Form.chkShowAllDims.Checked = false;
                Form.lvDims.Columns[3].Width = 80;
                Form.SetBounds(10, 20, 700, 500);
                Form.Close();
            }

            using (frmCamModeller Form = OpenWindow())
            {
                Assert.Equal(2, Form.cbFilter.SelectedIndex);
                Assert.False(Form.chkShowAllDims.Checked);
                Assert.Equal(80, Form.lvDims.Columns[3].Width);
                Assert.Equal(new Rectangle(10, 20, 700, 500), Form.Bounds);
                Assert.Equal(new[] { "ExtrudedCutout_1", "Rib_1" }, Names(Form, true));
                // Six rows, not eleven, because ShowAllDims was stored as off.
                Assert.Equal(6, Form.lvDims.Items.Count);
            }
        }

        [Fact]
        public void Settings_BrokenFileIsRebuiltWithDefaultsAndDimFilterIsClamped()
        {
            UserOptions Options = new UserOptions();
            // Storing 2 first makes the file exist with a value other than the default, so reading
            // 0 afterwards shows that 7 was not kept.
            Options.DimFilter = 2;
            Options.DimFilter = 7;
            Assert.Equal(0, new UserOptions().DimFilter);

            // Exactly one settings file must exist anywhere under this test's folder.
            string FileName = Directory.GetFiles(_ConfigFolder, "CamMod.xml", SearchOption.AllDirectories).Single();
            File.WriteAllText(FileName, "<Config><Top>5</Top><Width>breit</Width></Config>");
            Options = new UserOptions();
            // The readable Top of 5 is lost as well: one unreadable entry makes the file count as
            // broken, and all values come back as defaults.
            Assert.Equal(0, Options.Top);
            Assert.Equal(650, Options.Width);

            File.WriteAllText(FileName, "kein XML");
            Assert.Equal(650, new UserOptions().Width);
            // A file that is no XML at all is rewritten with the defaults.
            Assert.Contains("<Width>650</Width>", File.ReadAllText(FileName));
        }
    }
}
