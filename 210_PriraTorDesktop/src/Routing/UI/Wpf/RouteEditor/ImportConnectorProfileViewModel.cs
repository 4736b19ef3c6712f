/*
 * Holds the bindable state of the import profile editor. Each property stores a backing field and
 * raises change notifications through the ObservableObject helpers. Validation errors live in a
 * DataErrorInfo exposed through IDataErrorInfo, and its own change notifications are re-raised on
 * this object under the same property name. The presenter writes these properties and reacts to
 * their changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Integrations.UI.Wpf;
using PriraTor.Desktop.UI;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Routing.UI.Wpf.RouteEditor {
    internal class ImportConnectorProfileViewModel : ObservableObject, IDataErrorInfo {
        /// <summary>
        /// Controls the wait spinner and, through the presenter's command, whether cancelling is
        /// possible.
        /// </summary>
        private bool _showWaitSpinner;

        private string                                             _name = string.Empty;
        private bool                                               _enabled;
        /// <summary>
        /// Connectors are kept keyed by item value, so they can be looked up by connector id.
        /// </summary>
        private Dictionary<string, ValueBackedComboBoxItem<string>> _connectors = new();
        private string                                             _connectorId = string.Empty;
        private string                                             _connectorName = string.Empty;
        private bool                                               _connectorIsValid;
        private string                                             _actionTypeId = string.Empty;
        private string                                             _actionTypeName = string.Empty;
        private List<ValueBackedComboBoxItem<string>>              _actionTypes = new();
        private bool                                               _hasManyActionTypes;
        private IReadOnlyList<IntegrationSettingViewModel>         _importSettings = [];
        private bool                                               _hasVisibleImportSettings;
        private IReadOnlyList<IntegrationSettingViewModel>         _connectionSettings = [];
        private bool                                               _enableConnectionSettings;
        private bool                                               _hasVisibleConnectionSettings;
        private IList<ConnectionProfileItem>                       _connectionProfiles = [];
        private string                                             _selectedConnectionProfileId = string.Empty;
        private bool                                               _isDynamicConnectionProfile;
        private string                                             _dynamicConnectionProfileName = string.Empty;

        public ImportConnectorProfileViewModel() {
            Errors = new DataErrorInfo();
            // Re-raising the error's property name, such as "Name" after an error is raised for
            // it, makes bindings on that property query IDataErrorInfo again.
            Errors.PropertyChanged += (s, e) => { NotifyPropertyChanged(e.PropertyName); };
        }

        public bool ShowWaitSpinner { get => _showWaitSpinner; set => SetValueProperty(ref _showWaitSpinner, value); }

        public IDelegateCommand CancelTask { get; set; }

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        public bool Enabled { get => _enabled; set => SetValueProperty(ref _enabled, value); }

        /// <summary>
        /// Each read builds a new list from the dictionary's values.
        /// </summary>
        public List<ValueBackedComboBoxItem<string>> Connectors {
            get => _connectors.Values.ToList();
            set {
                // A null list becomes an empty set. Two items with the same Value make
                // ToDictionary throw an ArgumentException.
                _connectors = value?.ToDictionary(x => x.Value, x => x) ?? new Dictionary<string, ValueBackedComboBoxItem<string>>();
                NotifyPropertyChanged(nameof(Connectors));
            }
        }

        public string ConnectorId { get => _connectorId; set => SetProperty(ref _connectorId, value); }

        public string ConnectorName { get => _connectorName; set => SetProperty(ref _connectorName, value); }

        public bool ConnectorIsValid { get => _connectorIsValid; set => SetValueProperty(ref _connectorIsValid, value); }

        public string ActionTypeId { get => _actionTypeId; set => SetProperty(ref _actionTypeId, value); }

        public string ActionTypeName { get => _actionTypeName; set => SetProperty(ref _actionTypeName, value); }

        public List<ValueBackedComboBoxItem<string>> ActionTypes {
            get => _actionTypes;
            set {
                // Compared by reference, so assigning the same list instance raises nothing even
                // if its contents changed.
                if (value != _actionTypes) {
                    _actionTypes = value;
                    NotifyPropertyChanged(nameof(ActionTypes));
                    // True only for two or more items. For a null list, value?.Count > 1 evaluates
                    // to false, and one item gives false too.
                    HasManyActionTypes = value?.Count > 1;
                }
            }
        }

        public bool HasManyActionTypes { get => _hasManyActionTypes; private set => SetValueProperty(ref _hasManyActionTypes, value); }

        public IReadOnlyList<IntegrationSettingViewModel> ImportSettings { get => _importSettings; set => SetProperty(ref _importSettings, value); }

        public bool HasVisibleImportSettings { get => _hasVisibleImportSettings; set => SetValueProperty(ref _hasVisibleImportSettings, value); }

        public IReadOnlyList<IntegrationSettingViewModel> ConnectionSettings { get => _connectionSettings; set => SetProperty(ref _connectionSettings, value); }

        public bool EnableConnectionSettings { get => _enableConnectionSettings; set => SetValueProperty(ref _enableConnectionSettings, value); }

        public bool HasVisibleConnectionSettings { get => _hasVisibleConnectionSettings; set => SetValueProperty(ref _hasVisibleConnectionSettings, value); }

        public IList<ConnectionProfileItem> ConnectionProfiles { get => _connectionProfiles; set => SetProperty(ref _connectionProfiles, value); }

        public string SelectedConnectionProfileId { get => _selectedConnectionProfileId; set => SetProperty(ref _selectedConnectionProfileId, value); }

        public bool IsDynamicConnectionProfile { get => _isDynamicConnectionProfile; set => SetValueProperty(ref _isDynamicConnectionProfile, value); }

        public string DynamicConnectionProfileName { get => _dynamicConnectionProfileName; set => SetProperty(ref _dynamicConnectionProfileName, value); }

        /// <summary>
        /// Set once in the constructor; the presenter raises and clears errors through it.
        /// </summary>
        public DataErrorInfo Errors { get; }

        string IDataErrorInfo.Error => Errors.Error;

        /// <summary>
        /// Returns the error text DataErrorInfo holds for the named property.
        /// </summary>
        string IDataErrorInfo.this[string property_name] => Errors[property_name];
    }
}
