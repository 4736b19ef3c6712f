// Written for the build: the dialog that chooses the views a search profile searches.
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

internal class SelectViews_Form : BaseForm
{
    private readonly CheckedListBox _viewsListBox = new() { CheckOnClick = true };

    public SelectViews_Form(IContext context, IEcmClient client) : base(context.Logger, client)
    {
        DialogLayout.Apply(this, "Select Views", _viewsListBox, new Size(360, 420));
    }

    /// <summary>
    /// Lists the repository's views with those of views checked; on OK views holds the checked ones, keeping
    /// the settings of views that stay chosen.
    /// </summary>
    public DialogResult ShowDialog(IntPtr owner_handle, ref ViewSearchSettings[] views)
    {
        var current = (views ?? []).Where(v => v?.Name != null).ToDictionary(v => v.Name, StringComparer.CurrentCultureIgnoreCase);
        var result = _client.GetViews(false);

        if (!result.Success)
        {
            MessageBox.Show(result.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return DialogResult.Cancel;
        }

        _viewsListBox.Items.Clear();

        foreach (var view in result.Value)
        {
            _viewsListBox.Items.Add(view.ViewName, current.ContainsKey(view.ViewName));
        }

        var dialog_result = ShowDialog(NativeWindow.FromHandle(owner_handle));

        if (dialog_result == DialogResult.OK)
        {
            views = _viewsListBox.CheckedItems.Cast<string>()
                .Select(name => current.TryGetValue(name, out var existing) ? existing : new ViewSearchSettings(name, true, true))
                .ToArray();
        }

        return dialog_result;
    }
}
