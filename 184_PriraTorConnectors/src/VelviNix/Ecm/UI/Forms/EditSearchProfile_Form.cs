// Written for the build: the dialog that edits a search profile: its name and the settings of its views.
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

/// <summary>
/// Edits a SearchFormProfile's name and the AutoExpandResults flag of each of its views. It writes
/// into the passed object only on OK.
/// </summary>
internal class EditSearchProfile_Form : BaseForm
{
    private readonly TextBox _nameTextBox = new() { Dock = DockStyle.Top };
    private readonly CheckedListBox _viewsListBox = new() { Dock = DockStyle.Fill, CheckOnClick = true };
    private readonly IContext _context;

    public EditSearchProfile_Form(IContext context, IEcmClient client) : base(context.Logger, client)
    {
        _context = context;
        // The list is added first so it fills the panel. The label and the name box then stack at
        // the top, with the last added, the name box, uppermost.
        var panel = new Panel();
        panel.Controls.Add(_viewsListBox);
        panel.Controls.Add(new Label { Text = "Views that expand their results:", Dock = DockStyle.Top });
        panel.Controls.Add(_nameTextBox);
        DialogLayout.Apply(this, "Edit Search Profile", panel, new Size(360, 420));
    }

    /// <summary>Edits the profile in place when the dialog closes with OK.</summary>
    public DialogResult ShowDialog(IntPtr owner_handle, SearchFormProfile profile)
    {
        // A null profile returns Cancel without showing the dialog.
        if (profile == null)
        {
            return DialogResult.Cancel;
        }

        _nameTextBox.Text = profile.Name;
        // Cleared so that the same form can be shown again for another profile.
        _viewsListBox.Items.Clear();

        // List item i is view i, in order. The write-back below depends on this one-to-one index
        // match.
        foreach (var view in profile.Views ?? [])
        {
            _viewsListBox.Items.Add(view.Name, view.AutoExpandResults);
        }

        // Calls the base Form.ShowDialog with the owner window wrapped from the handle.
        var result = ShowDialog(NativeWindow.FromHandle(owner_handle));

        if (result == DialogResult.OK)
        {
            profile.Name = _nameTextBox.Text;

            // A profile with null Views added no items, so nothing is written back.
            for (var i = 0; i < _viewsListBox.Items.Count && profile.Views != null; i++)
            {
                profile.Views[i].AutoExpandResults = _viewsListBox.GetItemChecked(i);
            }
        }

        return result;
    }
}
