/*
 * Lets the operator edit a list of record links in a dialog. ShowDialog loads the modules and the
 * current links, the Add and Remove buttons change _links, and RefreshLinks redraws the list box
 * from _links after every change. Because of this, each list box index is also a _links index. The
 * combo box's Tag holds the module collection, so AddLink can map the chosen index back to a
 * module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WinForms
{
  /// <summary>
  /// The operator's list of links to Authority records: each link is a description and a reference (the module's
  /// prefix code and the record's data field value). Add opens the chosen module's enquiry in the Authority client
  /// (ShowModuleXml); Remove drops the selected links. OK hands back both lists, in step.
  /// </summary>
  internal class ChooseLinks_Form : Form
  {
    private readonly ILogger _logger;
    private readonly ClientSession _session;
    private readonly List<(string Description, string Reference)> _links = new();

    /// <summary>
    /// DropDownList stops typed text, so SelectedIndex is either -1 or a position in the module
    /// collection.
    /// </summary>
    private readonly ComboBox Modules_ComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
    private readonly ListBox Links_ListBox = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };

    public ChooseLinks_Form(ILogger logger, ClientSession session)
    {
      _logger = logger;
      _session = session;

      Text = "Choose Links";
      Width = 640;
      Height = 400;

      var add_button = new Button { Text = "Add", AutoSize = true };
      var remove_button = new Button { Text = "Remove", AutoSize = true };
      add_button.Click += (sender, e) => AddLink();
      remove_button.Click += (sender, e) => RemoveSelectedLinks();

      var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
      var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };

      var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
      top.Controls.Add(new Label { Text = "Module", AutoSize = true, Anchor = AnchorStyles.Left });
      top.Controls.Add(Modules_ComboBox);
      top.Controls.Add(add_button);
      top.Controls.Add(remove_button);

      // The panel runs right to left, so Cancel, which is added first, sits at the right edge,
      // with OK to its left.
      var bottom = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
      bottom.Controls.Add(cancel_button);
      bottom.Controls.Add(ok_button);

      // Added before the docked panels so that it is docked last and fills the space the top and
      // bottom panels leave.
      Controls.Add(Links_ListBox);
      Controls.Add(top);
      Controls.Add(bottom);
      AcceptButton = ok_button;
      CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the links at the stored position (through the application's window manager, when it has one); on OK
    /// the descriptions and references are replaced by the list as chosen.
    /// </summary>
    internal bool ShowDialog(IContext context, ISetting form_position, IntPtr owner_handle, ModuleCollection module_collection, ref string[] link_descriptions, ref string[] link_references)
    {
      Modules_ComboBox.Items.Clear();
      foreach (var module in module_collection.Items)
      {
        Modules_ComboBox.Items.Add(module.DisplayName);
      }
      if (Modules_ComboBox.Items.Count > 0)
      {
        Modules_ComboBox.SelectedIndex = 0;
      }
      // Items were added in collection order, so AddLink reads the module at the same index from
      // this Tag.
      Modules_ComboBox.Tag = module_collection;

      _links.Clear();
      var descriptions = link_descriptions ?? new string[0];
      var references = link_references ?? new string[0];
      // Pads the shorter array with empty strings: three descriptions and two references give
      // three links, the last with an empty reference, and a null array counts as empty.
      for (var i = 0; i < Math.Max(descriptions.Length, references.Length); i++)
      {
        _links.Add((i < descriptions.Length ? descriptions[i] : "", i < references.Length ? references[i] : ""));
      }
      RefreshLinks();

      var window_manager = context.GetService<IWindowManager>();
      var result = window_manager != null ? window_manager.ShowDialog(this, form_position, owner_handle) : ShowDialog();
      if (result != DialogResult.OK)
      {
        // On cancel the ref arrays are left as they were passed in.
        return false;
      }

      // On OK both arrays are rebuilt from _links, so they always come back with equal length.
      link_descriptions = _links.Select(link => link.Description).ToArray();
      link_references = _links.Select(link => link.Reference).ToArray();
      return true;
    }

    private void AddLink()
    {
      var modules = (ModuleCollection)Modules_ComboBox.Tag;
      if (Modules_ComboBox.SelectedIndex < 0)
      {
        return;
      }

      var module = modules.Items[Modules_ComboBox.SelectedIndex];
      // Makes sure the session has its native client before Client is used; the out value is
      // ignored.
      _session.EnsureNativeClient(out _);
      if (_session.Client.ShowModuleXml(module.ProgramAlias, module.DataField, module.Description, out var data_value, out var description))
      {
        // The reference joins the prefix code and the data value with no separator, e.g. prefix AB
        // and value 123 give AB123.
        _links.Add((description, module.PrefixCode + data_value));
        RefreshLinks();
      }
      else
      {
        _logger.LogInformation("No record chosen in module " + module.DisplayName);
      }
    }

    private void RemoveSelectedLinks()
    {
      // Removes the highest index first, working on a copied list, so that each removal leaves the
      // lower indices pointing at the right links; with 1 and 3 selected, removing 1 first would
      // move the old 3 to 2.
      foreach (var index in Links_ListBox.SelectedIndices.Cast<int>().OrderByDescending(index => index).ToList())
      {
        _links.RemoveAt(index);
      }
      RefreshLinks();
    }

    private void RefreshLinks()
    {
      Links_ListBox.Items.Clear();
      foreach (var link in _links)
      {
        Links_ListBox.Items.Add($"{link.Description} ({link.Reference})");
      }
    }
  }
}
