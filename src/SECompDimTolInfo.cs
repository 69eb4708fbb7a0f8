using SolidEdgeFrameworkSupport_PBU;

namespace PBU_Tool_CamModeller
{
    /// <summary>
    /// One dimension as the list shows it. The deviations are shown in the document's unit without
    /// the unit text, so that RechneCell can read them back as plain numbers.
    /// </summary>
    internal class SECompDimTolInfo
    {
        public SECompDimTolInfo(Dimension Dim, SolidEdgeFramework_PBU.UnitsOfMeasure UOM, int DecimalsValue, int DecimalsTolerance, bool ShowValueUnits)
        {
            DisplayName = Dim.DisplayName;
            SystemName = Dim.SystemName;
            DimStatus = Dim.StatusOfDimension;
            DimType = Dim.DimensionType;
            DimValueDisplayed = DimDictionay.ConvertDoubleToLength(UOM, Dim.Value, DecimalsValue, ShowValueUnits);
            Class = Dim.Class ?? "";

            // A class with deviations is a fit class; deviations without a class are a plain
            // tolerance; a class without deviations in the model was defined by the user.
            HasClass = Class != "" && Dim.IsToleranced;
            HasTolerance = Class == "" && Dim.IsToleranced;
            HasUserDefinedClass = Class != "" && !Dim.IsToleranced;
            TolError = Dim.IsToleranced && Dim.UpperTolerance < Dim.LowerTolerance;

            if (Dim.IsToleranced)
            {
                UpperTolString = DimDictionay.ConvertDoubleToLength(UOM, Dim.UpperTolerance, DecimalsTolerance, false);
                LowerTolString = DimDictionay.ConvertDoubleToLength(UOM, Dim.LowerTolerance, DecimalsTolerance, false);
            }
            else
            {
                UpperTolString = "";
                LowerTolString = "";
            }
        }

        public string DisplayName { get; private set; }
        public string SystemName { get; private set; }
        public DimStatusConstants DimStatus { get; private set; }
        public DimTypeConstants DimType { get; private set; }
        public string DimValueDisplayed { get; private set; }
        public string Class { get; private set; }
        public string UpperTolString { get; private set; }
        public string LowerTolString { get; private set; }
        public bool HasClass { get; private set; }
        public bool HasTolerance { get; private set; }
        public bool HasUserDefinedClass { get; private set; }
        public bool TolError { get; private set; }

        public bool IsAngular
        {
            get { return DimType == DimTypeConstants.igAngular; }
        }
    }
}
