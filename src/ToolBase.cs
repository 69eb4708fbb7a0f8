using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PBU_Tool_CamModeller
{
    internal static class ToolBase
    {
        /// <summary>
        /// Releases a COM object. It never throws, since a finalizer calls it, and anything that is
        /// no COM object is left alone.
        /// </summary>
        internal static void ReleaseCOM(object ComObject)
        {
            try
            {
                if (ComObject != null && Marshal.IsComObject(ComObject))
                    Marshal.ReleaseComObject(ComObject);
            }
            catch { }
        }

        /// <summary>
        /// A row can be calculated unless its value cell shows one of the texts that ReadTolerance
        /// writes in place of a value.
        /// </summary>
        internal static bool DoCalculate(ListViewItem LvItem)
        {
            switch (LvItem.SubItems[clsDimListView.LIST_COL_VALUE].Text)
            {
                case "Abgehängt":
                case "Ein Ende abgehängt":
                case "Ungültige Toleranz":
                    return false;

                default:
                    return true;
            }
        }
    }
}
