// Stand-in for the CAD host, which is no CAD system: it reads a plain-text part file, makes it the
// active document of a stand-in Application and opens the tool's window, as the host does.
// A part file holds one dimension a line, its fields separated by ';':
//   system name; display name; status; type; value; fit class; upper deviation; lower deviation
// Status and type are names of DimStatusConstants and DimTypeConstants, lengths are millimetres
// written with a point, a dimension without deviations leaves both empty, and '#' starts a comment.
using System;
using System.Globalization;
using System.IO;
using SolidEdgeFrameworkSupport_PBU;

namespace CamModellerHost
{
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new PBU_Tool_CamModeller.frmCamModeller(OpenPart(args[0])));
        }

        public static SolidEdgeFramework_PBU.Application OpenPart(string FileName)
        {
            SolidEdgePart_PBU.PartDocument Part = new SolidEdgePart_PBU.PartDocument();

            foreach (string Line in File.ReadAllLines(FileName))
            {
                if (Line.Trim() == "" || Line.TrimStart().StartsWith("#")) continue;

                string[] Fields = Line.Split(';');
                Dimension Dim = new Dimension();
                Dim.SystemName = Fields[0].Trim();
                Dim.DisplayName = Fields[1].Trim();
                Dim.StatusOfDimension = (DimStatusConstants)Enum.Parse(typeof(DimStatusConstants), Fields[2].Trim());
                Dim.DimensionType = (DimTypeConstants)Enum.Parse(typeof(DimTypeConstants), Fields[3].Trim());
                Dim.Value = Metres(Fields[4]);
                Dim.Class = Fields[5].Trim();
                Dim.IsToleranced = Fields[6].Trim() != "";
                if (Dim.IsToleranced)
                {
                    Dim.UpperTolerance = Metres(Fields[6]);
                    Dim.LowerTolerance = Metres(Fields[7]);
                }
                Part.Dimensions.Add(Dim);
            }

            SolidEdgeFramework_PBU.Application SEAppl = new SolidEdgeFramework_PBU.Application();
            SEAppl.ActiveDocument = Part;
            return SEAppl;
        }

        static double Metres(string Millimetres)
        {
            return double.Parse(Millimetres.Trim(), CultureInfo.InvariantCulture) / 1000;
        }
    }
}
