/*
 * Holds the bindable state of a job's integration tab: the integration's name and validity, its
 * authentication presenter, the chosen output action type with the list to choose from, the
 * connection profile choice and its settings, and the import and output setting lists, each with a
 * flag saying whether any setting is visible. Values are stored through ObservableObject's
 * helpers. Only HasManyOutputActionTypes is computed, and it is derived from OutputActionTypes.
 * Every string and list field starts empty rather than null, while AuthenticationPresenter and
 * CloseCommand start null.
 */
using System;
using System.Collections.Generic;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor
{
    /// <summary>
    /// Derives from ObservableObject directly, not from JobEditorBaseViewModel as the import view
    /// model does.
    /// </summary>
    internal class JobEditorIntegrationViewModel : ObservableObject
    {
        private Integrations.UI.Wpf.IntegrationAuthenticationPresenter _authenticationPresenter;
        private bool _tabVisible;
        private string _integrationName = string.Empty;
        private bool _integrationIsValid;
        private string _outputActionTypeId = string.Empty;
        private string _outputActionTypeName = string.Empty;
        private List<Common.ValueBackedComboBoxItem<string>> _outputActionTypes = new List<Common.ValueBackedComboBoxItem<string>>();
        private bool _hasManyOutputActionTypes;
        private IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> _connectionSettings = Array.Empty<Integrations.UI.Wpf.IntegrationSettingViewModel>();
        private IList<Desktop.UI.ConnectionProfileItem> _connectionProfiles = new List<Desktop.UI.ConnectionProfileItem>();
        private string _selectedConnectionProfileId = string.Empty;

        private bool _isDynamicConnectionProfile;
        private string _dynamicConnectionProfileName = string.Empty;
        private bool _hasVisibleConnectionSettings;
        private bool _enableConnectionSettings;
        private bool _allowsImportFromEdrms;
        private bool _useImportFromEdrms;
        private IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> _importSettings = Array.Empty<Integrations.UI.Wpf.IntegrationSettingViewModel>();
        private bool _hasVisibleImportSettings;
        private IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> _outputSettings = Array.Empty<Integrations.UI.Wpf.IntegrationSettingViewModel>();
        private bool _hasVisibleOutputSettings;

        public Integrations.UI.Wpf.IntegrationAuthenticationPresenter AuthenticationPresenter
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

        /// <summary>
        /// Compares by reference: assigning the same list instance again does nothing, while a
        /// different list with equal contents still raises a notification.
        /// </summary>
        public List<Common.ValueBackedComboBoxItem<string>> OutputActionTypes
        {
            get => _outputActionTypes;
            set
            {
                if (value != _outputActionTypes)
                {
                    _outputActionTypes = value;
                    NotifyPropertyChanged();

                    // Derived from the new list. Two or more items give true, and one or zero give
                    // false. Null also gives false, because the lifted comparison null > 1
                    // evaluates to false. Adding to or removing from the current list does not
                    // recompute this flag; only assigning the property does.
                    this.HasManyOutputActionTypes = value?.Count > 1;
                }
            }
        }

        public bool HasManyOutputActionTypes
        {
            get => _hasManyOutputActionTypes;
            // The private setter makes the OutputActionTypes setter the only place this flag
            // changes.
            private set => SetValueProperty(ref _hasManyOutputActionTypes, value);
        }

        public IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> ConnectionSettings
        {
            get => _connectionSettings;
            set => SetProperty(ref _connectionSettings, value);
        }

        public IList<Desktop.UI.ConnectionProfileItem> ConnectionProfiles
        {
            get => _connectionProfiles;
            set => SetProperty(ref _connectionProfiles, value);
        }

        /// <summary>
        /// Holds an id string rather than a profile item. An id that matches nothing in
        /// ConnectionProfiles is still stored.
        /// </summary>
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

        public string DynamicConnectionProfileName
        {
            get => _dynamicConnectionProfileName;
            set => SetProperty(ref _dynamicConnectionProfileName, value);
        }

        /// <summary>
        /// Assigned separately: setting ConnectionSettings does not update this flag.
        /// </summary>
        public bool HasVisibleConnectionSettings
        {
            get => _hasVisibleConnectionSettings;
            set => SetValueProperty(ref _hasVisibleConnectionSettings, value);
        }

        public bool EnableConnectionSettings
        {
            get => _enableConnectionSettings;
            set => SetValueProperty(ref _enableConnectionSettings, value);
        }

        public bool AllowsImportFromEdrms
        {
            get => _allowsImportFromEdrms;
            set => SetValueProperty(ref _allowsImportFromEdrms, value);
        }

        public bool UseImportFromEdrms
        {
            get => _useImportFromEdrms;
            set => SetValueProperty(ref _useImportFromEdrms, value);
        }

        public IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> ImportSettings
        {
            get => _importSettings;
            set => SetProperty(ref _importSettings, value);
        }

        /// <summary>
        /// Assigned separately: setting ImportSettings does not update this flag.
        /// </summary>
        public bool HasVisibleImportSettings
        {
            get => _hasVisibleImportSettings;
            set => SetValueProperty(ref _hasVisibleImportSettings, value);
        }

        public IReadOnlyList<Integrations.UI.Wpf.IntegrationSettingViewModel> OutputSettings
        {
            get => _outputSettings;
            set => SetProperty(ref _outputSettings, value);
        }

        /// <summary>
        /// Assigned separately: setting OutputSettings does not update this flag.
        /// </summary>
        public bool HasVisibleOutputSettings
        {
            get => _hasVisibleOutputSettings;
            set => SetValueProperty(ref _hasVisibleOutputSettings, value);
        }

        /// <summary>
        /// Null until assigned by the owner.
        /// </summary>
        public IDelegateCommand CloseCommand { get; set; }
    }
}
