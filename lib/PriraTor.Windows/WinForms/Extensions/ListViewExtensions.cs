// Written for the build (not shipped): the list view and list box helpers the desktop client's (210) forms call
// (list_view.Fill(values), .Values(), .GetCheckedValues() ...), written from those callers. Texts compare without
// regard to case.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Windows.WinForms.Extensions;

public static class ListViewExtensions
{
    /// <summary>
    /// Fills the list with one item per value; blank values are skipped unless <paramref name="allow_blank_values"/>.
    /// <paramref name="addBlankItem"/> puts an empty item first; <paramref name="check_items"/> adds the items checked.
    /// </summary>
    public static void Fill(this ListView list_view, IEnumerable<string> values, bool clear_existing = true, bool allow_blank_values = false,
        bool addBlankItem = false, bool check_items = false)
    {
        list_view.BeginUpdate();
        try
        {
            if (clear_existing)
            {
                list_view.Items.Clear();
            }
            if (addBlankItem)
            {
                list_view.Items.Add(string.Empty);
            }
            foreach (var value in values ?? Enumerable.Empty<string>())
            {
                if (allow_blank_values || !string.IsNullOrWhiteSpace(value))
                {
                    list_view.Items.Add(value ?? string.Empty).Checked = check_items;
                }
            }
        }
        finally
        {
            list_view.EndUpdate();
        }
    }

    /// <summary>The texts of the list's items, in order.</summary>
    public static IEnumerable<string> Values(this ListView list_view)
        => list_view.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();

    /// <summary>The texts of the checked items, in order.</summary>
    public static string[] GetCheckedValues(this ListView list_view)
        => list_view.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text).ToArray();

    public static void ClearCheckedItems(this ListView list_view)
    {
        foreach (ListViewItem item in list_view.Items)
        {
            item.Checked = false;
        }
    }

    /// <summary>Scrolls the first checked item into view (nothing when none is checked).</summary>
    public static void ShowFirstCheckedItem(this ListView list_view)
        => list_view.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Checked)?.EnsureVisible();

    /// <summary>Checks the items whose texts are among <paramref name="values"/>.</summary>
    public static void CheckItems(this ListView list_view, IEnumerable<string> values)
    {
        var wanted = new HashSet<string>(values ?? Enumerable.Empty<string>(), StringComparer.CurrentCultureIgnoreCase);
        foreach (ListViewItem item in list_view.Items)
        {
            if (wanted.Contains(item.Text))
            {
                item.Checked = true;
            }
        }
    }

    /// <summary>Selects the item with the text <paramref name="value"/>, adding it first when the list lacks it.</summary>
    public static void SelectOrAdd(this ListView list_view, string value)
    {
        var item = list_view.Items.Cast<ListViewItem>().FirstOrDefault(i => string.Equals(i.Text, value, StringComparison.CurrentCultureIgnoreCase))
            ?? list_view.Items.Add(value);
        list_view.SelectedItems.Clear();
        item.Selected = true;
        item.EnsureVisible();
    }

    public static void RemoveSelected(this ListView list_view)
    {
        foreach (ListViewItem item in list_view.SelectedItems.Cast<ListViewItem>().ToList())
        {
            list_view.Items.Remove(item);
        }
    }

    public static bool ContainsValue(this ListView list_view, string value)
        => list_view.Items.Cast<ListViewItem>().Any(i => string.Equals(i.Text, value, StringComparison.CurrentCultureIgnoreCase));

    /// <summary>Fills the list box with one item per value; blank values are skipped unless <paramref name="allow_blank_values"/>.</summary>
    public static void Fill(this ListBox list_box, IEnumerable<string> values, bool clear_existing = true, bool allow_blank_values = false)
    {
        list_box.BeginUpdate();
        try
        {
            if (clear_existing)
            {
                list_box.Items.Clear();
            }
            foreach (var value in values ?? Enumerable.Empty<string>())
            {
                if (allow_blank_values || !string.IsNullOrWhiteSpace(value))
                {
                    list_box.Items.Add(value ?? string.Empty);
                }
            }
        }
        finally
        {
            list_box.EndUpdate();
        }
    }

    /// <summary>The texts of the list box's items, in order.</summary>
    public static IEnumerable<string> Values(this ListBox list_box)
        => list_box.Items.Cast<object>().Select(i => list_box.GetItemText(i)).ToList();
}
