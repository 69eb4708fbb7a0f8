/*
 * Fills and manages a list view of a part's dimensions with their tolerances and calculated limit
 * values. FillDimInfoToList walks a DimDictionay and builds one row per dimension through
 * ReadTolerance. ReadTolerance colours the row by dimension status and source feature, adds
 * sub-items in the fixed LIST_COL order, and decides whether the row is added. FilterLines checks
 * and highlights rows by whether they carry a class, a tolerance or both. RechneAlle and
 * RechneCell write a value computed from base and tolerance into the calculation and result
 * columns. A units-of-measure object from the active part document is cached in UOM for these
 * conversions and released in the finalizer.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Qios.DevSuite.Components;

namespace PBU_Tool_CamModeller
{
    internal class clsDimListView
    {
        /// <summary>
        /// Chooses which rows FilterLines checks. All three filters need both tolerance columns
        /// filled; FilterClass also needs a class text, FilterTol needs an empty class, and
        /// FilterClassAndTol accepts either.
        /// </summary>
        public enum FilterOptionConstants
        {
            NoFilter = 0,
            FilterClass = 1,
            FilterTol = 2,
            FilterClassAndTol = 3,
        }

        /// <summary>
        /// Result of GetFeatureName. NoFeature means the system name has no underscore, FeatureOK
        /// means a listed feature prefix, and FeatureSkip means any other prefix; ReadTolerance
        /// drops FeatureSkip rows.
        /// </summary>
        private enum ListFeature
        {
            NoFeature = 0,
            FeatureOK = 1,
            FeatureSkip = 2
        }

        /// <summary>
        /// Sub-item indices. The item's own text is sub-item 0, the image column, so ReadTolerance
        /// must add the remaining sub-items in exactly this order from 1 to 8.
        /// </summary>
        public const int LIST_COL_IMAGE = 0;
        public const int LIST_COL_DIM_NAME = 1;
        public const int LIST_COL_VALUE = 2;
        public const int LIST_COL_CLASS = 3;
        public const int LIST_COL_UPPER_TOL = 4;
        public const int LIST_COL_LOWER_TOL = 5;
        public const int LIST_COL_CALCULATION = 6;
        public const int LIST_COL_RESULT_VALUE = 7;
        public const int LIST_COL_SYSTEM_NAME = 8;

        public int LinesCount
        {
            get
            {
                if (_ListView == null) return 0;
                return _ListView.Items.Count;
            }
        }

        /// <summary>
        /// When true, ReadTolerance also lists dimensions that have no class or tolerance.
        /// </summary>
        bool _ShowAllDims = true;

        ListViewNF _ListView;

        internal ListViewNF ListView
        {
            get { return _ListView; }
            set { _ListView = value; }
        }

        /// <summary>
        /// Fetched from the active part document on the first fill and reused afterwards; it stays
        /// null until a fill succeeds in getting it, and RechneCell passes it to the length
        /// conversions.
        /// </summary>
        SolidEdgeFramework_PBU.UnitsOfMeasure UOM;

        int _ProcessOption;

        internal int ProcessOption
        {
            get { return _ProcessOption; }
            set
            {
                // Values outside 0 to 2 are stored as 0 rather than rejected.
                if (value > 2 || value < 0)
                {
                    _ProcessOption = 0;
                    return;
                }
                _ProcessOption = value;
            }
        }

        internal bool ShowAllDims
        {
            get { return _ShowAllDims; }
            set { _ShowAllDims = value; }
        }

        FilterOptionConstants _FilterOption;

        internal FilterOptionConstants FilterOption
        {
            get { return _FilterOption; }
            set
            {
                // An enum variable can hold any int through a cast, so values outside NoFilter to
                // FilterClassAndTol are reset to NoFilter.
                if (value <= FilterOptionConstants.FilterClassAndTol && value >= FilterOptionConstants.NoFilter)
                {
                    _FilterOption = value;
                    return;
                }
                _FilterOption = FilterOptionConstants.NoFilter;
            }
        }


        #region CamModConstruction
        //Constructor
        public clsDimListView()
        {
        }

        //Destructor 
        ~clsDimListView()
        {
            // Passes the cached UOM to ToolBase.ReleaseCOM when the instance is finalized.
            ToolBase.ReleaseCOM(UOM);
        }  
        #endregion
        
        /// <summary>
        /// Returns at the first checked row and false for an empty list; _ListView must be set
        /// beforehand.
        /// </summary>
        internal bool IsAnyListItemChecked()
        {
            foreach (ListViewItem i in _ListView.Items)
            {
                if (i.Checked)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes all rows and resets the name column's alignment; Application.DoEvents lets the
        /// control repaint at once. Any exception, for example from a missing list view or too few
        /// columns, is swallowed.
        /// </summary>
        internal void ClearList()
        {
            try
            {
                _ListView.Items.Clear();
                _ListView.Columns[LIST_COL_DIM_NAME].TextAlign = HorizontalAlignment.Left;
                Application.DoEvents();
            }
            catch{}
        }
        
        /// <summary>
        /// Appends rows without clearing the list, so callers clear it first to avoid duplicates.
        /// DimList supplies the display settings, and _ShowAllDims decides whether plain dimensions
        /// are listed.
        /// </summary>
        internal void FillDimInfoToList(DimDictionay DimList, SolidEdgeFramework_PBU.Application SEAppl)
        {
            ListViewItem SeLviItem = null;

            try
            {
                // 2012-08-17 Abgehängte Maße werden jetzt auch im regulären Modus aufgelistet
                if (UOM == null)
                {
                    // The cast throws if the active document is not a part document; the empty
                    // catch leaves UOM null, and the rows are still filled.
                    SolidEdgePart_PBU.PartDocument PD = (SolidEdgePart_PBU.PartDocument)SEAppl.ActiveDocument;
                    UOM = PD.UnitsOfMeasure;
                    PD = null;
                }
            }
            catch { }

            // BeginUpdate and EndUpdate suppress repaints while rows are added. A failing row is
            // skipped by the inner catch, so EndUpdate is still reached.
            ListView.BeginUpdate();
            foreach (SECompDimTolInfo DimInfo in DimList.Values)
            {
                try
                {
                    SeLviItem = new ListViewItem("");
                    SeLviItem.ImageIndex = GetDimTypeIconIndex(DimInfo);

                    // Only rows that ReadTolerance accepts are added; a rejected item, even with
                    // some sub-items already filled, is discarded.
                    if(ReadTolerance( DimInfo, SeLviItem, _ShowAllDims, DimList.DecimalsValue, DimList.DecimalsTolerance , DimList.ShowValueUnits))
                        ListView.Items.Add(SeLviItem);
                }
                catch
                {
                }
            }
            ListView.EndUpdate();
        }

        /// <summary>
        /// Sets the check state and colour of every row from _FilterOption: matching rows become
        /// checked and sky blue, all others unchecked and white. With NoFilter nothing matches, so
        /// every row is cleared. For example, a row with a class text and both tolerances passes
        /// FilterClass and FilterClassAndTol but not FilterTol.
        /// </summary>
        internal void FilterLines(bool ShowOnlyFiltered)
        {
            foreach (ListViewItem i in _ListView.Items)
            {
                bool FilterIsTrue = false;

                switch (_FilterOption)
                {
                    case FilterOptionConstants.FilterClass:
                        // Each filter also requires ToolBase.DoCalculate to accept the row.
                        if (i.SubItems[LIST_COL_CLASS].Text != string.Empty &&
                            i.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &&
                            i.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty &&
                            ToolBase.DoCalculate(i))
                        {
                            FilterIsTrue = true;
                        }
                        break;

                    case FilterOptionConstants.FilterTol:
                        if (i.SubItems[LIST_COL_CLASS].Text == string.Empty &&
                            i.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &&
                            i.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty &&
                            ToolBase.DoCalculate(i))
                        {
                            FilterIsTrue = true;
                        }
                        break;

                    case FilterOptionConstants.FilterClassAndTol:
                        if (i.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &&
                        i.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty &&
                        ToolBase.DoCalculate(i))
                        {
                            FilterIsTrue = true;
                        }
                        break;

                    default:
                        break;

                }

                if (FilterIsTrue)
                {
                    i.BackColor = System.Drawing.Color.SkyBlue;
                    i.Checked = true;
                }
                else
                {
                    i.BackColor = System.Drawing.Color.White;
                    i.Checked = false;
                }
            }
        }

        /// <summary>
        /// Recomputes every row with the same option. The first exception that reaches here shows a
        /// message box and ends the loop, so later rows keep their old results.
        /// </summary>
        internal void RechneAlle(int CalculationOption, int DecimalsValue, bool ShowValueUnits)
        {
            try
            { 
                foreach (ListViewItem i in _ListView.Items)
                {
                    RechneCell(i, CalculationOption, DecimalsValue, ShowValueUnits);
                }
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Console.WriteLine(Ex.ToString());
            }
        }

        /// <summary>
        /// Parses the base value through UOM and scales it by 1000, then adds tolerances read as
        /// plain numbers and scales the sum back by 1000 before formatting. Tolerance numbers
        /// therefore count as thousandths of the converted base. Example: base 0.05, upper 0.2,
        /// option 1 gives 50 + 0.2 = 50.2, formatted from 0.0502.
        /// </summary>
        internal void RechneCell(ListViewItem LvItem, int CalcuationOption, int DecimalsValue, bool ShowValueUnits)
        {
            double _BasisWert;
            double _UpperTol = 0;
            double _LowerTol = 0;

            try
            {
                _BasisWert = DimDictionay.ConvertLegthToDouble(UOM, LvItem.SubItems[LIST_COL_VALUE].Text) * 1000;
            }
            catch
            {
                // An unreadable base value skips the row, so no result shows the tolerance alone.
                return;
            }

            // A question mark is the marker ReadTolerance writes for an invalid tolerance, so such
            // rows get no calculated value.
            if (LvItem.SubItems[LIST_COL_UPPER_TOL].Text == "?" ||
                LvItem.SubItems[LIST_COL_LOWER_TOL].Text == "?")
            {
                return;
            }

            if (LvItem.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty)
            {
                try
                {
                    _UpperTol = System.Convert.ToDouble(LvItem.SubItems[LIST_COL_UPPER_TOL].Text);
                }
                catch { }
            }

            if (LvItem.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty)
            {
                try
                {
                    _LowerTol = System.Convert.ToDouble(LvItem.SubItems[LIST_COL_LOWER_TOL].Text);
                }
                catch { }
            }

            // Option 0 shows a dash and clears the result. Options 1 to 3 write base plus upper,
            // base plus the mean of both tolerances, or base plus lower, each only when both
            // tolerance texts are present. Other options, or rows that ToolBase.DoCalculate
            // rejects, leave the row unchanged.
            if (ToolBase.DoCalculate(LvItem))
            {
                switch (CalcuationOption)
                {
                    case 0:
                        LvItem.SubItems[LIST_COL_CALCULATION].Text = "-";
                        LvItem.SubItems[LIST_COL_RESULT_VALUE].Text = "";
                        break;

                    case 1:
                        // Single & evaluates both comparisons; for these bool operands the result
                        // equals that of &&.
                        if (LvItem.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &
                            LvItem.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty)
                        {
                            LvItem.SubItems[LIST_COL_CALCULATION].Text = "Höchstmaß";
                            double _calc = _BasisWert + _UpperTol;
                            LvItem.SubItems[LIST_COL_RESULT_VALUE].Text = DimDictionay.ConvertDoubleToLength(UOM, _calc / 1000, DecimalsValue, ShowValueUnits);
                        }
                        break;

                    case 2:
                        if (LvItem.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &
                            LvItem.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty )
                        {
                            LvItem.SubItems[LIST_COL_CALCULATION].Text = "Mittenmaß";
                            // Example: upper 0.1 and lower -0.05 give a mean of 0.025, which is
                            // added to the scaled base.
                            double _calc = _BasisWert + ((_UpperTol + _LowerTol) / 2);
                            LvItem.SubItems[LIST_COL_RESULT_VALUE].Text = DimDictionay.ConvertDoubleToLength(UOM, _calc / 1000, DecimalsValue, ShowValueUnits);
                        }
                        break;

                    case 3:
                        if (LvItem.SubItems[LIST_COL_UPPER_TOL].Text != string.Empty &
                            LvItem.SubItems[LIST_COL_LOWER_TOL].Text != string.Empty)
                        {
                            LvItem.SubItems[LIST_COL_CALCULATION].Text = "Mindestmaß";
                            double _calc = _BasisWert + _LowerTol;
                            LvItem.SubItems[LIST_COL_RESULT_VALUE].Text = DimDictionay.ConvertDoubleToLength(UOM, _calc / 1000, DecimalsValue, ShowValueUnits);
                        }
                        break;

                    default:
                        break;
                }
            }
        }
        #region DimensionEvaluation
        /// <summary>
        /// Decides whether a dimension gets a row and fills that row. Angular dimensions never do;
        /// others need ShowAllDimensions or a class, tolerance or user-defined class, and must not
        /// come from a skipped feature. The status then sets colour, font and the value column. The
        /// class, tolerances, two empty calculation slots and the system name follow in column
        /// order. The decimals and units parameters are passed in but not read here.
        /// </summary>
        private bool ReadTolerance(SECompDimTolInfo DimInfo, ListViewItem LvItem, bool ShowAllDimensions, int DecimalsValue, int DecimalsTolerance, bool ShowValueUnits)
        {
            bool ReturnVal = false;

            try
            {
                if (DimInfo.IsAngular) return false;

                // Example: with ShowAllDimensions false, a dimension without class, tolerance or
                // user-defined class returns false here before any sub-item is added.
                ReturnVal = (ShowAllDimensions || DimInfo.HasClass || DimInfo.HasTolerance || DimInfo.HasUserDefinedClass);
                if (!ReturnVal) return false;
                
                ListFeature curF = GetFeatureName(DimInfo.SystemName);
                
                // Sets a base colour by origin: dark blue for listed features, green for names
                // without a feature prefix. The status branches below may override it.
                switch (curF)
	            {
                    case ListFeature.FeatureOK:
                        LvItem.ForeColor = System.Drawing.Color.DarkBlue;
                        break;

                    case ListFeature.NoFeature:
                        LvItem.ForeColor = System.Drawing.Color.Green;
                        break;
                    
                    default:
                        return false;
	            }

                // An invalid tolerance overrides all status styling: red, underlined and a fixed
                // message in the value column. The tolerance columns later get question marks, so
                // RechneCell skips the row.
                if (DimInfo.TolError)
                {
                    LvItem.ForeColor = System.Drawing.Color.Red;
                    LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Underline);
                    LvItem.SubItems.Add(DimInfo.DisplayName);
                    LvItem.SubItems.Add("Ungültige Toleranz");
                }
                else
                {
                    switch (DimInfo.DimStatus)
                    {
                        // Driven dimensions are bold when they carry a tolerance or class and blue
                        // otherwise. curF is always FeatureOK or NoFeature here, because
                        // FeatureSkip has already returned.
                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igDimDriven:
                            if (curF == ListFeature.FeatureOK || curF == ListFeature.NoFeature)
                            {
                                if (DimInfo.HasTolerance || DimInfo.HasClass)
                                {
                                    LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Bold);
                                }
                                else
                                {
                                    LvItem.ForeColor = System.Drawing.Color.Blue;
                                }
                                LvItem.SubItems.Add(DimInfo.DisplayName);
                                LvItem.SubItems.Add(DimInfo.DimValueDisplayed);
                                ReturnVal = true;
                            }
                            break;

                        // Independent and reference dimensions are always accepted and shown in
                        // blue.
                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igDimIndependent:
                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igReferenceDim:
                            LvItem.SubItems.Add(DimInfo.DisplayName);
                            LvItem.ForeColor = System.Drawing.Color.Blue;
                            ReturnVal = true;
                            LvItem.SubItems.Add(DimInfo.DimValueDisplayed);
                            break;

                        // Suppressed dimensions are accepted only when a displayed value exists:
                        // feature dimensions are bold, others brown and underlined. An empty value
                        // leaves ReturnVal false, so the row is dropped.
                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igDimSuppressed:
                            ReturnVal = false;
                            if (curF == ListFeature.FeatureOK)
                            {
                                if (DimInfo.DimValueDisplayed != "")
                                {
                                    LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Bold);
                                    LvItem.SubItems.Add(DimInfo.DisplayName);
                                    LvItem.SubItems.Add(DimInfo.DimValueDisplayed);
                                    ReturnVal = true;
                                }
                            }
                            else
                            {
                                if (DimInfo.DimValueDisplayed != "")
                                {
                                    LvItem.ForeColor = System.Drawing.Color.Brown;
                                    LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Underline);
                                    LvItem.SubItems.Add(DimInfo.DisplayName);
                                    LvItem.SubItems.Add(DimInfo.DimValueDisplayed);
                                    ReturnVal = true;
                                }
                            }
                            break;

                        // Hanging and one-end-hanging dimensions are always accepted; they show
                        // brown, underlined, with a fixed status text in place of a value.
                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igDimHanging:
                            LvItem.ForeColor = System.Drawing.Color.Brown;
                            LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Underline);
                            LvItem.SubItems.Add(DimInfo.DisplayName);
                            LvItem.SubItems.Add("Abgehängt");
                            ReturnVal = true;
                            break;

                        case SolidEdgeFrameworkSupport_PBU.DimStatusConstants.igDimOneEndHanging:
                            LvItem.ForeColor = System.Drawing.Color.Brown;
                            LvItem.Font = new System.Drawing.Font(LvItem.Font, System.Drawing.FontStyle.Underline);
                            LvItem.SubItems.Add(DimInfo.DisplayName);
                            LvItem.SubItems.Add("Ein Ende abgehängt");
                            ReturnVal = true;
                            break;

                        // Any other status gives no row.
                        default:
                            return false;
                    }
                }
                // Columns 3 to 5 hold the class and both tolerance texts when present, and empty
                // strings otherwise; FilterLines and RechneCell read empty text as no tolerance.
                if (!DimInfo.TolError)
                {
                    if (DimInfo.HasClass || DimInfo.HasTolerance)
                    {
                        LvItem.SubItems.Add(DimInfo.Class);

                        LvItem.SubItems.Add(DimInfo.UpperTolString);
                        LvItem.SubItems.Add(DimInfo.LowerTolString);
                    }
                    else
                    {
                        LvItem.SubItems.Add("");
                        LvItem.SubItems.Add("");
                        LvItem.SubItems.Add("");
                    }
                }
                else
                {
                    LvItem.SubItems.Add(DimInfo.Class);
                    LvItem.SubItems.Add("?");
                    LvItem.SubItems.Add("?");
                }
                // Columns 6 and 7 start empty for RechneCell to fill; column 8 keeps the system
                // name.
                LvItem.SubItems.Add("");
                LvItem.SubItems.Add("");
                LvItem.SubItems.Add(DimInfo.SystemName);

                return ReturnVal;
            }
            catch (Exception ex)
            {
                // Any failure shows the exception and drops the row.
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Uses the text before the first underscore as the feature type, compared in lower case.
        /// Example: Round_3 gives FeatureOK, Revolved_1 gives FeatureSkip, and a name without an
        /// underscore gives NoFeature.
        /// </summary>
        private ListFeature GetFeatureName(string DimSystemName)
        {
            string[] SplitName = DimSystemName.Split('_');
            
            if (SplitName.Length > 1)
            {
                switch (SplitName[0].ToLower())
                {
                    case "extrudedprotrusion":
                    case "extrudedcutout":
                    case "round":
                    case "chamfer":
                    case "thinwall":
                    case "thicken":
                    case "rib":
                    case "webnetwork":
                    case "lip":
                    case "mountingboss":
                    case "face":
                        return ListFeature.FeatureOK;

                    default:
                        return ListFeature.FeatureSkip;
                }
            }
            else
            {
                return ListFeature.NoFeature;
            }
        }

        /// <summary>
        /// Maps the dimension type to an image-list index: 1 for two-point linear, 2 for circular
        /// or diameter, 3 for one-point linear, and 0 for angular and any other type.
        /// </summary>
        private int GetDimTypeIconIndex(SECompDimTolInfo DimInfo)
        {
            int IconIndex;

            switch (DimInfo.DimType)
            {
                case SolidEdgeFrameworkSupport_PBU.DimTypeConstants.igOnePointLinear:
                    IconIndex = 3;
                    break;

                case SolidEdgeFrameworkSupport_PBU.DimTypeConstants.igAngular:
                    IconIndex = 0;
                    break;

                case SolidEdgeFrameworkSupport_PBU.DimTypeConstants.igCircular:
                    IconIndex = 2;
                    break;

                case SolidEdgeFrameworkSupport_PBU.DimTypeConstants.igDiameter:
                    IconIndex = 2;
                    break;

                case SolidEdgeFrameworkSupport_PBU.DimTypeConstants.igTwoPointLinear:
                    IconIndex = 1;
                    break;

                default:
                    IconIndex = 0;
                    break;
            }

            return IconIndex;
        }

        /// <summary>
        /// Maps indices 0 to 8 to the round-up-at-1 to round-up-at-9 constants; any other index
        /// falls back to round-up-at-4.
        /// </summary>
        private SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants GetSERoundValue(int RoundIndex)
        {
            switch (RoundIndex)
            {
                case 0:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt1;
                case 1:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt2;
                case 2:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt3;
                case 3:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt4;
                case 4:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt5;
                case 5:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt6;
                case 6:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt7;
                case 7:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt8;
                case 8:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt9;
                default:
                    return SolidEdgeFrameworkSupport_PBU.DimDecimalRoundOffTypeConstants.igRoundUpAt4;
            }
        }

        
        #endregion

    }//cls
}
