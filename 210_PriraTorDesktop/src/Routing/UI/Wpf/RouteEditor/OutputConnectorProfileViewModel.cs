/*
 * Holds the bindable state of the output connector profile editor. The presenter both writes this
 * state and reacts to its change notifications. Validation errors live in a DataErrorInfo, and its
 * property changes are raised again here, so bindings that use IDataErrorInfo query it again. The
 * connector choices are kept in a dictionary keyed by item Value, while the other properties are
 * plain fields raised through the base class setters.
 */
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;
using System.ComponentModel;
using IDataErrorInfo = System.ComponentModel.IDataErrorInfo;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;

internal class OutputConnectorProfileViewModel : ObservableObject, IDataErrorInfo
{
    private bool _showWaitSpinner;
    private bool _enabled;
    private bool _connectorIsValid;
    private bool _hasManyActionTypes;
    private bool _hasVisibleOutputSettings;
    private bool _enableConnectionSettings;
    private bool _hasVisibleConnectionSettings;
    private bool _isDynamicConnectionProfile;
    private string _name = string.Empty;
    /// <summary>
    /// Keyed by each item's Value. The Connectors getter builds a new list from this dictionary on
    /// every read.
    /// </summary>
    private Dictionary<string, ValueBackedComboBoxItem<string>> _connectors = new Dictionary<string, ValueBackedComboBoxItem<string>>();
    private string _connectorId = string.Empty;
    private string _connectorName = string.Empty;
    private string _actionTypeId = string.Empty;
    private string _actionTypeName = string.Empty;
    private List<ValueBackedComboBoxItem<string>> _actionTypes = new List<ValueBackedComboBoxItem<string>>();
    private IReadOnlyList<IntegrationSettingViewModel> _outputSettings = Array.Empty<IntegrationSettingViewModel>();
    private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings = Array.Empty<IntegrationSettingViewModel>();
    private IList<ConnectionProfileItem> _connectionProfiles = new List<ConnectionProfileItem>();
    private string _selectedConnectionProfileId = string.Empty;
    private string _dynamicConnectionProfileName = string.Empty;

    public OutputConnectorProfileViewModel()
    {
        Errors = new DataErrorInfo();
        // Raises the same property name that changed in Errors, so the bound field for that
        // property reads its error message again.
        Errors.PropertyChanged += (s, e) => NotifyPropertyChanged(e.PropertyName);
    }

    public bool ShowWaitSpinner
    {
        get => _showWaitSpinner;
        set => SetValueProperty(ref _showWaitSpinner, value);
    }

    /// <summary>
    /// Set by the presenter to a command that cancels the running task.
    /// </summary>
    public IDelegateCommand CancelTask { get; set; }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool Enabled
    {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    public List<ValueBackedComboBoxItem<string>> Connectors
    {
        get => _connectors.Values.ToList();
        set
        {
            // A null value gives an empty dictionary. Two items with the same Value make
            // ToDictionary throw.
            _connectors = (value ?? System.Linq.Enumerable.Empty<ValueBackedComboBoxItem<string>>())
                .ToDictionary(x => x.Value, x => x) ?? new Dictionary<string, ValueBackedComboBoxItem<string>>();
            NotifyPropertyChanged(nameof(Connectors));
        }
    }

    public string ConnectorId
    {
        get => _connectorId;
        set => SetProperty(ref _connectorId, value);
    }

    public string ConnectorName
    {
        get => _connectorName;
        set => SetProperty(ref _connectorName, value);
    }

    public bool ConnectorIsValid
    {
        get => _connectorIsValid;
        set => SetValueProperty(ref _connectorIsValid, value);
    }

    public string ActionTypeId
    {
        get => _actionTypeId;
        set => SetProperty(ref _actionTypeId, value);
    }

    public string ActionTypeName
    {
        get => _actionTypeName;
        set => SetProperty(ref _actionTypeName, value);
    }

    public List<ValueBackedComboBoxItem<string>> ActionTypes
    {
        get => _actionTypes;
        set
        {
            // Only a different list reference replaces the list. Changing items inside the current
            // list raises nothing.
            if (value == _actionTypes)
            {
                return;
            }

            _actionTypes = value;
            NotifyPropertyChanged(nameof(ActionTypes));
            // For example, two items give true, one item gives false, and null also gives false,
            // because the lifted comparison with null is false.
            HasManyActionTypes = value?.Count > 1;
        }
    }

    public bool HasManyActionTypes
    {
        get => _hasManyActionTypes;
        // Only the ActionTypes setter changes this value.
        private set => SetValueProperty(ref _hasManyActionTypes, value);
    }

    public IReadOnlyList<IntegrationSettingViewModel> OutputSettings
    {
        get { return _outputSettings; }
        set { SetProperty(ref _outputSettings, value); }
    }

    public bool HasVisibleOutputSettings
    {
        get => _hasVisibleOutputSettings;
        set => SetValueProperty(ref _hasVisibleOutputSettings, value);
    }

    public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings
    {
        get { return _connectionSettings; }
        set { SetProperty(ref _connectionSettings, value); }
    }

    /// <summary>
    /// The presenter sets this to true only when the "none" connection profile choice is selected.
    /// </summary>
    public bool EnableConnectionSettings
    {
        get => _enableConnectionSettings;
        set => SetValueProperty(ref _enableConnectionSettings, value);
    }

    public bool HasVisibleConnectionSettings
    {
        get => _hasVisibleConnectionSettings;
        set => SetValueProperty(ref _hasVisibleConnectionSettings, value);
    }

    public IList<ConnectionProfileItem> ConnectionProfiles
    {
        get => _connectionProfiles;
        set => SetProperty(ref _connectionProfiles, value);
    }

    public string SelectedConnectionProfileId
    {
        get => _selectedConnectionProfileId;
        set => SetProperty(ref _selectedConnectionProfileId, value);
    }

    /// <summary>
    /// Set when the selected connection profile item is dynamic. DynamicConnectionProfileName then
    /// holds the name that Save stores in the reference.
    /// </summary>
    public bool IsDynamicConnectionProfile
    {
        get => _isDynamicConnectionProfile;
        set => SetValueProperty(ref _isDynamicConnectionProfile, value);
    }

    public string DynamicConnectionProfileName
    {
        get => _dynamicConnectionProfileName;
        set => SetProperty(ref _dynamicConnectionProfileName, value);
    }

    public DataErrorInfo Errors { get; }

    /// <summary>
    /// The IDataErrorInfo members are implemented explicitly and pass through to Errors, so they
    /// are only visible through the interface.
    /// </summary>
    string IDataErrorInfo.Error => Errors.Error;

    string IDataErrorInfo.this[string property_name] => Errors[property_name];
}
