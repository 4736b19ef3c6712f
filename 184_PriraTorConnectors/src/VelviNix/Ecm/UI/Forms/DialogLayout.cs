// Written for the build: the plain layout the connector's written dialogs share (content above an OK/Cancel row).
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

internal static class DialogLayout
{
    /// <summary>Lays out the form with the content filling it and OK/Cancel buttons at the bottom; returns the OK button.</summary>
    public static Button Apply(Form form, string title, Control content, Size size)
    {
        form.Text = title;
        form.ClientSize = size;
        form.StartPosition = FormStartPosition.CenterParent;
        form.MinimizeBox = false;
        form.MaximizeBox = false;
        form.ShowInTaskbar = false;

        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 80 };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Width = 80 };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36, Padding = new Padding(4) };
        buttons.Controls.Add(cancel);
        buttons.Controls.Add(ok);

        content.Dock = DockStyle.Fill;
        form.Controls.Add(content);
        form.Controls.Add(buttons);
        form.AcceptButton = ok;
        form.CancelButton = cancel;

        return ok;
    }
}
