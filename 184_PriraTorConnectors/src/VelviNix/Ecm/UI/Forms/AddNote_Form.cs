// Written for the build: the dialog that takes a note's title (from the schema's note templates or typed) and text.
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

/// <summary>
/// Collects a note title and body. The caller reads NoteTitle and NoteText after the dialog closes.
/// </summary>
internal class AddNote_Form : BaseForm
{
    private readonly ComboBox _titleComboBox = new() { Dock = DockStyle.Top };
    private readonly TextBox _textTextBox = new() { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

    public AddNote_Form(IContext context, IEcmClient client, EcmSettings schema) : base(context.Logger, client)
    {
        // The Fill text box is added before the Top combo box, so it takes the space left below
        // the combo box.
        var panel = new Panel();
        panel.Controls.Add(_textTextBox);
        panel.Controls.Add(_titleComboBox);
        DialogLayout.Apply(this, "Add Note", panel, new Size(420, 320));

        // Templates only pre-fill the drop-down. A null client or a failed fetch leaves it empty,
        // and the title can still be typed.
        var templates = client?.GetNoteTemplates(schema);

        if (templates != null && templates.Success && templates.Value != null)
        {
            foreach (var template in templates.Value)
            {
                _titleComboBox.Items.Add(template.Title);
            }
        }
    }

    /// <summary>
    /// Whatever the combo box shows: typed text or a chosen template title.
    /// </summary>
    public string NoteTitle => _titleComboBox.Text;

    public string NoteText => _textTextBox.Text;
}
