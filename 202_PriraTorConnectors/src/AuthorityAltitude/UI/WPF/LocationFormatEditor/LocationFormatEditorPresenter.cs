/*
 * Runs a modal dialog for editing the list of location fields for one location type. The
 * constructor turns the supplied configurations into editable rows, wires the load, OK and Cancel
 * commands, and attaches the view. Rows can be replaced wholesale from an XML file. After the
 * dialog closes, the caller reads Fields to get the edited list back as configurations.
 */
using PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;

internal class LocationFormatEditorPresenter : PresenterWindowBaseDeprecated<LocationFormatEditorViewModel>
{
    private readonly ILogger _logger;
    /// <summary>
    /// Picks which location's fields are read when the list is reloaded from XML.
    /// </summary>
    private readonly ContentManagerLocationTypes _locationType;

    public LocationFormatEditorPresenter(
        ILogger logger,
        ContentManagerLocationTypes location_type,
        IEnumerable<LocationFieldConfiguration> location_fields)
    {
        _logger = logger;
        _locationType = location_type;

        // The commands must exist before the view is attached, because the view binds to them when
        // it takes this view model.
        ViewModel = new LocationFormatEditorViewModel
        {
            WindowTitle = "TRIM Location Fields",
            Fields = new ObservableCollection<LocationFieldViewModel>(
                location_fields.Select(LocationFieldViewModel.FromConfiguration)),
            LoadFromXmlCommand =
                new DelegateCommand(LoadFromXml),
            CancelCommand = new DelegateCommand(Cancel),
            OkCommand = new DelegateCommand(Ok)
        };

        AttachViewModelEvents();

        var view = new LocationFormatEditorView();

        AttachView(view);
    }

    /// <summary>
    /// Rows whose field name is empty or whitespace are dropped, so blank rows added in the grid
    /// never come back as configurations; value formats are passed through as typed.
    /// </summary>
    public IEnumerable<LocationFieldConfiguration> Fields => ViewModel.Fields
        .Where(x => !string.IsNullOrWhiteSpace(x.TrimFieldName))
        .Select(x => new LocationFieldConfiguration(x.TrimFieldName, x.ValueFormat));

    /// <summary>
    /// Lets the user pick an XML file and replaces the whole row list with the fields it holds for
    /// the current location type; any failure is logged and shown, and the existing rows stay as
    /// they were.
    /// </summary>
    public void LoadFromXml()
    {
        try
        {
            var openFileDialog
                = new OpenFileDialog
                {
                    Filter = "XML|*.xml",
                    FilterIndex = 0
                };

            // ShowDialog returns a nullable bool, so both Cancel (false) and a closed dialog
            // (null) end the method here without touching the rows.
            if (openFileDialog.ShowDialog(View) != true)
            {
                return;
            }

            using var stream = openFileDialog.OpenFile();

            var reader = new TrimConfigurationXmlReader(stream);

            // Names are compared case-insensitively and only the first entry of each name is kept,
            // so "Title" followed by "TITLE" yields one row, with the format from "Title".
            var fields = reader
                .ReadLocationFields(_locationType)
                .GroupBy(x => x.TrimFieldName.ToLowerInvariant())
                .Select(x => x.First())
                .ToList();

            // A new collection is assigned rather than the old one refilled, so the view model
            // must raise a change for Fields for the grid to rebind.
            ViewModel.Fields = new ObservableCollection<LocationFieldViewModel>(
                fields.Select(LocationFieldViewModel.FromConfiguration));
        }
        catch (Exception exc)
        {
            _logger.LogError("Load from xml failed. Ex={Exception}", exc);

            MessageBox.Show(exc.Message, "Load Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    public void Ok()
    {
        // Setting DialogResult closes a window opened with ShowDialog and makes that call return
        // this value.
        View.DialogResult = true;
    }

    public void Cancel()
    {
        View.DialogResult = false;
    }
}
