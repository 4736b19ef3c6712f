/*
 * Shows an application configuration as a filterable tree in a window: either the running
 * instance's settings or a .cfg file the user picks. The presenter builds the view model and loads
 * the current configuration at start. Each time a source is loaded, DisplayConfig builds a fresh
 * item tree. Filter changes instead walk the tree already shown and set each item's Include and
 * Visible flags. Each open window holds a numbered position reservation from a shared pool, which
 * hands out the lowest free 1-based slot and gets it back when the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

using Microsoft.Extensions.Logging;
using Microsoft.Win32;

using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Settings;
using PriraTor.Settings.Serialisers.IniSerialisers;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  /// <summary>
  /// Carries one slot number taken from the pool and returns it to that same pool on Release;
  /// Position is 1-based.
  /// </summary>
  internal class ConfigManagerPositionReservation
  {
    private readonly ConfigManagerPositionReservations _positionReservations;

    public int Position { get; }

    public ConfigManagerPositionReservation(int position, ConfigManagerPositionReservations position_reservations)
    {
      Position = position;
      _positionReservations = position_reservations;
    }

    public void Release()
    {
      _positionReservations.ReleasePositionReservation(Position);
    }
  }

  internal class ConfigManagerPositionReservations
  {
    /// <summary>
    /// Index i holds whether position i + 1 is taken; released slots stay in the list as false, so
    /// the list never shrinks.
    /// </summary>
    private readonly List<bool> _positionReservations = new List<bool>();

    public ConfigManagerPositionReservation ReservePosition()
    {
      // Reuses the lowest freed slot first: with positions 1, 2 and 3 taken and 2 released,
      // IndexOf finds index 1 and the next reservation gets position 2.
      var used_at = _positionReservations.IndexOf(false);
      if (used_at == -1)
      {
        // With no free slot one is appended, and its position equals the new count, so a fourth
        // slot gets 4.
        _positionReservations.Add(true);
        return new ConfigManagerPositionReservation(_positionReservations.Count, this);
      }

      _positionReservations[used_at] = true;
      return new ConfigManagerPositionReservation(used_at + 1, this);
    }

    public void ReleasePositionReservation(int position)
    {
      // Converts the 1-based position back to its list index.
      _positionReservations[position - 1] = false;
    }
  }

  internal class ConfigManagerPresenter : PresenterWindow<ConfigManagerViewModel, ConfigManagerView>
  {
    private readonly ILogger _logger;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IApplicationSettingsProvider _appSettingsProvider;
    private readonly ConfigManagerPositionReservation _configManagerPositionReservation;

    private readonly string _baseWindowTitle;
    private readonly string _instanceWindowTitle;

    public ConfigManagerPresenter(IWindowPositioner window_positioner,
                                  IApplicationInfo application_info,
                                  IApplicationSettingsProvider app_settings_provider,
                                  ConfigManagerPositionReservation config_manager_position_reservation,
                                  ILogger logger)
      : base(window_positioner)
    {
      _applicationInfo = application_info;
      _appSettingsProvider = app_settings_provider;
      _configManagerPositionReservation = config_manager_position_reservation;
      _logger = logger;

      // The instance title marks the running configuration; OpenFile replaces it with the base
      // title plus the file path.
      _baseWindowTitle = application_info.ApplicationInstanceName + " - Config Overview";
      _instanceWindowTitle = _baseWindowTitle + " - (Current Config)";
    }

    protected override void OnInitialise()
    {
      // Both loading commands can run only while IsBusy is false and are registered with the
      // IsBusy property name; ClearFilter only empties FilterText, and the resulting property
      // change restores every item.
      ViewModel = new ConfigManagerViewModel
      {
        WindowTitle = _instanceWindowTitle,
        FilterPrompt = "🔍 Filter these items",
        FilterText = string.Empty,
        FilterIsCaseSensitive = true,
        ClearFilter = Register(new DelegateCommand(() => ViewModel.FilterText = string.Empty)),
        DisplayRunningAppConfig = Register(new DelegateCommand(LoadCurrentInstanceConfig, () => !ViewModel.IsBusy), nameof(ConfigManagerViewModel.IsBusy)),
        OpenFile = Register(new DelegateCommand(OpenFile, () => !ViewModel.IsBusy), nameof(ConfigManagerViewModel.IsBusy))
      };

      // ApplyFilter reads SelectedFilter.Options, so a filter must be chosen before any non-empty
      // filter text is applied; this picks the first, "Value contains".
      ViewModel.SelectedFilter = ViewModel.AvailableFilters[0];

      // The window opens on the running instance's configuration.
      LoadCurrentInstanceConfig();
    }

    protected override void OnAttachViewEvents()
    {
      WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
      FenveTiaOrWindow.AttachAnyTestingEvents(View);

      View.Closing += View_Closing;
    }

    private void View_Closing(object sender, CancelEventArgs e)
    {
      try
      {
        _logger.LogDebug("Config Overview {position} closing", _configManagerPositionReservation.Position);

        // Frees this window's slot so the next config window can take the same position; a failure
        // here is logged instead of escaping the Closing handler.
        RememberPosition();
        _configManagerPositionReservation.Release();
      }
      catch (Exception ex)
      {
        _logger.LogError("{ex}", ex);
      }
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    private void LoadCurrentInstanceConfig()
    {
      // Restores the instance title in case a file was shown; the prompt reads Refresh because the
      // command now reloads what is already on screen.
      ViewModel.WindowTitle = _instanceWindowTitle;

      DisplayConfig(_appSettingsProvider.AppConfig);

      ViewModel.CurrentInstancePrompt = "Refresh";
    }

    #region display configs generically
    private void DisplayConfig(ApplicationConfiguration app_config)
    {
      // IsBusy disables both load commands during the rebuild, and the finally block clears it
      // even when extraction throws; on an error the old tree stays in place and the message is
      // shown.
      ViewModel.IsBusy = true;

      try
      {
        var extractor = new ConfigurationPropertyExtractor(app_config);
        var items = extractor.Extract();

        // A freshly extracted tree starts unfiltered, so existing filter text is applied before
        // the tree reaches the view model and the new content appears already filtered.
        if (!string.IsNullOrEmpty(ViewModel.FilterText))
          ApplyFilter(items);

        ViewModel.RootConfigurationItems = items;
      }
      catch (Exception e)
      {
        _logger.LogError("{ex}", e);

        MessageBox.Show(e.Message, _applicationInfo.ApplicationName);
      }
      finally
      {
        ViewModel.IsBusy = false;
      }
    }
    #endregion display configs generically

    protected override void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnViewModelPropertyChanged(sender, e);

      // Text changes always refilter, including back to empty, which restores all items; a change
      // of mode or case sensitivity only matters when there is text to match.
      if (e.PropertyName == nameof(ViewModel.FilterText))
        UpdateFilter();
      else if ((e.PropertyName == nameof(ViewModel.SelectedFilter) || e.PropertyName == nameof(ViewModel.FilterIsCaseSensitive))
            && !string.IsNullOrEmpty(ViewModel.FilterText))
        UpdateFilter();
    }

    #region apply filters
    private void UpdateFilter()
    {
      ViewModel.IsBusy = true;

      try
      {
        // Works on the tree already shown rather than extracting the configuration again.
        if (string.IsNullOrEmpty(ViewModel.FilterText))
          ClearFilter(ViewModel.RootConfigurationItems);
        else
          ApplyFilter(ViewModel.RootConfigurationItems);
      }
      catch (Exception e)
      {
        _logger.LogError("{ex}", e);

        MessageBox.Show(e.Message, _applicationInfo.ApplicationName);
      }
      finally
      {
        ViewModel.IsBusy = false;
      }
    }

    private void ApplyFilter(IReadOnlyList<IConfigurationItemViewModel> apply_to_items)
    {
      // A new filter is built on each pass from the current text, mode and case setting, and each
      // root item applies it to its own subtree.
      var filter = new ConfigurationFilter(ViewModel.FilterText, ViewModel.SelectedFilter.Options, ViewModel.FilterIsCaseSensitive);
      foreach (var item in apply_to_items)
        item.IncludeMatching(filter);
    }

    private void ClearFilter(IReadOnlyList<IConfigurationItemViewModel> apply_to_items)
    {
      foreach (var item in apply_to_items)
        item.IncludeAll();
    }
    #endregion apply filters

    #region open 
    private void OpenFile()
    {
      try
      {
        var dlg = new OpenFileDialog
        {
          DefaultExt = ".cfg",
          Filter = "Config files|*.cfg"
        };

        // A cancelled dialog returns false or null, and nothing changes.
        if (dlg.ShowDialog().GetValueOrDefault())
        {
          _logger.LogInformation("Loading '{file:l}' to display overview", dlg.FileName);

          // The file is loaded read-only and deserialised into a new ApplicationConfiguration,
          // leaving the running configuration untouched.
          var config = new RobustIniConfig(_logger) { ReadOnly = true };
          config.Load(dlg.FileName);

          var app_config = new ApplicationConfiguration();
          var deserialise_result = new IniSerialiser(config, _logger).Deserialise(app_config);

          // Only a successful deserialisation replaces the tree; otherwise the error messages are
          // joined with commas into one message box and the current display stays.
          if (deserialise_result.Succeeded)
          {
            DisplayConfig(app_config);

            ViewModel.WindowTitle = _baseWindowTitle + " - " + dlg.FileName;
            // The prompt now reads Current, since the instance command would switch back to the
            // running configuration.
            ViewModel.CurrentInstancePrompt = "Current";
          }
          else
            MessageBox.Show("Failed to load '" + dlg.FileName + "'\n\nErrors: " + string.Join(", ", deserialise_result.ErrorMessages), _applicationInfo.ApplicationName);
        }
      }
      catch (Exception e)
      {
        _logger.LogError("{ex}", e);

        MessageBox.Show(e.Message, _applicationInfo.ApplicationName);
      }
    }
    #endregion open file
  }
}
