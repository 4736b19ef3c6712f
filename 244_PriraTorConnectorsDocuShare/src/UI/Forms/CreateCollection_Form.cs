/*
 * Dialog that asks for a collection title. OK closes it only when the title has non-blank text,
 * and CollectionTitle then gives that text trimmed.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

/// <summary>
/// Asks for the title of a new collection.
/// </summary>
public class CreateCollection_Form : Form
{
    private readonly TextBox _title = new() { Dock = DockStyle.Top };

    public CreateCollection_Form()
    {
        Text = "Create Collection";
        Width = 360;
        Height = 130;
        StartPosition = FormStartPosition.CenterParent;
        var ok = new Button { Text = "OK", Dock = DockStyle.Right };
        ok.Click += (_, _) =>
        {
            // A blank or whitespace-only title keeps the dialog open without a message.
            if (string.IsNullOrWhiteSpace(_title.Text))
                return;
            DialogResult = DialogResult.OK;
            Close();
        };
        // Cancel needs no handler; its DialogResult closes the form.
        var cancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        buttons.Controls.Add(ok);
        buttons.Controls.Add(cancel);
        Controls.Add(_title);
        Controls.Add(new Label { Text = "Collection title", Dock = DockStyle.Top });
        Controls.Add(buttons);
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>
    /// Trimmed, so "  Plans " comes back as "Plans".
    /// </summary>
    public string CollectionTitle => _title.Text.Trim();
}
