// Written for the build: the first commit calls this dialog (the options' audit ODBC data source browse) but does
// not ship it. The plainest form its caller needs: the machine's and the user's ODBC data source names in a list,
// OK and Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.WinForms;

internal class OdbcSource_Dialog : FenveTia
{
    private const string DATA_SOURCES_KEY = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";

    private readonly ListBox DataSources_ListBox = new ListBox { Left = 12, Top = 12, Width = 300, Height = 200 };

    public OdbcSource_Dialog(AppContext app_context, string data_source_name, ILogger logger) : base(app_context, logger)
    {
        DataSourceName = data_source_name ?? string.Empty;
        Text = "Select ODBC Data Source";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new System.Drawing.Size(324, 260);
        var ok_button = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 150, Top = 225 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 237, Top = 225 };
        DataSources_ListBox.DoubleClick += (_, _) => { if (DataSources_ListBox.SelectedItem != null) { DialogResult = DialogResult.OK; } };
        Controls.AddRange(new Control[] { DataSources_ListBox, ok_button, cancel_button });
        AcceptButton = ok_button;
        CancelButton = cancel_button;
    }

    /// <summary>The data source chosen (on OK), else the one the dialog was opened with.</summary>
    public string DataSourceName { get; private set; }

    /// <summary>Lists the data sources with the current one selected; true when one is chosen with OK.</summary>
    public bool ShowOdbcDsnBrowser(IWin32Window owner)
    {
        var names = DataSourceNames();
        DataSources_ListBox.Items.AddRange(names.Cast<object>().ToArray());
        var current = names.FindIndex(name => string.Equals(name, DataSourceName, StringComparison.OrdinalIgnoreCase));
        if (current > -1)
        {
            DataSources_ListBox.SelectedIndex = current;
        }

        if (ShowDialog(owner) != DialogResult.OK || DataSources_ListBox.SelectedItem is not string chosen)
        {
            return false;
        }

        DataSourceName = chosen;
        return true;
    }

    // The user's data sources and the machine's (both registry views), each name once, in name order.
    private List<string> DataSourceNames()
    {
        var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (hive, view) in new[] { (RegistryHive.CurrentUser, RegistryView.Default), (RegistryHive.LocalMachine, RegistryView.Registry64), (RegistryHive.LocalMachine, RegistryView.Registry32) })
        {
            try
            {
                using var root = RegistryKey.OpenBaseKey(hive, view);
                using var key = root.OpenSubKey(DATA_SOURCES_KEY);
                foreach (var name in key?.GetValueNames() ?? Array.Empty<string>())
                {
                    names.Add(name);
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Unable to read the ODBC data sources of {hive}: {ex}", hive, ex.Message);
            }
        }
        return names.ToList();
    }
}
