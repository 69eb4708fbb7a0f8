/*
 * Lists the active part's dimensions in a nine-column checked list view and keeps the window's
 * settings in UserOptions. The constructor builds the controls, gives the list view to
 * clsDimListView and copies the stored filter and ShowAllDims into it. OnLoad then calls ReadPart,
 * which builds a DimDictionay, clears and fills the list, applies the filter and calculates. The
 * handlers write each change back to _Options and then refilter, recalculate or read the part
 * again. Handlers are attached only at the end of the constructor, so setting the stored values
 * there runs none of them before the list is filled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PBU_Tool_CamModeller
{
    /// <summary>
    /// The tool's window, which the host creates with its Application. On opening it lists the
    /// dimensions of the active part, marks them by the stored filter and fills the calculation
    /// columns. Position, size, column widths, filter and ShowAllDims come from UserOptions and are
    /// written back when they change.
    /// </summary>
    public class frmCamModeller : Form
    {
        SolidEdgeFramework_PBU.Application _SEAppl;
        UserOptions _Options = new UserOptions();
        clsDimListView _DimListView = new clsDimListView();

        internal ListViewNF lvDims = new ListViewNF();
        internal ComboBox cbFilter = new ComboBox();
        internal ComboBox cbCalculation = new ComboBox();
        internal CheckBox chkShowAllDims = new CheckBox();
        internal Button btnRead = new Button();

        public frmCamModeller(SolidEdgeFramework_PBU.Application SEAppl)
        {
            _SEAppl = SEAppl;

            this.Text = "CamModeller";
            // Without Manual placement Windows would choose the location itself and the stored
            // Left and Top would be ignored.
            this.StartPosition = FormStartPosition.Manual;
            this.SetBounds(_Options.Left, _Options.Top, _Options.Width, _Options.Height);

            // Columns in the order of the LIST_COL_* constants; only columns 0 to 7 keep a width.
            string[] Titles = { "", "Name", "Wert", "Klasse", "Obere Tol.", "Untere Tol.", "Berechnung", "Ergebnis", "Systemname" };
            // The ninth column, the system name, always gets 150 and is never stored, since the
            // width handler only knows columns 0 to 7.
            int[] Widths = { _Options.ColWidth0, _Options.ColWidth1, _Options.ColWidth2, _Options.ColWidth3,
                             _Options.ColWidth4, _Options.ColWidth5, _Options.ColWidth6, _Options.ColWidth7, 150 };
            for (int i = 0; i < Titles.Length; i++)
            {
                lvDims.Columns.Add(Titles[i], Widths[i]);
            }
            lvDims.View = View.Details;
            lvDims.CheckBoxes = true;
            lvDims.FullRowSelect = true;
            lvDims.Dock = DockStyle.Fill;

            _DimListView.ListView = lvDims;
            _DimListView.ShowAllDims = _Options.ShowAllDims;
            // The filter combo's item index is both the stored value and the enum value, so its
            // items must stay in the enum's order.
            _DimListView.FilterOption = (clsDimListView.FilterOptionConstants)_Options.DimFilter;

            cbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFilter.Width = 150;
            cbFilter.Items.AddRange(new object[] { "Kein Filter", "Klasse", "Toleranz", "Klasse und Toleranz" });
            // This does not refilter, because the handler is attached later and the list is still
            // empty here.
            cbFilter.SelectedIndex = _Options.DimFilter;

            cbCalculation.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCalculation.Width = 150;
            cbCalculation.Items.AddRange(new object[] { "Keine Berechnung", "Höchstmaß", "Mittenmaß", "Mindestmaß" });
            // The calculation choice is not stored: every window starts with index 0, "Keine
            // Berechnung".
            cbCalculation.SelectedIndex = 0;

            chkShowAllDims.Text = "Alle Maße";
            chkShowAllDims.AutoSize = true;
            chkShowAllDims.Checked = _Options.ShowAllDims;

            btnRead.Text = "Neu einlesen";
            btnRead.AutoSize = true;

            FlowLayoutPanel pnlTop = new FlowLayoutPanel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.AutoSize = true;
            pnlTop.Controls.AddRange(new Control[] { cbFilter, cbCalculation, chkShowAllDims, btnRead });

            this.Controls.Add(lvDims);
            this.Controls.Add(pnlTop);

            lvDims.ColumnWidthChanged += lvDims_ColumnWidthChanged;
            cbFilter.SelectedIndexChanged += cbFilter_SelectedIndexChanged;
            cbCalculation.SelectedIndexChanged += cbCalculation_SelectedIndexChanged;
            chkShowAllDims.CheckedChanged += chkShowAllDims_CheckedChanged;
            btnRead.Click += btnRead_Click;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The rows are read when the window is first shown, not in the constructor, so a
            // created but never shown window reads nothing.
            ReadPart();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // When the window is maximized or minimized, RestoreBounds gives its normal size and
            // place, so the next window opens in normal state rather than at the minimized
            // position.
            Rectangle FormBounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
            _Options.Top = FormBounds.Top;
            _Options.Left = FormBounds.Left;
            _Options.Width = FormBounds.Width;
            _Options.Height = FormBounds.Height;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Lists the active part anew, marks the rows by the filter and calculates them.
        /// </summary>
        private void ReadPart()
        {
            // Decimals and ShowUnits are read from _Options on every call, so each re-read uses
            // the current settings.
            DimDictionay DimList = new DimDictionay(_SEAppl, _Options.DimValueDecimals, _Options.DimToleranceDecimals, _Options.ShowUnits);

            // The list is cleared before filling, so a re-read replaces the rows instead of adding
            // to them.
            _DimListView.ClearList();
            _DimListView.FillDimInfoToList(DimList, _SEAppl);
            _DimListView.FilterLines(false);
            // The combo's current index is passed, so a re-read keeps the calculation the user
            // chose.
            _DimListView.RechneAlle(cbCalculation.SelectedIndex, _Options.ResultDecimals, _Options.ShowUnits);
        }

        private void cbFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            _Options.DimFilter = cbFilter.SelectedIndex;
            _DimListView.FilterOption = (clsDimListView.FilterOptionConstants)_Options.DimFilter;
            // A new filter only re-marks the rows already listed; the part is not read again.
            _DimListView.FilterLines(false);
        }

        private void cbCalculation_SelectedIndexChanged(object sender, EventArgs e)
        {
            _DimListView.RechneAlle(cbCalculation.SelectedIndex, _Options.ResultDecimals, _Options.ShowUnits);
        }

        private void chkShowAllDims_CheckedChanged(object sender, EventArgs e)
        {
            _Options.ShowAllDims = chkShowAllDims.Checked;
            _DimListView.ShowAllDims = chkShowAllDims.Checked;
            // ShowAllDims changes which rows are listed at all, so the part is read again instead
            // of refiltered.
            ReadPart();
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            ReadPart();
        }

        private void lvDims_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            int ColumnWidth = lvDims.Columns[e.ColumnIndex].Width;

            // Column 8 has no case, so its width is never stored.
            switch (e.ColumnIndex)
            {
                case 0: _Options.ColWidth0 = ColumnWidth; break;
                case 1: _Options.ColWidth1 = ColumnWidth; break;
                case 2: _Options.ColWidth2 = ColumnWidth; break;
                case 3: _Options.ColWidth3 = ColumnWidth; break;
                case 4: _Options.ColWidth4 = ColumnWidth; break;
                case 5: _Options.ColWidth5 = ColumnWidth; break;
                case 6: _Options.ColWidth6 = ColumnWidth; break;
                case 7: _Options.ColWidth7 = ColumnWidth; break;
            }
        }
    }
}
