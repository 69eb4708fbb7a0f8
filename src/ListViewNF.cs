using System.Windows.Forms;

namespace PBU_Tool_CamModeller
{
    /// <summary>
    /// A list view that does not flicker: it paints through a back buffer.
    /// </summary>
    internal class ListViewNF : ListView
    {
        public ListViewNF()
        {
            this.DoubleBuffered = true;
        }
    }
}
