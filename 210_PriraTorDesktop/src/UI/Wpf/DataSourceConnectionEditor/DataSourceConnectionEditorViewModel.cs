/*
 * Bindable state for the connector editor: connector, profile and action choices plus the two
 * setting lists, whose change notifications the presenter listens to and reloads from. Validation
 * errors live in a DataErrorInfo whose property changes are re-raised on this object, and the
 * IDataErrorInfo members forward to it so WPF bindings can show per-property errors.
 */
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

internal class DataSourceConnectionEditorViewModel : ObservableObject, IDataErrorInfo
{
    private bool _connectorIsValid;
    private bool _hasManyActionTypes;
    private bool _hasVisibleActionSettings;
    private bool _enableConnectionSettings;
    private bool _hasVisibleConnectionSettings;
    private bool _isDynamicConnectionProfile;

    public DataSourceConnectionEditorViewModel()
        : base()
    {
        Errors = new DataErrorInfo();
        // Re-raises each Errors property change under the same name, so a RaiseError on
        // ConnectorId notifies bindings on ConnectorId.
        Errors.PropertyChanged += (s, e) => NotifyPropertyChanged(e.PropertyName!);
    }

    /// <summary>
    /// Items are keyed by their Value, so the setter throws on two items with the same value and
    /// turns null into an empty set. Each read of Connectors builds a new list from the dictionary
    /// values.
    /// </summary>
    private Dictionary<string, ValueBackedComboBoxItem<string>> _connectors = [];
    public List<ValueBackedComboBoxItem<string>> Connectors
    {
        get => _connectors.Values.ToList();
        set
        {
            _connectors = value?.ToDictionary(x => x.Value, x => x) ?? [];
            NotifyPropertyChanged(nameof(Connectors));
        }
    }

    private string _connectorId = string.Empty;
    public string ConnectorId
    {
        get => _connectorId;
        set => SetProperty(ref _connectorId, value);
    }

    private string _connectorName = string.Empty;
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

    private string _actionTypeId = string.Empty;
    public string ActionTypeId
    {
        get => _actionTypeId;
        set => SetProperty(ref _actionTypeId, value);
    }

    private string _actionTypeName = string.Empty;
    public string ActionTypeName
    {
        get => _actionTypeName;
        set => SetProperty(ref _actionTypeName, value);
    }

    private List<ValueBackedComboBoxItem<string>> _actionTypes = [];
    public List<ValueBackedComboBoxItem<string>> ActionTypes
    {
        get => _actionTypes;
        set
        {
            // Compared by reference, so only a different list instance notifies.
            // HasManyActionTypes follows the count: null or one item gives false, two or more give
            // true.
            if (value != _actionTypes)
            {
                _actionTypes = value;
                NotifyPropertyChanged(nameof(ActionTypes));
                HasManyActionTypes = value?.Count > 1;
            }
        }
    }

    public bool HasManyActionTypes
    {
        get => _hasManyActionTypes;
        // Private setter: it changes only through the ActionTypes setter.
        private set => SetValueProperty(ref _hasManyActionTypes, value);
    }

    /// <summary>
    /// Setting lists start as empty arrays so bindings never see null before the presenter fills
    /// them.
    /// </summary>
    private IReadOnlyList<IntegrationSettingViewModel> _actionSettings = Array.Empty<IntegrationSettingViewModel>();
    public IReadOnlyList<IntegrationSettingViewModel> ActionSettings
    {
        get => _actionSettings;
        set => SetProperty(ref _actionSettings, value);
    }

    public bool HasVisibleActionSettings
    {
        get => _hasVisibleActionSettings;
        set => SetValueProperty(ref _hasVisibleActionSettings, value);
    }

    private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings = Array.Empty<IntegrationSettingViewModel>();
    public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings
    {
        get => _connectionSettings;
        set => SetProperty(ref _connectionSettings, value);
    }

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

    /// <summary>
    /// Filled by the presenter for the loaded connector and emptied when no connector is loaded.
    /// </summary>
    private IList<ConnectionProfileItem> _connectionProfiles = [];
    public IList<ConnectionProfileItem> ConnectionProfiles
    {
        get => _connectionProfiles;
        set => SetProperty(ref _connectionProfiles, value);
    }

    /// <summary>
    /// Holds a ConnectionProfileItem Uid; the presenter finds the item ignoring case and throws if
    /// it is absent.
    /// </summary>
    private string _selectedConnectionProfileId = string.Empty;
    public string SelectedConnectionProfileId
    {
        get => _selectedConnectionProfileId;
        set => SetProperty(ref _selectedConnectionProfileId, value);
    }

    public bool IsDynamicConnectionProfile
    {
        get => _isDynamicConnectionProfile;
        set => SetValueProperty(ref _isDynamicConnectionProfile, value);
    }

    /// <summary>
    /// Used only for dynamic profiles; Save passes it with the selected item to build the stored
    /// profile reference.
    /// </summary>
    private string _dynamicConnectionProfileName = string.Empty;
    public string DynamicConnectionProfileName
    {
        get => _dynamicConnectionProfileName;
        set => SetProperty(ref _dynamicConnectionProfileName, value);
    }


    public DataErrorInfo Errors { get; }

    string IDataErrorInfo.Error => Errors.Error;
    string IDataErrorInfo.this[string property_name] => Errors[property_name!];
}
