using System.Windows.Forms;

using Message = System.Windows.Forms.Message;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <inheritdoc />
    /// <summary>
    /// Standard tab control with header hidding capabilities.
    /// </summary>
    internal class StackPanel : TabControl
    {
        protected override void WndProc(ref Message m)
        {
            // 0x1328 is TCM_ADJUSTRECT; answering 1 without calling the base keeps the page area
            // from being shrunk for the header row. The designer still shows tabs.
            if (m.Msg == 0x1328 && !DesignMode)
                // Hide tabs by trapping the TCM_ADJUSTRECT message
                m.Result = 1;
            else
                base.WndProc(ref m);
        }
    }
}
