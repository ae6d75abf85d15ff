// Stand-in for the ExpandCollapsePanel library (AdvancedFlowLayoutPanel), which no package source
// serves. The program only derives from it, so it is a plain FlowLayoutPanel.
using System.Windows.Forms;

namespace ExpandCollapsePanel
{
    /// <summary>
    /// A FlowLayoutPanel that derived panels can tailor (e.g. by overriding ScrollToControl).
    /// </summary>
    public class AdvancedFlowLayoutPanel : FlowLayoutPanel
    {
    }
}
