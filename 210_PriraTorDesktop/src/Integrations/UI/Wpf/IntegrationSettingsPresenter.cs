/*
 * Builds one view model per integration setting and keeps two maps linking settings and view
 * models, relaying edits between them. LoadSettings clears earlier state, then creates each view
 * model, wires its BrowseCommand and subscribes to its PropertyChanged; Clear removes those links.
 * A Value edit raises SettingChanging, which may cancel or replace the value, then writes the
 * setting and raises SettingChanged. It then copies Enabled, Value and Visible from every setting
 * back to every view model, so side effects on other settings appear in the UI. Two flags block
 * reentry, because that copy-back raises further Value changes.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Windows.Native;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace PriraTor.Desktop.Integrations.UI.Wpf
{
    internal class IntegrationSettingsPresenter : ObservableObject
    {
        public event EventHandler<SettingBrowsingEventArgs>? SettingBrowsing;

        public event EventHandler<SettingChangingEventArgs>? SettingChanging;

        public event EventHandler<SettingChangedEventArgs>? SettingChanged;

        private readonly ILogger _logger;

        /// <summary>
        /// This map stays null until LoadSettings runs and is set back to null by Clear, so readers
        /// must check for null.
        /// </summary>
        private Dictionary<IIntegrationSetting, IntegrationSettingViewModel> _settingToViewModelMap;

        private Dictionary<IntegrationSettingViewModel, IIntegrationSetting> _viewModelToSettingMap = new Dictionary<IntegrationSettingViewModel, IIntegrationSetting>();

        /// <summary>
        /// These flags are set for the duration of a browse or change so that Value notifications
        /// caused by the copy-back are ignored rather than processed again.
        /// </summary>
        private bool _settingBrowsing = false;

        private bool _settingChanging = false;

        public IIntegrationSettings? Settings { get; private set; } = null;

        private IReadOnlyList<IntegrationSettingViewModel> _settingViewModels;

        public IReadOnlyList<IntegrationSettingViewModel> SettingViewModels
        {
            get => _settingViewModels;
            private set => SetProperty(ref _settingViewModels, value);
        }

        private bool _hasVisibleSettings = false;

        public IntegrationSettingsPresenter(ILogger logger)
        {
            _logger = logger;
        }

        public bool HasVisibleSettings
        {
            get => _hasVisibleSettings;
            private set => SetValueProperty(ref _hasVisibleSettings, value);
        }

        public void LoadSettings(IIntegrationSettings settings)
        {
            // Clearing first unsubscribes the old view models, so edits to a previous set of
            // settings no longer reach this presenter.
            Clear();

            Settings = settings;

            // With null settings the presenter stays in the empty state that Clear left.
            if (settings != null)
            {
                _settingToViewModelMap = new Dictionary<IIntegrationSetting, IntegrationSettingViewModel>(settings.Count);
                _viewModelToSettingMap = new Dictionary<IntegrationSettingViewModel, IIntegrationSetting>(settings.Count);

                foreach (var setting in settings)
                {
                    var view_model = new IntegrationSettingViewModel
                    {
                        Category = setting.Category,
                        CheckedValue = setting.CheckedValue,
                        DefaultValue = setting.DefaultValue,
                        DisplayName = setting.DisplayName,
                        Enabled = setting.Enabled,
                        Locked = setting.Locked,
                        Id = setting.Id,
                        LookupValues = setting.LookupValues,
                        SettingEditor = setting.SettingEditor,
                        TextBoxValidation = ConvertTextValidationEnum(setting.TextBoxValidation),
                        Tooltip = setting.Tooltip,
                        UncheckedValue = setting.UncheckedValue,
                        Value = setting.Value,
                        Visible = setting.Visible
                    };

                    // Checked is set after the initializer has already copied Value. If the value
                    // equals CheckedValue, Value stays the same; otherwise Checked stays false and
                    // Value keeps whatever the setting held, even if that is not UncheckedValue.
                    if (setting.SettingEditor == PropertyEditors.CheckBox)
                    {
                        view_model.Checked = setting.Value == setting.CheckedValue;
                    }

                    // The view model variable is declared inside the loop, so each command browses
                    // for its own setting.
                    view_model.BrowseCommand = new DelegateCommand(
                        execute_action: new Action(() =>
                        {
                            HandleSettingValueBrowse(view_model);
                        }));

                    // The handler is attached only after all initial values are set, so loading
                    // never raises SettingChanging or SettingChanged.
                    view_model.PropertyChanged += OnSettingViewModelPropertyChanged;

                    // The same setting object appearing twice in the collection makes Add throw.
                    _settingToViewModelMap.Add(setting, view_model);
                    _viewModelToSettingMap.Add(view_model, setting);
                }

                SettingViewModels = _settingToViewModelMap.Values.ToArray();

                UpdateHasVisibleSettings();
            }
        }

        /// <summary>
        /// Convert PriraTor.Core.Common.TextBoxValidations to PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations
        /// </summary>
        /// <param name="text_validation">PriraTor.Core.Common.TextBoxValidations</param>
        private PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations ConvertTextValidationEnum(TextBoxValidations text_validation)
        {
            switch (text_validation)
            {
                case TextBoxValidations.None:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.None;
                case TextBoxValidations.AlphaNumeric:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.AlphaNumeric;
                case TextBoxValidations.Numeric:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.Numeric;
                case TextBoxValidations.Uppercase:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.Uppercase;
                case TextBoxValidations.Lowercase:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.Lowercase;
                // Any value without a matching case falls back to no validation.
                default:
                    return PriraTor.UI.Wpf.Framework.Controls.TextBoxValidations.None;
            }
        }

        private void OnSettingViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is IntegrationSettingViewModel view_model)
            {
                switch (e.PropertyName)
                {
                    case "Value":
                        HandleSettingValueChange(view_model);
                        break;

                    case "Enabled":
                        // Enabled and Visible edits are written straight to the setting without
                        // events; only Value goes through the changing and changed pipeline.
                        _viewModelToSettingMap[view_model].Enabled = view_model.Enabled;
                        break;

                    case "Visible":
                        _viewModelToSettingMap[view_model].Visible = view_model.Visible;
                        break;
                }
            }
        }

        private void HandleSettingValueBrowse(IntegrationSettingViewModel view_model)
        {
            if (!_settingBrowsing)
            {
                _settingBrowsing = true;

                try
                {
                    // There is no catch here, so an exception from a browse handler or dialog
                    // propagates after the finally block restores state.
                    IIntegrationSetting integration_setting = _viewModelToSettingMap[view_model];

                    var args = new SettingBrowsingEventArgs(view_model.Id, view_model.Value);

                    switch (integration_setting.BrowseButtonType)
                    {
                        case PropertyBrowseButtons.File:
                            BrowseFile(args);
                            break;

                        case PropertyBrowseButtons.Folder:
                            BrowseFolder(args);
                            break;

                        // Settings without a file or folder button rely on a SettingBrowsing
                        // handler. If none is attached, the args are unchanged and Value is
                        // reassigned its own value.
                        default:
                            SettingBrowsing?.Invoke(this, args);
                            break;
                    }

                    if (!args.Cancel)
                    {
                        // Assigning Value raises PropertyChanged, which runs
                        // HandleSettingValueChange, so a browsed value goes through the same
                        // changing and changed events as a typed one.
                        view_model.Value = args.CurrentValue;
                    }
                }
                finally
                {
                    PushSettingChangesToViewModels();

                    UpdateHasVisibleSettings();

                    _settingBrowsing = false;
                }
            }
        }

        private void HandleSettingValueChange(IntegrationSettingViewModel view_model)
        {
            if (!_settingChanging)
            {
                _settingChanging = true;

                try
                {
                    IIntegrationSetting integration_setting = _viewModelToSettingMap[view_model];

                    var previous_value = integration_setting.Value;

                    SettingChangingEventArgs cancel_args = new SettingChangingEventArgs(integration_setting.Id, previous_value, view_model.Value);

                    // Handlers see the setting's stored value as previous and the view model's
                    // value as new.
                    SettingChanging?.Invoke(this, cancel_args);

                    if (!cancel_args.Cancel)
                    {
                        // The stored value comes from the args, so a handler that replaced
                        // NewValue decides what is saved.
                        integration_setting.Value = cancel_args.NewValue;

                        var changed_args = new SettingChangedEventArgs(integration_setting.Id, previous_value, integration_setting.Value);

                        SettingChanged?.Invoke(this, changed_args);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from handlers or the setting are logged and not rethrown, so a
                    // failed edit still reaches the finally block.
                    _logger.LogError("{ex}", ex);
                }
                finally
                {
                    // This copy-back also undoes a cancelled edit. For example, if "abc" is typed
                    // and a handler cancels, Value reverts to the setting's stored value.
                    PushSettingChangesToViewModels();

                    UpdateHasVisibleSettings();

                    _settingChanging = false;
                }
            }
        }

        /// <summary>
        /// Each assignment here can raise PropertyChanged; the Value ones are ignored because a
        /// change or browse flag is set, and the Enabled and Visible ones write the same value back
        /// to the setting.
        /// </summary>
        private void PushSettingChangesToViewModels()
        {
            //transfer hidden/disabled settings to view models
            foreach (var setting_kvp in _settingToViewModelMap)
            {
                var setting = setting_kvp.Key;
                var settingViewModel = setting_kvp.Value;

                settingViewModel.Enabled = setting.Enabled;
                settingViewModel.Value = setting.Value;
                settingViewModel.Visible = setting.Visible;
            }
        }

        private void UpdateHasVisibleSettings()
        {
            // Comparing with true turns a null Settings into false.
            HasVisibleSettings = Settings?.Any<IIntegrationSetting>(setting => setting.Visible) == true;
        }

        public void Clear()
        {
            try
            {
                if (_settingToViewModelMap != null)
                {
                    foreach (IntegrationSettingViewModel view_model in _settingToViewModelMap.Values)
                    {
                        view_model.BrowseCommand = null;
                        view_model.PropertyChanged -= OnSettingViewModelPropertyChanged;
                    }
                }

                Settings = null;
                SettingViewModels = Array.Empty<IntegrationSettingViewModel>();
                HasVisibleSettings = false;

                // The reverse map is replaced with an empty one rather than nulled, because
                // HandleSettingValueBrowse and HandleSettingValueChange index into it.
                _settingToViewModelMap = null!;
                _viewModelToSettingMap = new Dictionary<IntegrationSettingViewModel, IIntegrationSetting>();
            }
            catch (Exception ex)
            {
                // Failures while detaching are logged and swallowed, so Clear never throws to
                // LoadSettings.
                _logger.LogError("{ex}", ex);
            }
        }

        private static void BrowseFile(SettingBrowsingEventArgs e)
        {
            var dialog_box = new OpenFileDialog
            {
                Title = "Browse for File"
            };

            // The dialog is opened without an owner window. A null or false result counts as a
            // cancel.
            if (dialog_box.ShowDialog().GetValueOrDefault())
            {
                e.CurrentValue = dialog_box.FileName;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void BrowseFolder(SettingBrowsingEventArgs e)
        {
            try
            {
                string selected_path;

                // Any exception from the folder picker is treated the same as a cancel, leaving
                // the setting unchanged.
                if(OIFileDialog.BrowseForFolder(null, "Browse for Folder", string.Empty, out selected_path))
                {
                    e.CurrentValue = selected_path;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                e.Cancel = true;
            }
        }
    }
}
