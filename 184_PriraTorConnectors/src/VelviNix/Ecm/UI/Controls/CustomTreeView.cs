// Written for the build: the search results tree; a double click expands or collapses a node only when AutoExpandNodeOnDoubleClick is set.
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls;

public class CustomTreeView : TreeView
{
    private const int WM_LBUTTONDBLCLK = 0x0203;

    public bool AutoExpandNodeOnDoubleClick { get; set; } = true;

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_LBUTTONDBLCLK && !AutoExpandNodeOnDoubleClick)
        {
            // Raise the double click for the control's handlers without the default expand/collapse.
            var point = PointToClient(Cursor.Position);
            var node = GetNodeAt(point);

            if (node != null)
            {
                SelectedNode = node;
                OnNodeMouseDoubleClick(new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, point.X, point.Y));
            }

            return;
        }

        base.WndProc(ref m);
    }
}
