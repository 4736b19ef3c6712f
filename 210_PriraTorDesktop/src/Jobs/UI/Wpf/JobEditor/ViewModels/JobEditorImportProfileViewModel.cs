/*
 * Holds the editable state of one import profile in the job editor: its name, enabled flag, chosen
 * connector and action type, and the import and connection settings with their visibility flags.
 * Most properties store into a backing field through the base class's SetProperty or
 * SetValueProperty helpers. Two need extra work. Connectors keeps its items in a dictionary keyed
 * by each item's Value and rebuilds a list when read. ActionTypes works out HasManyActionTypes
 * each time the list is replaced.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal class JobEditorImportProfileViewModel : JobEditorBaseViewModel
    {
        private string _name;
        private bool _enabled;
        /// <summary>
        /// Keyed by each combo item's Value, so each connector id appears once; only the Connectors
        /// property writes it.
        /// </summary>
        private Dictionary<string, ValueBackedComboBoxItem<string>> _connectors;
        private string _connectorId;
        private string _connectorName;
        private bool _connectorIsValid;
        private string _ActionTypeId;
        private string _actionTypeName;
        private List<ValueBackedComboBoxItem<string>> _actionTypes;
        private bool _hasManyActionTypes;
        private IReadOnlyList<IntegrationSettingViewModel> _importSettings;
        private bool _hasVisibleImportSettings;
        private IReadOnlyList<IntegrationSettingViewModel> _connectionSettings;
        private bool _enableConnectionSettings;
        private bool _hasVisibleConnectionSettings;
        private IList<ConnectionProfileItem> _connectionProfiles;
        private string _selectedConnectionProfileId;
        private bool _isDynamicConnectionProfile;
        private string _dynamicConnectionProfileName;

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
            // Builds a new list from the dictionary on every read, so changing the returned list
            // does not change the stored connectors; null when nothing has been assigned. Item
            // order follows Dictionary enumeration, which the type does not promise to match the
            // order the items were given in.
            get => _connectors?.Values?.ToList();
            set
            {
                // ToDictionary throws if two items share a Value or a Value is null, so each
                // connector id must be unique and non-null; assigning null clears the field. The
                // notification is raised on every assignment, even a repeated one.
                _connectors = value?.ToDictionary(x => x.Value, x => x);
                NotifyPropertyChanged();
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
            get => _ActionTypeId;
            set => SetProperty(ref _ActionTypeId, value);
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
                // Compares by reference: assigning the same list again after changing its contents
                // returns here, so neither the notification nor HasManyActionTypes is refreshed.
                if (value == _actionTypes) return;
                _actionTypes = value;
                NotifyPropertyChanged();
                // Lifted comparison: two or more items give true, one or zero give false, and a
                // null list also gives false because null compared with 1 is false.
                HasManyActionTypes = value?.Count > 1;
            }
        }

        public bool HasManyActionTypes
        {
            get => _hasManyActionTypes;
            // Private, so the flag is only ever derived from ActionTypes.
            private set => SetValueProperty(ref _hasManyActionTypes, value);
        }

        public IReadOnlyList<IntegrationSettingViewModel> ImportSettings
        {
            get => _importSettings;
            set => SetProperty(ref _importSettings, value);
        }

        public bool HasVisibleImportSettings
        {
            get => _hasVisibleImportSettings;
            set => SetValueProperty(ref _hasVisibleImportSettings, value);
        }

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
    }
}
