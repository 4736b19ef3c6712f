/*
 * Represents one name and value pair as a leaf in the configuration tree, with a command that
 * copies it to the clipboard as "Name = Value".
 */
using System.Windows;

using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;
using Clipboard = System.Windows.Clipboard;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  internal class ConfigPropertyViewModel : ObservableObject, IConfigurationItemViewModel
  {
    public ConfigPropertyViewModel(string name,
                                   string value)
    {
      Name = name;
      Value = value;

      Visible = true;
      Copy = new DelegateCommand(CopyToClipboard);
    }

    public string Name { get; }
    public string Value { get; }

    private bool _visible;
    public bool Visible { get { return _visible; } set { SetValueProperty(ref _visible, value); } }

    private bool _include;
    public bool Include { get { return _include; } set { SetValueProperty(ref _include, value); } }

    /// <summary>
    /// A leaf has nothing to open, so it always reports collapsed, ignores assignments, and its
    /// expand and collapse methods do nothing.
    /// </summary>
    public bool Expanded { get { return false; } set { } }

    public void ExpandAll()
    {
    }

    public void CollapseAll()
    {
    }

    public void IncludeAll()
    {
      Visible = true;
      Include = true;
    }

    public bool IncludeMatching(ConfigurationFilter filter)
    {
      // A property is kept when its name or its value matches, each tested only if the filter mode
      // asks for that part.
      Include = filter.NameMatches(Name) || filter.ValueMatches(Value);
      Visible = Include;

      return Include;
    }


    public IDelegateCommand Copy { get; set; }

    private void CopyToClipboard()
    {
      Clipboard.SetText(Name + " = " + Value); 
    }
  }
}
