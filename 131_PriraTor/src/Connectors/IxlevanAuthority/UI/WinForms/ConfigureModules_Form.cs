using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.IxlevanAuthority.Client;

namespace PriraTor.Connectors.IxlevanAuthority.UI.WinForms
{
  /// <summary>
  /// Edits the Link Modules setting: one row per module the operator may link to (display name, program alias,
  /// reference prefix, data field and description format). OK hands back the rows that name every part; rows with a
  /// part missing are dropped and logged.
  /// </summary>
  internal class ConfigureModules_Form : Form
  {
    private static readonly string[] COLUMNS = { "Display Name", "Program Alias", "Prefix Code", "Data Field", "Description" };

    private readonly ILogger _logger;
    private readonly DataGridView Modules_DataGridView = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true, AllowUserToDeleteRows = true };

    public ConfigureModules_Form(ILogger logger)
    {
      _logger = logger;

      Text = "Configure Link Modules";
      StartPosition = FormStartPosition.CenterParent;
      Width = 760;
      Height = 360;

      foreach (var column in COLUMNS)
      {
        Modules_DataGridView.Columns.Add(column.Replace(" ", ""), column);
      }
      Modules_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

      var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, AutoSize = true };
      var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, AutoSize = true };
      var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, AutoSize = true };
      buttons.Controls.Add(cancel_button);
      buttons.Controls.Add(ok_button);

      Controls.Add(Modules_DataGridView);
      Controls.Add(buttons);
      AcceptButton = ok_button;
      CancelButton = cancel_button;
    }

    /// <summary>
    /// Shows the modules of the collection; on OK the collection is replaced by the rows as edited.
    /// </summary>
    internal bool ShowDialog(ref ModuleCollection module_collection)
    {
      Modules_DataGridView.Rows.Clear();
      foreach (var module in module_collection?.Items ?? new List<Module>())
      {
        Modules_DataGridView.Rows.Add(module.DisplayName, module.ProgramAlias, module.PrefixCode, module.DataField, module.Description);
      }

      if (ShowDialog() != DialogResult.OK)
      {
        return false;
      }

      var modules = new List<Module>();
      foreach (DataGridViewRow row in Modules_DataGridView.Rows)
      {
        if (row.IsNewRow)
        {
          continue;
        }

        var cells = row.Cells.Cast<DataGridViewCell>().Select(cell => Convert.ToString(cell.Value)?.Trim() ?? "").ToArray();
        if (cells.Any(string.IsNullOrEmpty))
        {
          _logger.LogWarning("Skipping incomplete module row: " + string.Join(", ", cells));
          continue;
        }

        modules.Add(new Module { DisplayName = cells[0], ProgramAlias = cells[1], PrefixCode = cells[2], DataField = cells[3], Description = cells[4] });
      }

      module_collection = new ModuleCollection { Items = modules };
      return true;
    }
  }
}
