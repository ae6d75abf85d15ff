/*
 * A ListView that paints with double buffering and drops notify messages with id 0x14.
 */
using System.Windows.Forms;

namespace TaldaLia.UserInterface
{
    public class ListViewNF : ListView
    {
        public ListViewNF()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);

            // Needed so that OnNotifyMessage gets called at all.
            SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        protected override void OnNotifyMessage(Message m)
        {
            if (m.Msg != 0x14)
                base.OnNotifyMessage(m);
        }
    }
}
