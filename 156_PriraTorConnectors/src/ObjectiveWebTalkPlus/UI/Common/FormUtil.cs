using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.Shared.Core.IO.Windows;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Common;

public static class FormUtil
{
	/// <summary>
	///  Called recursively to update the backcolour of a tree node, based on if it is odd or even
	/// </summary>
	/// <param name="tree_node"></param>
	/// <param name="node_index"></param>
	public static void AlternateTreeNodeBackColour(TreeNode tree_node, ref int node_index)
	
	{
		//	set the backcolour
		tree_node.BackColor = (node_index % 2) == 0 ? Color.White : Color.Azure;
		// Indices run depth-first: root 0 White, first child 1 Azure, its child 2 White, next
		// sibling 3 Azure. On return node_index holds the last index used.
		foreach (TreeNode n in tree_node.Nodes)
		{
			//	The node_index value is incremented with each child 
			//	then we recursively call this function for each node so that the colour is set correctly
			//	pass the index by reference so that it doesnt mess up the indexing order
			node_index ++;
			AlternateTreeNodeBackColour(n, ref node_index);
		}
	}

	/// <summary>
	/// UseWaitCursor covers the control and its children; Cursor.Current lasts only until messages
	/// are next processed, so both are reset.
	/// </summary>
	public static void SetDefaultCursor(this Control parent)
	{
		parent.UseWaitCursor = false;
		Cursor.Current = Cursors.Default;
	}

	public static void SetWaitCursor(this Control parent)
	{
		parent.UseWaitCursor = true;
		Cursor.Current = Cursors.WaitCursor;
	}

	public static void FillComboBox(this ComboBox target_combobox, string[] values_array)
	{
		FillComboBox(target_combobox, values_array, true, false);
	}

	public static void FillComboBox(ComboBox target_combobox, string[] values_array, bool clear_existing, bool allow_blank_values)
	{
		if (clear_existing)
		{
			target_combobox.Items.Clear();
		}

		if (values_array != null)
		{
			for (int item_count = 0; item_count < values_array.Length; item_count++)
			{
				// Null and empty strings are skipped unless allow_blank_values is set;
				// whitespace-only strings are always added.
				if ((values_array[item_count] != null && values_array[item_count] != "") | allow_blank_values)
				{
					target_combobox.Items.Add(values_array[item_count]);
				}
			}
		}
	}

	public static string[] ComboBoxToStringArray(ComboBox target_combobox)
	{
		return target_combobox.Items
			.Cast<object>()
			.Select(i => i.ToString())
			.ToArray();
	}

	/// <summary>
	/// With empty default_text this writes text_value into an editable box; otherwise it selects
	/// item 0.
	/// </summary>
	public static bool SafeComboBoxTextSelect(this ComboBox target_combobox, string text_value, string default_text)
	{
		return SafeComboBoxTextSelect(target_combobox, text_value, default_text, 0);
	}

	/// <summary>
	/// Returns true only when text_value itself matched; falling back to a default returns false. A
	/// default_text that is not found either leaves index -1 and clears the selection.
	/// </summary>
	public static bool SafeComboBoxTextSelect(ComboBox target_combobox, string text_value, string default_text, int default_index)
	{
		bool match_found = false;

		// Items compare by ToString, case-insensitively in the current culture; the first equal
		// item wins.
		string[] items_array = ComboBoxToStringArray(target_combobox);

		// Try and find a matching item in the values array that matches the text value
		int index = Array.FindIndex(items_array,
			s => StringComparer.CurrentCultureIgnoreCase.Equals(s, text_value));

		// If no match is found, default to the passed in default item
		if (index == -1)
		{
			if (default_text == "")
			{
				// If the default text is blank it means allow writing the text value directly
				// to the combobox. This only works if the combobox is not set to select list mode.
				if (target_combobox.DropDownStyle != ComboBoxStyle.DropDownList && default_index == 0)
				{
					target_combobox.SelectedIndex = -1;
					target_combobox.Text = text_value;
					return match_found;
				}
				else
					// If the default index is zero, select the first item if there is one
					index = default_index < items_array.Length ? default_index : -1;
			}
			else
				// Find the item match for the default_text argument
				index = Array.FindIndex(items_array,
					s => StringComparer.CurrentCultureIgnoreCase.Equals(s, default_text));

		}
		else
			match_found = true;

		// Select the matching index
		target_combobox.SelectedIndex = index;

		return match_found;
	}

	public static void FillListView(this ListView target_listview, ref string[] values_array, bool clear_items = true)
	{
		FillListView(target_listview, ref values_array, clear_items, false);
	}

	public static void FillListView(ListView target_listview, ref string[] values_array, bool clear_existing, bool allow_blank_values)
	{
		if (clear_existing)
		{
			target_listview.Items.Clear();
		}

		if (values_array != null)
		{
			for (int item_count = 0; item_count < values_array.Length; item_count++)
			{
				if ((values_array[item_count] != null && values_array[item_count] != "") | allow_blank_values)
				{
					target_listview.Items.Add(values_array[item_count]);
				}
			}
		}
	}

	public static Icon GetSystemIcon(string path_name, bool large_icon)
	{
		return FileSystemIcon.RetrieveForFile(path_name, large_icon);
	}

	/// <summary>
	/// Enables the given form control
	/// </summary>
	/// <param name="control"></param>
	public static void EnableControl(Control control)
	{
		control.Enabled = true;
		// Refresh repaints at once, so the change shows even while the UI thread stays busy.
		control.Refresh();
	}

	/// <summary>
	///     Disables the given form control
	/// </summary>
	/// <param name="control"></param>
	public static void DisableControl(Control control)
	{
		control.Enabled = false;
		control.Refresh();
	}
}
