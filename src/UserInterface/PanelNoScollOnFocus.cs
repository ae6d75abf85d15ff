using ExpandCollapsePanel;
using System.Drawing;
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
    /// <summary>
    /// Flow layout panel that keeps its scroll position when a child control becomes active.
    /// </summary>
    class PanelNoScollOnFocus : AdvancedFlowLayoutPanel
    {
        protected override Point ScrollToControl(System.Windows.Forms.Control activeControl)
        {
            // Returning the current location prevents the panel from
            // scrolling to the active control when the panel loses and regains focus
            return DisplayRectangle.Location;
        }
    }
}
