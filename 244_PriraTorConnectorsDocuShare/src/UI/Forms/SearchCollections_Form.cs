/*
 * A modal WinForms dialog that lists the server's collections matching a typed title and returns
 * the one picked. The user types a term and presses Search, which asks the client for matches and
 * fills the list. OK closes the dialog only once an item is selected. Callers use ShowDialog(out)
 * to get both the dialog result and the item left selected in the list after the dialog closes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.DocuShare.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

/// <summary>
/// Searches the server's collections by title and hands back the one chosen.
/// </summary>
public class SearchCollections_Form : Form
{
    /// <summary>
    /// Upper bound on the number of results, passed to the client on every search.
    /// </summary>
    private const int MAX_RESULTS = 200;
    private readonly ILogger _logger;
    private readonly IWebClient _client;
    private readonly TextBox _term = new() { Dock = DockStyle.Fill };
    /// <summary>
    /// DisplayMember shows each item by its Title while the DSItemInfo itself stays in the list,
    /// which is what ShowDialog(out) hands back.
    /// </summary>
    private readonly ListBox _results = new() { Dock = DockStyle.Fill, DisplayMember = nameof(DSItemInfo.Title) };

    public SearchCollections_Form(ILogger logger, IWebClient client)
    {
        _logger = logger;
        _client = client;
        Text = "Search Collections";
        Width = 420;
        Height = 420;
        StartPosition = FormStartPosition.CenterParent;

        var search = new Button { Text = "Search", Dock = DockStyle.Right };
        search.Click += (_, _) => Search();
        var top = new Panel { Dock = DockStyle.Top, Height = 26 };
        top.Controls.Add(_term);
        top.Controls.Add(search);

        var ok = new Button { Text = "OK", Dock = DockStyle.Right };
        ok.Click += (_, _) =>
        {
            // With nothing selected OK does nothing, so the dialog only closes with OK when an
            // item is chosen.
            if (_results.SelectedItem == null)
                return;
            DialogResult = DialogResult.OK;
            Close();
        };
        var cancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        buttons.Controls.Add(ok);
        buttons.Controls.Add(cancel);

        // WinForms docks the last-added control first, so top and buttons take their strips and
        // _results, added first, fills what is left; the same order puts the Search button to the
        // right of the term box.
        Controls.Add(_results);
        Controls.Add(top);
        Controls.Add(buttons);
        CancelButton = cancel;
    }

    private void Search()
    {
        // Cleared first so a failed search leaves the list empty instead of showing the previous
        // matches.
        _results.Items.Clear();
        ClientResult<List<DSItemInfo>> result = _client.SearchForCollectionsOrFiles(SearchTypes.Title, _term.Text, "", false, MAX_RESULTS);
        if (!result.Success)
        {
            _logger.LogWarning("Collection search failed: " + result.ErrorMessage);
            MessageBox.Show(this, result.ErrorMessage, "Search failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        foreach (DSItemInfo item in result.Value)
            _results.Items.Add(item);
    }

    public DialogResult ShowDialog(out DSItemInfo selected)
    {
        DialogResult result = ShowDialog();
        // Read after the dialog has closed and whatever its result, so an item may be returned
        // after Cancel too; the returned DialogResult tells the two cases apart.
        selected = _results.SelectedItem as DSItemInfo;
        return result;
    }
}
