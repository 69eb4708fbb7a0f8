using System.Collections.Generic;

namespace PBU_Tool_CamModeller
{
    /// <summary>
    /// The dimensions of the active part, keyed by system name, together with the decimals and the
    /// unit text that the list shows them with. The two static conversions go through the
    /// document's units of measure: lengths are shown in the document's unit and kept in metres.
    /// </summary>
    internal class DimDictionay : Dictionary<string, SECompDimTolInfo>
    {
        int _DecimalsValue;
        int _DecimalsTolerance;
        bool _ShowValueUnits;

        public DimDictionay(SolidEdgeFramework_PBU.Application SEAppl, int DecimalsValue, int DecimalsTolerance, bool ShowValueUnits)
        {
            _DecimalsValue = DecimalsValue;
            _DecimalsTolerance = DecimalsTolerance;
            _ShowValueUnits = ShowValueUnits;

            SolidEdgePart_PBU.PartDocument PD = (SolidEdgePart_PBU.PartDocument)SEAppl.ActiveDocument;
            foreach (SolidEdgeFrameworkSupport_PBU.Dimension Dim in PD.Dimensions)
            {
                this[Dim.SystemName] = new SECompDimTolInfo(Dim, PD.UnitsOfMeasure, DecimalsValue, DecimalsTolerance, ShowValueUnits);
            }
        }

        internal int DecimalsValue
        {
            get { return _DecimalsValue; }
        }

        internal int DecimalsTolerance
        {
            get { return _DecimalsTolerance; }
        }

        internal bool ShowValueUnits
        {
            get { return _ShowValueUnits; }
        }

        internal static double ConvertLegthToDouble(SolidEdgeFramework_PBU.UnitsOfMeasure UOM, string Text)
        {
            return UOM.ParseUnit(Text);
        }

        internal static string ConvertDoubleToLength(SolidEdgeFramework_PBU.UnitsOfMeasure UOM, double Value, int Decimals, bool ShowUnits)
        {
            return UOM.FormatUnit(Value, Decimals, ShowUnits);
        }
    }
}
