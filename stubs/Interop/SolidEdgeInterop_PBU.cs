// Stand-in for the CAD host's interop assemblies (renamed with the suffix _PBU). It is no CAD
// system: it holds only the members that the tool and the stand-in host call. UnitsOfMeasure does
// its work for real: the document shows lengths in millimetres, the host keeps them in metres.
using System.Collections.Generic;
using System.Globalization;

namespace SolidEdgeFrameworkSupport_PBU
{
    public enum DimStatusConstants
    {
        igDimDriven,
        igDimIndependent,
        igReferenceDim,
        igDimSuppressed,
        igDimHanging,
        igDimOneEndHanging
    }

    public enum DimTypeConstants
    {
        igTwoPointLinear,
        igOnePointLinear,
        igCircular,
        igDiameter,
        igAngular
    }

    public enum DimDecimalRoundOffTypeConstants
    {
        igRoundUpAt1,
        igRoundUpAt2,
        igRoundUpAt3,
        igRoundUpAt4,
        igRoundUpAt5,
        igRoundUpAt6,
        igRoundUpAt7,
        igRoundUpAt8,
        igRoundUpAt9
    }

    /// <summary>
    /// One dimension of a part. Value and the deviations are in metres. Class is the fit class
    /// ("" for none); IsToleranced says whether the model holds deviations.
    /// </summary>
    public class Dimension
    {
        public string DisplayName { get; set; }
        public string SystemName { get; set; }
        public DimStatusConstants StatusOfDimension { get; set; }
        public DimTypeConstants DimensionType { get; set; }
        public double Value { get; set; }
        public string Class { get; set; }
        public bool IsToleranced { get; set; }
        public double UpperTolerance { get; set; }
        public double LowerTolerance { get; set; }
    }
}

namespace SolidEdgeFramework_PBU
{
    public class Application
    {
        public object ActiveDocument { get; set; }
    }

    public class UnitsOfMeasure
    {
        private const string UNIT_TEXT = "mm";

        /// <summary>Reads a length as the document shows it, the unit text optional, into metres.</summary>
        public double ParseUnit(string Text)
        {
            string number = Text.Trim();
            if (number.EndsWith(UNIT_TEXT)) number = number.Substring(0, number.Length - UNIT_TEXT.Length);
            return double.Parse(number, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000;
        }

        /// <summary>Shows a length given in metres in millimetres with the given decimals.</summary>
        public string FormatUnit(double Value, int Decimals, bool ShowUnit)
        {
            string text = (Value * 1000).ToString("F" + Decimals, CultureInfo.CurrentCulture);
            return ShowUnit ? text + " " + UNIT_TEXT : text;
        }
    }
}

namespace SolidEdgePart_PBU
{
    public class PartDocument
    {
        private readonly SolidEdgeFramework_PBU.UnitsOfMeasure _UnitsOfMeasure = new SolidEdgeFramework_PBU.UnitsOfMeasure();
        private readonly List<SolidEdgeFrameworkSupport_PBU.Dimension> _Dimensions = new List<SolidEdgeFrameworkSupport_PBU.Dimension>();

        public SolidEdgeFramework_PBU.UnitsOfMeasure UnitsOfMeasure
        {
            get { return _UnitsOfMeasure; }
        }

        public List<SolidEdgeFrameworkSupport_PBU.Dimension> Dimensions
        {
            get { return _Dimensions; }
        }
    }
}
