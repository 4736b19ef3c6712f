/*
 * Holds the state the condition window binds to. Value-type properties are set through
 * SetValueProperty and reference-type properties through SetProperty, both from the base class;
 * the presenter handles the change notifications. The Can flags are set only by the presenter, to
 * enable or show parts of the window. String fields start empty rather than null. The option lists
 * and commands are plain properties that the presenter fills in.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Uploads.UI.WinForms;
using PriraTor.UI.Wpf.Framework;
using System.Collections.ObjectModel;

namespace PriraTor.Desktop.Uploads.UI.Wpf;

internal class UploadConditionViewModel : ObservableObject
{

    private UploadConditionActionTypes _actionType;
    private bool _canEnableConditionSettings;
    
    /// <summary>
    /// The row chosen in the list. InputValueSource and InputCsvColumnIndex are copies of its
    /// values made by the presenter, and those copies are what Save stores.
    /// </summary>
    private Upload_Form.SourceFieldRow _selectedInputSource;
    private UploadFieldSources _inputValueSource;
    private int _inputCsvColumnIndex;
    
    private bool _canShowStaticValue;
    private string _inputStaticValue = string.Empty;

    private bool _canShowXmlMapping;
    private string _inputXmlMapping = string.Empty;

    private bool _canShowRecordValue;
    /// <summary>
    /// Preview only; it is never written back to the model.
    /// </summary>
    private string _currentRecordValue = string.Empty;

    private UploadConditionComparisonTypes _comparisonType;
    private string _comparisonValue = string.Empty;


    
    public UploadConditionActionTypes ActionType
    {
        get { return _actionType; }
        set { SetValueProperty(ref _actionType, value); }
    }

    public bool CanEnableConditionSettings
    {
        get { return _canEnableConditionSettings; }
        set { SetValueProperty(ref _canEnableConditionSettings, value); }
    }

    public Upload_Form.SourceFieldRow SelectedInputSource
    {
        get { return _selectedInputSource; }
        set { SetProperty(ref _selectedInputSource, value); }
    }

    public UploadFieldSources InputValueSource
    {
        get {  return _inputValueSource; }
        set { SetValueProperty(ref _inputValueSource, value); }
    }

    public int InputCsvColumnIndex
    {
        get {  return _inputCsvColumnIndex; }
        set { SetValueProperty(ref _inputCsvColumnIndex, value); }
    }
    
    public bool CanShowStaticValue
    {
        get { return _canShowStaticValue; }
        set { SetValueProperty(ref _canShowStaticValue, value); }
    }

    public string InputStaticValue
    {
        get { return _inputStaticValue; }
        set { SetProperty(ref _inputStaticValue, value); }
    }

    public bool CanShowXmlMapping
    {
        get { return _canShowXmlMapping; }
        set { SetValueProperty(ref _canShowXmlMapping, value); }
    }

    public string InputXmlMapping
    {
        get { return _inputXmlMapping; }
        set { SetProperty(ref _inputXmlMapping, value); }
    }
    
    public bool CanShowRecordValue
    {
        get { return _canShowRecordValue; }
        set { SetValueProperty(ref _canShowRecordValue, value); }
    }

    public string CurrentRecordValue
    {
        get { return _currentRecordValue; }
        set { SetProperty(ref _currentRecordValue, value); }
    }

    public UploadConditionComparisonTypes ComparisonType
    {
        get {  return _comparisonType; }
        set { SetValueProperty(ref _comparisonType, value); }
    }

    public string ComparisonValue
    {
        get { return _comparisonValue; }
        set { SetProperty(ref _comparisonValue, value); }
    }

    /// <summary>
    /// Assigning these raises no change notification; the presenter sets them before it assigns
    /// ViewModel.
    /// </summary>
    public ObservableCollection<Upload_Form.SourceFieldRow> InputSources { get; set; }
    
    public ObservableCollection<ValueBackedComboBoxItem<UploadConditionActionTypes>> ActionTypes { get; set; }

    public ObservableCollection<ValueBackedComboBoxItem<UploadConditionComparisonTypes>> ComparisonTypes { get; set; }

    /// <summary>
    /// Set by the presenter after the view model is assigned; both run OnSave and OnCancel and are
    /// always executable.
    /// </summary>
    public IDelegateCommand Save { get; set; }
    public IDelegateCommand Cancel { get; set; }
}
