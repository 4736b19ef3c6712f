/*
 * Holds the editable state of a job's integration tab for binding in the WPF job editor. This
 * covers the integration's identity and validity, its authentication presenter, the available
 * output action types, the connection profile choice, and three groups of integration settings for
 * connection, import and output. Properties are plain backing fields set through the base class
 * helpers: SetValueProperty for value types and SetProperty for references. The class does no
 * loading or validation of its own. The one derived value is HasManyOutputActionTypes, recomputed
 * whenever OutputActionTypes is replaced; the other properties are filled and read by the code
 * that builds and saves the editor.
 */
using System.Collections.Generic;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

internal class JobEditorIntegrationViewModel : ObservableObject
{
    /// <summary>
    /// The presenter is stored exactly as assigned; this view model never creates or disposes it.
    /// </summary>
    private IntegrationAuthenticationPresenter _authenticationPresenter;
    private bool _tabVisible;
    private string _integrationName;
    private bool _integrationIsValid;
    private string _outputActionTypeId;
    private string _outputActionTypeName;
    public IntegrationAuthenticationPresenter AuthenticationPresenter
    {
        get => _authenticationPresenter;
        set => SetProperty(ref _authenticationPresenter, value);
    }
    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }
    public string IntegrationName
    {
        get => _integrationName;
        set => SetProperty(ref _integrationName, value);
    }
    public bool IntegrationIsValid
    {
        get => _integrationIsValid;
        set => SetValueProperty(ref _integrationIsValid, value);
    }
    public string OutputActionTypeId
    {
        get => _outputActionTypeId;
        set => SetProperty(ref _outputActionTypeId, value);
    }
    public string OutputActionTypeName
    {
        get => _outputActionTypeName;
        set => SetProperty(ref _outputActionTypeName, value);
    }
    private List<ValueBackedComboBoxItem<string>> _outputActionTypes;
    public List<ValueBackedComboBoxItem<string>> OutputActionTypes
    {
        get => _outputActionTypes;
        // The setter compares by reference only. Mutating the current list in place and then
        // assigning the same instance again raises no notification and leaves
        // HasManyOutputActionTypes stale. Assign a new list to refresh both.
        set
        {
            if (value != _outputActionTypes)
            {
                _outputActionTypes = value;
                NotifyPropertyChanged(nameof(OutputActionTypes));
                // Null counts as zero entries. A list of two types gives true, while null, an
                // empty list or a single type gives false. The OutputActionTypes notification is
                // raised before this flag updates.
                HasManyOutputActionTypes = (value?.Count ?? 0) > 1;
            }
        }
    }
    private bool _hasManyOutputActionTypes;
    public bool HasManyOutputActionTypes
    {
        get => _hasManyOutputActionTypes;
        // The private setter means the flag is only ever derived from OutputActionTypes and never
        // set from outside.
        private set => SetValueProperty(ref _hasManyOutputActionTypes, value);
    }

    private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings;
    public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings
    {
        get => _connectionSettings;
        set => SetProperty(ref _connectionSettings, value);
    }

    private IList<ConnectionProfileItem> _connectionProfiles;

    public IList<ConnectionProfileItem> ConnectionProfiles
    {
        get => _connectionProfiles;
        set => SetProperty(ref _connectionProfiles, value);
    }

    /// <summary>
    /// Stores only the profile's id, not the ConnectionProfileItem itself; nothing here checks that
    /// the id matches an entry in ConnectionProfiles.
    /// </summary>
    private string _selectedConnectionProfileId;

    public string SelectedConnectionProfileId
    {
        get => _selectedConnectionProfileId;
        set => SetProperty(ref _selectedConnectionProfileId, value);
    }

    /// <summary>
    /// IsDynamicConnectionProfile and DynamicConnectionProfileName are separate fields; changing
    /// either one never touches the other or SelectedConnectionProfileId.
    /// </summary>
    private bool _isDynamicConnectionProfile;

    public bool IsDynamicConnectionProfile
    {
        get => _isDynamicConnectionProfile;
        set => SetValueProperty(ref _isDynamicConnectionProfile, value);
    }

    private string _dynamicConnectionProfileName;

    public string DynamicConnectionProfileName
    {
        get => _dynamicConnectionProfileName;
        set => SetProperty(ref _dynamicConnectionProfileName, value);
    }

    /// <summary>
    /// Stays null until the creating code assigns a command, since the auto-property has no
    /// initializer.
    /// </summary>
    public IDelegateCommand CloseCommand { get; set; }
    
    /// <summary>
    /// The HasVisible flags are set independently of their lists. Replacing ConnectionSettings,
    /// ImportSettings or OutputSettings does not recompute them, so callers must keep each pair
    /// consistent.
    /// </summary>
    private bool _hasVisibleConnectionSettings;
    public bool HasVisibleConnectionSettings
    {
        get => _hasVisibleConnectionSettings;
        set => SetValueProperty(ref _hasVisibleConnectionSettings, value);
    }
    
    private bool _enableConnectionSettings;
    public bool EnableConnectionSettings
    {
        get => _enableConnectionSettings;
        set => SetValueProperty(ref _enableConnectionSettings, value);
    }

    /// <summary>
    /// AllowsImportFromEdrms and UseImportFromEdrms are independent; nothing here clears
    /// UseImportFromEdrms when import is not allowed.
    /// </summary>
    private bool _allowsImportFromEdrms;
    public bool AllowsImportFromEdrms
    {
        get => _allowsImportFromEdrms;
        set => SetValueProperty(ref _allowsImportFromEdrms, value);
    }
    
    private bool _useImportFromEdrms;
    public bool UseImportFromEdrms
    {
        get => _useImportFromEdrms;
        set => SetValueProperty(ref _useImportFromEdrms, value);
    }

    private IReadOnlyList<IntegrationSettingViewModel> _importSettings;
    public IReadOnlyList<IntegrationSettingViewModel> ImportSettings
    {
        get => _importSettings;
        set => SetProperty(ref _importSettings, value);
    }
    
    private bool _hasVisibleImportSettings;
    public bool HasVisibleImportSettings
    {
        get => _hasVisibleImportSettings;
        set => SetValueProperty(ref _hasVisibleImportSettings, value);
    }

    private IReadOnlyList<IntegrationSettingViewModel> _outputSettings;
    public IReadOnlyList<IntegrationSettingViewModel> OutputSettings
    {
        get => _outputSettings;
        set => SetProperty(ref _outputSettings, value);
    }
    
    private bool _hasVisibleOutputSettings;
    public bool HasVisibleOutputSettings
    {
        get => _hasVisibleOutputSettings;
        set => SetValueProperty(ref _hasVisibleOutputSettings, value);
    }
}
