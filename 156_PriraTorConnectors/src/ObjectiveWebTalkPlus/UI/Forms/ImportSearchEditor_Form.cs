/*
 * A modal dialog with two text boxes, one for the text query and a multiline one for the metadata
 * query. ShowForm fills them from the settings and shows the dialog, over the caller's window when
 * a handle is given. It copies the edited text back only when the dialog closes with OK, so Cancel
 * or closing the window leaves the settings as they were.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.ObjectiveEcmApi;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

/// <summary>
/// Edits an import job's search: the text query and the metadata query. The search variables are
/// kept as they are loaded. OK writes the values back into the settings.
/// </summary>
internal class ImportSearchEditor_Form : Form
{
    private readonly TextBox _textQuery = new() { Dock = DockStyle.Top };
    private readonly TextBox _metadataQuery = new() { Dock = DockStyle.Top, Multiline = true, Height = 80 };

    public ImportSearchEditor_Form()
    {
        Text = "Import Search";
        Width = 520;
        Height = 260;
        StartPosition = FormStartPosition.CenterParent;

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        buttons.Controls.AddRange([cancel, ok]);
        // Enter and Escape close the dialog with OK or Cancel through these buttons' DialogResult
        // values.
        AcceptButton = ok;
        CancelButton = cancel;

        // Top-docked controls stack in the reverse of the order they are added, so the Text Query
        // label, added last among them, appears at the top and the metadata box appears lowest.
        // The bottom-docked buttons are added last and take the bottom edge first.
        Controls.Add(_metadataQuery);
        Controls.Add(new Label { Text = "Metadata Query", Dock = DockStyle.Top });
        Controls.Add(_textQuery);
        Controls.Add(new Label { Text = "Text Query", Dock = DockStyle.Top });
        Controls.Add(buttons);
    }

    public DialogResult ShowForm(IContext context, ImportSearchFormSettings settings, EcmHttpClient api_client)
    {
        _textQuery.Text = settings.TextQuery;
        _metadataQuery.Text = settings.MetadataQuery;

        var owner = context.OwnerWindowHandle;
        // A zero owner handle shows the dialog without an owner; otherwise the handle is wrapped
        // so the dialog is owned by, and centred over, that native window.
        var result = owner == IntPtr.Zero ? ShowDialog() : ShowDialog(new SimpleNativeWindow(owner));

        if (result == DialogResult.OK)
        {
            settings.TextQuery = _textQuery.Text;
            settings.MetadataQuery = _metadataQuery.Text;
        }

        return result;
    }
}
