/*
 * Holds the bindable state of the config overview window: titles, filter settings, a busy flag,
 * the item tree and the commands the presenter assigns. Each settable property raises a change
 * notification, and the presenter listens for these to update the filter.
 */
using System.Collections.Generic;

using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Settings.UI.ConfigManager
{
  internal class ConfigManagerViewModel : ObservableObject
  {
    private string _windowTitle = string.Empty;
    private string _currentInstancePrompt = string.Empty;
    private string _filterText = string.Empty;
    private string _filterPrompt = string.Empty;
    private bool _isBusy;
    private bool _filterIsCaseSensitive;
    private Filter _selectedFilter;
    /// <summary>
    /// Starts as an empty array so the filter code and the view never see a null list before the
    /// first load.
    /// </summary>
    private IReadOnlyList<IConfigurationItemViewModel> _rootConfigurationItems = new IConfigurationItemViewModel[0];

    /// <summary>
    /// Five fixed filter modes: the "contains" ones match substrings of the name, the value or
    /// either, and the two "matches" ones need the whole name or value to equal the text.
    /// </summary>
    public Filter[] AvailableFilters { get; } = new Filter[]
    {
      new Filter { Name = "Value contains", Options = FilterOptions.Value },
      new Filter { Name = "Name contains", Options = FilterOptions.Name },
      new Filter { Name = "Name or Value contains", Options = FilterOptions.Value | FilterOptions.Name },
      new Filter { Name = "Value matches", Options = FilterOptions.Value | FilterOptions.ExactMatch },
      new Filter { Name = "Name matches", Options = FilterOptions.Name | FilterOptions.ExactMatch }
    };

    public bool IsBusy { get { return _isBusy; } set { SetValueProperty(ref _isBusy, value); } }
    public string WindowTitle { get { return _windowTitle; } set { SetProperty(ref _windowTitle, value); } }
    public string CurrentInstancePrompt { get { return _currentInstancePrompt; } set { SetProperty(ref _currentInstancePrompt, value); } }
    public string FilterText { get { return _filterText; } set { SetProperty(ref _filterText, value); } }
    public string FilterPrompt { get { return _filterPrompt; } set { SetProperty(ref _filterPrompt, value); } }
    public bool FilterIsCaseSensitive { get { return _filterIsCaseSensitive; } set { SetValueProperty(ref _filterIsCaseSensitive, value); } }
    public IReadOnlyList<IConfigurationItemViewModel> RootConfigurationItems { get { return _rootConfigurationItems; } set { SetProperty(ref _rootConfigurationItems, value); } }
    public Filter SelectedFilter { get { return _selectedFilter; } set { SetProperty(ref _selectedFilter, value); } }

    /// <summary>
    /// Set once by the presenter when it builds this view model.
    /// </summary>
    public IDelegateCommand ClearFilter { get; set; }
    public IDelegateCommand DisplayRunningAppConfig { get; set; }
    public IDelegateCommand OpenFile { get; set; }
  }
}
