/*
 * Represents one configuration object as a tree node whose children are further objects or
 * properties. Expand, collapse and filter operations recurse through the children. Filtering keeps
 * a node visible when its own name matches or any descendant stays visible. The copy command
 * writes the node and its visible descendants to the clipboard as indented text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;
using Clipboard = System.Windows.Clipboard;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  internal class ConfigObjectViewModel : ObservableObject, IConfigurationItemViewModel
  {
    public ConfigObjectViewModel(string name, string info_text, int index_in_collection, IReadOnlyList<IConfigurationItemViewModel> items)
    {
      IndexInCollection = index_in_collection;
      // An index of -1 marks an object that is not a collection element and gets no prefix; index
      // 0 shows as "1. ".
      IndexText = (index_in_collection > -1) ? $"{index_in_collection + 1}. " : string.Empty;
      Name = name;
      InfoText = info_text;
      Items = items;

      Visible = true;
      Expanded = true;

      CollapseAllCommand = new DelegateCommand(CollapseAll);
      ExpandAllCommand = new DelegateCommand(ExpandAll);
      Copy = new DelegateCommand(CopyToClipboard);
    }

    public int IndexInCollection { get; }
    public string IndexText { get; }
    public string Name { get; }
    public string InfoText { get; }
    public IReadOnlyList<IConfigurationItemViewModel> Items { get; }

    private bool _visible;
    public bool Visible { get { return _visible; } set { SetValueProperty(ref _visible, value); } }

    private bool _include;
    public bool Include { get { return _include; } set { SetValueProperty(ref _include, value); } }

    private bool _expanded;
    public bool Expanded { get { return _expanded; } set { SetValueProperty(ref _expanded, value); } }

    public void ExpandAll()
    {
      Expanded = true;

      foreach (var item in Items)
        item.ExpandAll();
    }

    public void CollapseAll()
    {
      Expanded = false;

      foreach (var item in Items)
        item.CollapseAll();
    }

    public void IncludeAll()
    {
      Visible = true;
      Include = true;

      foreach (var item in Items)
        item.IncludeAll();
    }

    public bool IncludeMatching(ConfigurationFilter filter)
    {
      // Objects carry no value, so only their name is tested; under a value-only filter Include is
      // always false and visibility rests on the children.
      Include = filter.NameMatches(Name);

      var any_children = false;
      // The compound |= evaluates every child, so each one gets its flags updated even after a
      // match has been found.
      foreach (var item in Items)
        any_children |= item.IncludeMatching(filter);

      Visible = Include || any_children;

      // Visible nodes are expanded so that matches deep in the tree are shown; hidden nodes keep
      // their expanded state.
      if (Visible && !Expanded)
        Expanded = true;

      return Visible;
    }

    public IDelegateCommand CollapseAllCommand { get; set; }
    public IDelegateCommand ExpandAllCommand { get; set; }
    public IDelegateCommand Copy { get; set; }

    private void CopyToClipboard()
    {
      var text = new StringBuilder();

      GetText(text, string.Empty);

      Clipboard.SetText(text.ToString());
    }
     
    /// <summary>
    /// Writes this node's line even when it is filtered out, then only its visible children.
    /// Sub-objects go four spaces deeper, and properties become "  - Name = Value" lines at this
    /// node's indent, for example "    2. Sub" followed by "  - Port = 80".
    /// </summary>
    internal void GetText(StringBuilder buffer, string indent)
    {
      buffer.Append(indent);
      buffer.Append(IndexText);
      buffer.AppendLine(Name);

      var child_item_indent = indent + "    ";
      var property_item_indent = indent + "  - ";

      foreach (var item in Items.Where(i => i.Visible))
      {
        if (item is ConfigObjectViewModel sub_object)
          sub_object.GetText(buffer, child_item_indent);
        else if (item is ConfigPropertyViewModel sub_property)
        {
          buffer.Append(property_item_indent);
          buffer.Append(sub_property.Name);
          buffer.Append(" = ");
          buffer.AppendLine(sub_property.Value);
        }
      }
    }
  }
}
