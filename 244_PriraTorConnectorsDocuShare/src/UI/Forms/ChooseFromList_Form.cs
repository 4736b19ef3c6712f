/*
 * Dialog that shows strings in a list box and closes with OK only once one of them is selected;
 * the caller then reads SelectedItem.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

/// <summary>
/// Lets the user pick one item of a list; the item passed as selected starts chosen.
/// </summary>
public class ChooseFromList_Form : Form
{
    private readonly ListBox _items = new() { Dock = DockStyle.Fill };

    public ChooseFromList_Form(string title, string[] items, bool sort_items, string selected_item)
    {
        Text = title;
        Width = 360;
        Height = 400;
        StartPosition = FormStartPosition.CenterParent;
        // Sorted is set before the items are added, so a sorted list is in order from the start.
        _items.Sorted = sort_items;
        // A null items array gives an empty list.
        _items.Items.AddRange((items ?? []).Cast<object>().ToArray());
        // The Contains guard means only a listed string can start selected.
        if (!string.IsNullOrEmpty(selected_item) && _items.Items.Contains(selected_item))
            _items.SelectedItem = selected_item;
        // Double-click and the OK button both go through Accept.
        _items.DoubleClick += (_, _) => Accept();

        var ok = new Button { Text = "OK", Dock = DockStyle.Right };
        ok.Click += (_, _) => Accept();
        // Cancel closes the form through its DialogResult alone, with no handler.
        var cancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        buttons.Controls.Add(ok);
        buttons.Controls.Add(cancel);
        Controls.Add(_items);
        Controls.Add(buttons);
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>The chosen item, or null when none is chosen.</summary>
    public string SelectedItem => _items.SelectedItem as string;

    private void Accept()
    {
        // With nothing selected, OK and double-click leave the form open.
        if (_items.SelectedItem == null)
            return;
        DialogResult = DialogResult.OK;
        Close();
    }
}
