using PriraTor.Desktop.Case.UI.Wpf;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

/// <summary>
/// MVVM view model interface for job editor import profile settings
/// </summary>
internal class JobEditorImportProfileViewModel : JobEditorBaseViewModel
{
    #region Member Variables
    
    private string _name = string.Empty;
    private bool _enabled;
    private Dictionary<string, ValueBackedComboBoxItem<string>> _connectors = new();
    private string _connectorId = string.Empty;
    private string _connectorName = string.Empty;
    private bool _connectorIsValid;
    private string _ActionTypeId = string.Empty;
    private string _actionTypeName = string.Empty;
    private List<ValueBackedComboBoxItem<string>> _actionTypes = [];
    private bool _hasManyActionTypes;
    private IReadOnlyList<IntegrationSettingViewModel> _importSettings = [];
    private bool _hasVisibleImportSettings;
    private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings = [];
    private bool _enableConnectionSettings;
    private bool _hasVisibleConnectionSettings;
    private IList<ConnectionProfileItem> _connectionProfiles = [];
    private string _selectedConnectionProfileId = string.Empty;
    private bool _isDynamicConnectionProfile;
    private string _dynamicConnectionProfileName = string.Empty;
    
    #endregion
    
    #region Properties
    
    /// <summary>
    /// Represents the name of the job editor import profile
    /// </summary>
    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }
    
    /// <summary>
    /// Represents whether or not the job editor import profile is enabled
    /// </summary>
    public bool Enabled {
        get => _enabled;
        set => SetValueProperty(ref _enabled, value);
    }

    /// <summary>
    /// Represents the list of connectors.
    /// </summary>
    public List<ValueBackedComboBoxItem<string>> Connectors
    {
        // A new list is built on every read, so edits to the returned list do not change the
        // stored connectors.
        get => _connectors.Values.ToList();
        set
        {
            // Keyed by value, so two items with the same value make ToDictionary throw, and a null
            // list throws as well.
            _connectors = value.ToDictionary(x => x.Value, x => x);
            // Notified on every set, even with the same items.
            NotifyPropertyChanged(nameof(Connectors));
        }
    }

    /// <summary>
    /// Represents the selected connector Id
    /// </summary>
    public string ConnectorId
    {
        get => _connectorId;
        set => SetProperty(ref _connectorId, value);
    }
    
    /// <summary>
    /// Represents the name of the current / selected connector
    /// </summary>
    public string ConnectorName {
        get => _connectorName;
        set => SetProperty(ref _connectorName, value);
    }
    
    /// <summary>
    /// Determines if the current connector is valid / registered with the application
    /// </summary>
    public bool ConnectorIsValid {
        get => _connectorIsValid;
        set => SetValueProperty(ref _connectorIsValid, value);
    }

    /// <summary>
    /// Represents the selected action type Id
    /// </summary>
    public string ActionTypeId
    {
        get => _ActionTypeId;
        set => SetProperty(ref _ActionTypeId, value);
    }
    
    /// <summary>
    /// Represents the name of the current / selected action type
    /// </summary>
    public string ActionTypeName {
        get => _actionTypeName;
        set => SetProperty(ref _actionTypeName, value);
    }

    /// <summary>
    /// Gets the list of action types
    /// </summary>
    /// <value>
    /// A list of action types.
    /// </value>
    public List<ValueBackedComboBoxItem<string>> ActionTypes {
        get => _actionTypes;
        set
        {
            // Compared by reference; reassigning the same list instance raises nothing and leaves
            // HasManyActionTypes untouched.
            if (value != _actionTypes)
            {
                _actionTypes = value;
                NotifyPropertyChanged(nameof(ActionTypes));
                // True only for two or more types, so with a single type there is nothing to
                // choose between; null gives false.
                HasManyActionTypes = value?.Count > 1;
            }
        }
    }
    
    /// <summary>
    /// Determines if there are many action types or not
    /// </summary>
    public bool HasManyActionTypes
    {
        get => _hasManyActionTypes;
        private set => SetValueProperty(ref _hasManyActionTypes, value);
    }
    
    /// <summary>
    /// Exposes the integration import view settings
    /// </summary>
    public IReadOnlyList<IntegrationSettingViewModel> ImportSettings
    {
        get => _importSettings;
        set => SetProperty(ref _importSettings, value);
    }
    
    /// <summary>
    /// Exposes the integration import view settings visibility state
    /// </summary>
    public bool HasVisibleImportSettings {
        get => _hasVisibleImportSettings;
        set => SetValueProperty(ref _hasVisibleImportSettings, value);
    }

    /// <summary>
    /// Exposes the integration connection view settings
    /// </summary>
    public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings
    {
        get => _connectionSettings;
        set => SetProperty(ref _connectionSettings, value);
    }
    
    /// <summary>
    /// Determines whether connection settings should be editable (true when "None" is selected)
    /// </summary>
    public bool EnableConnectionSettings {
        get => _enableConnectionSettings;
        set => SetValueProperty(ref _enableConnectionSettings, value);
    }
    
    /// <summary>
    /// Exposes the integration connection view settings visibility state
    /// </summary>
    public bool HasVisibleConnectionSettings {
        get => _hasVisibleConnectionSettings;
        set => SetValueProperty(ref _hasVisibleConnectionSettings, value);
    }

    
    /// <summary>
    /// Represents the list of connection profiles for this integration
    /// </summary>
    public IList<ConnectionProfileItem> ConnectionProfiles
    {
        get => _connectionProfiles;
        // The presenter looks up SelectedConnectionProfileId in this list with First, so the
        // selected id must always be one of its items.
        set => SetProperty(ref _connectionProfiles, value);
    }
    
    /// <summary>
    /// Represents the selected connection profile Id
    /// </summary>
    public string SelectedConnectionProfileId
    {
        get => _selectedConnectionProfileId;
        // Set from the list items' Uid values; matching against ConnectionProfiles ignores case.
        set => SetProperty(ref _selectedConnectionProfileId, value);
    }
    
    /// <summary>
    /// Determines if the profile is a dynamic profile
    /// </summary>
    public bool IsDynamicConnectionProfile
    {
        get => _isDynamicConnectionProfile;
        set => SetValueProperty(ref _isDynamicConnectionProfile, value);
    }
    
    /// <summary>
    /// When dynamic this holds the profile name (alias) which will be looked up dynamically
    /// </summary>
    public string DynamicConnectionProfileName
    {
        get => _dynamicConnectionProfileName;
        // Holds a value only while IsDynamicConnectionProfile is true; the presenter sets it empty
        // otherwise and passes it when building the saved reference.
        set => SetProperty(ref _dynamicConnectionProfileName, value);
    }
    
    #endregion
}
