/*
 * Drives the dialog that edits one upload condition: always run, run when, or skip when an input
 * value compares in a chosen way to a given value. The constructor copies the model into a new
 * view model and matches the stored input to one of the offered source rows. It then sets the
 * dependent flags and the preview from the current record, and only then wires the commands and
 * property-change handling. Later edits to the action type, selected source, static value or
 * mapping rerun those steps. The model is written back only on Save.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Uploads.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Uploads.UI.Wpf;

internal class UploadConditionPresenter : PresenterWindowBaseDeprecated<UploadConditionViewModel>
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    private readonly UploadConditionConfiguration _model;
    /// <summary>
    /// May be null; then no record preview is shown and its value stays empty.
    /// </summary>
    private readonly IUploadIndexRecord _currentRecord;
    
    public UploadConditionPresenter(
        AppContext app_context,
        UploadConditionConfiguration model,
        IEnumerable<Upload_Form.SourceFieldRow> input_sources,
        IUploadIndexRecord current_record,
        ILogger logger)
    {
        // The app context and model are required; the record and logger are not checked.
        _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        _model = model ?? throw new ArgumentNullException(nameof(model));
        _currentRecord = current_record;
        _logger = logger;

        var view_model = new UploadConditionViewModel();
        view_model.InputSources = new ObservableCollection<Upload_Form.SourceFieldRow>(input_sources);
        view_model.ActionTypes = new ObservableCollection<ValueBackedComboBoxItem<UploadConditionActionTypes>>(new[]
        {
            new ValueBackedComboBoxItem<UploadConditionActionTypes>("Always Run", UploadConditionActionTypes.None),
            new ValueBackedComboBoxItem<UploadConditionActionTypes>("Run When", UploadConditionActionTypes.RunWhen),
            new ValueBackedComboBoxItem<UploadConditionActionTypes>("Skip When", UploadConditionActionTypes.SkipWhen)
        });

        view_model.ComparisonTypes = new ObservableCollection<ValueBackedComboBoxItem<UploadConditionComparisonTypes>>(new[]
        {
            new ValueBackedComboBoxItem<UploadConditionComparisonTypes>("Contains", UploadConditionComparisonTypes.Contains),
            new ValueBackedComboBoxItem<UploadConditionComparisonTypes>("Ends With", UploadConditionComparisonTypes.EndsWith),
            new ValueBackedComboBoxItem<UploadConditionComparisonTypes>("Equals", UploadConditionComparisonTypes.Equals),
            new ValueBackedComboBoxItem<UploadConditionComparisonTypes>("Not Equals", UploadConditionComparisonTypes.NotEquals),
            new ValueBackedComboBoxItem<UploadConditionComparisonTypes>("Starts With", UploadConditionComparisonTypes.StartsWith)
        });

        view_model.ActionType = _model.ActionType;
       
        // Maps the model's stored source and CSV column back to a row of the list, falling back to
        // the static-value row.
        view_model.SelectedInputSource = FindInputSourceOrStaticValue(input_sources, 
                                                                            model.InputValue.ValueSource,
                                                                            model.InputValue.CsvColumnIndex);
        
        
        
        view_model.InputStaticValue = _model.InputValue.StaticValue;
        view_model.InputXmlMapping = _model.InputValue.XmlMapping;

        view_model.ComparisonType = _model.ComparisonType;
        view_model.ComparisonValue = _model.ComparisonValue;

        ViewModel = view_model;

        // These run once by hand because property-change handling is attached only afterwards.
        // ApplyInputSourceSelection must come before UpdateCurrentRecordValue, which reads the
        // source and column it sets.
        OnActionTypeChanged();
        ApplyInputSourceSelection();
        UpdateCurrentRecordValue();
        
        
        ViewModel.Save = Register(new DelegateCommand(OnSave, () => true));
        ViewModel.Cancel = Register(new DelegateCommand(OnCancel, () => true));
        
        AttachViewModelEvents();
    }

    /// <summary>
    /// CSV rows match on both type and column index, so each column is its own row; other sources
    /// match on type alone and take the first row. Example: CsvData column 3 with no row for column
    /// 3 falls back to the static-value row. First throws if input_sources has no static-value row.
    /// </summary>
    private static Upload_Form.SourceFieldRow FindInputSourceOrStaticValue(IEnumerable<Upload_Form.SourceFieldRow> input_sources, UploadFieldSources value_source, int csv_column_index)
    {
        Upload_Form.SourceFieldRow source = null;
        if (value_source == UploadFieldSources.CsvData)
        {
            source = input_sources.FirstOrDefault(i => 
                i.ValueType == UploadFieldSources.CsvData 
                && i.CsvColumnIndex == csv_column_index);
        }
        else
        {
            source = input_sources.FirstOrDefault(i =>
                i.ValueType == value_source);
        }

        return source ?? input_sources.First(i => i.ValueType == UploadFieldSources.StaticValue); // default to static value
    }

    private void OnActionTypeChanged()
    {
        // None is the "Always Run" choice, so the comparison settings are disabled for it.
        if (ViewModel.ActionType == UploadConditionActionTypes.None)
        {
            ViewModel.CanEnableConditionSettings = false;
            return;
        }
        ViewModel.CanEnableConditionSettings = true;
    }

    /// <summary>
    /// Copies the row's type and column into the view model. It then shows only the editor that
    /// type uses: static text for StaticValue, a mapping for index, XML and JSON data, and neither
    /// for other sources such as CSV.
    /// </summary>
    private void ApplyInputSourceSelection()
    {
        ViewModel.InputValueSource = ViewModel.SelectedInputSource.ValueType;
        ViewModel.InputCsvColumnIndex = ViewModel.SelectedInputSource.CsvColumnIndex;
        ViewModel.CanShowStaticValue = false;
        ViewModel.CanShowXmlMapping = false;
        // The record preview is shown whenever a record was supplied, whatever the source.
        ViewModel.CanShowRecordValue = _currentRecord != null;
        
        switch (ViewModel.InputValueSource)
        {
            case UploadFieldSources.StaticValue:
                ViewModel.CanShowStaticValue = true;
                break;
            
            case UploadFieldSources.IndexData:
            case UploadFieldSources.XmlData:
            case UploadFieldSources.JsonData:
                ViewModel.CanShowXmlMapping = true;
                break;
        }
    }

    /// <summary>
    /// Recomputes the preview by asking the record for its value, using a placeholder replacer
    /// bound to that record. With no record the preview is empty. On error, the exception is logged
    /// and the previous preview stays.
    /// </summary>
    private void UpdateCurrentRecordValue()
    {
        try
        {
            var upload = SettingsUtil.CurrentUpload(_appContext);

            PlaceholderReplacer place_holder_replacer = UploadPlaceholderReplacerFactory.Create(upload, _appContext, _logger, _currentRecord);
            string value = _currentRecord?.GetValue(ViewModel.InputValueSource, ViewModel.InputStaticValue, ViewModel.InputCsvColumnIndex, ViewModel.InputXmlMapping, 
                                                                                                        place_holder_replacer) ?? string.Empty;
            ViewModel.CurrentRecordValue = value;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Writes the view model's fields back into the caller's model, then closes the dialog with a
    /// true result. Static value and mapping are saved even when the chosen source does not show
    /// them.
    /// </summary>
    private void OnSave()
    {
        _model.ActionType = ViewModel.ActionType;
        
        _model.InputValue.ValueSource = ViewModel.InputValueSource;
        _model.InputValue.CsvColumnIndex = ViewModel.InputCsvColumnIndex;
        _model.InputValue.StaticValue = ViewModel.InputStaticValue;
        _model.InputValue.XmlMapping = ViewModel.InputXmlMapping;

        _model.ComparisonType = ViewModel.ComparisonType;
        _model.ComparisonValue = ViewModel.ComparisonValue;

        View.DialogResult = true;
    }

    private void OnCancel()
    {
        View.DialogResult = false;
    }

    /// <summary>
    /// A source change updates the flags before the preview; static value and mapping changes only
    /// refresh the preview. Comparison edits need nothing until Save.
    /// </summary>
    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(UploadConditionViewModel.ActionType):
                OnActionTypeChanged();
                break;
            case nameof(UploadConditionViewModel.SelectedInputSource):
                ApplyInputSourceSelection();
                UpdateCurrentRecordValue();
                break;

            case nameof(UploadConditionViewModel.InputStaticValue):
            case nameof(UploadConditionViewModel.InputXmlMapping):
                UpdateCurrentRecordValue();
                break;
        }
        
        base.OnViewModelPropertyChanged(sender, e);
    }
}
