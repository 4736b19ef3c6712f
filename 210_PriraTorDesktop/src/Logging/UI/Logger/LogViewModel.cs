/*
 * Bindable state for the log view: the message list, the level and text filters, and summary
 * fields. A filter predicate is installed on the default collection view of the messages, and any
 * change to a level, the pattern or the case setting refreshes that view. The level switches are
 * kept in a bool array indexed by LogLevel value, and a short text summary of them is rebuilt
 * whenever one changes.
 */
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LogViewModel : ObservableObject
{
    private bool _followNewMessages;
    private bool _filterMatchCase;

    private string _name = string.Empty;
    /// <summary>
    /// One entry per level from Trace (0) to Critical (5), indexed by (int)LogLevel.
    /// </summary>
    private bool[] _filterLevels = [];
    private string _filterText = string.Empty;

    private string _filterPattern = string.Empty;

    /// <summary>
    /// Stays ordinal and case-insensitive until FilterMatchCase is first changed.
    /// </summary>
    private StringComparison _filterComparisonOld = StringComparison.OrdinalIgnoreCase;
    private ObservableCollection<LogMessageViewModel>? _logMessages;

    public LogViewModel()
    {
        // Setting LogMessages installs the filter on its default view, which the refresh calls
        // rely on.
        LogMessages = [];
        _filterLevels = Enumerable.Repeat(true, 6).ToArray();
        RefreshFilterText();
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool FollowNewMessages
    {
        get => _followNewMessages;
        set => SetValueProperty(ref _followNewMessages, value);
    }

    /// <summary>
    /// The view is refreshed only when the value actually changed. The change notice uses the name
    /// of the matching FilterInclude property.
    /// </summary>
    private void SetFilterValueProperty(LogLevel level, bool value)
    {
        if (SetValueProperty(ref _filterLevels[(int)level], value, $"FilterInclude{level}"))
        {
            RefreshFilterText();
            CollectionViewSource.GetDefaultView(_logMessages).Refresh();
        }
    }

    public IDelegateCommand? ShowAllLevels { get; set; }
    public IDelegateCommand? HideAllLevels { get; set; }

    public void SetAllFilterValuePropertiesTo(bool value)
    {
        // Count is used rather than Any so every level is set; Any would stop at the first one
        // that changed.
        bool changed = Enumerable.Range(0, _filterLevels.Length).Count(i => SetValueProperty(ref _filterLevels[i], value, $"FilterInclude{(LogLevel)i}")) > 0;

        if (changed)
        {
            RefreshFilterText();
            CollectionViewSource.GetDefaultView(_logMessages).Refresh();
        }
    }

    public string FilterText => _filterText ?? string.Empty;

    /// <summary>
    /// All on gives "All" and all off gives "None". Otherwise the first letters of the enabled
    /// levels are joined in level order, so Warning and Error on gives "W,E".
    /// </summary>
    private void RefreshFilterText()
    {
        int total = _filterLevels.Count(l => l);

        if (total == _filterLevels.Length)
        {
            SetProperty(ref _filterText, "All", nameof(FilterText));
            return;
        }

        if (total == 0)
        {
            SetProperty(ref _filterText, "None", nameof(FilterText));
            return;
        }

        string filter_text = string.Join(",",
            Enumerable.Range(0, _filterLevels.Length)
                .Where(i => _filterLevels[i])
                .Select(i => ((LogLevel)i).ToString().Substring(0,1)));

        SetProperty(ref _filterText, filter_text, nameof(FilterText));
    }

    public bool FilterIncludeCritical
    {
        get => _filterLevels[(int)LogLevel.Critical];
        set => SetFilterValueProperty(LogLevel.Critical, value);
    }
    
    public bool FilterIncludeError
    {
        get => _filterLevels[(int)LogLevel.Error];
        set => SetFilterValueProperty(LogLevel.Error, value);
    }

    public bool FilterIncludeWarning
    {
        get => _filterLevels[(int)LogLevel.Warning];
        set => SetFilterValueProperty(LogLevel.Warning, value);
    }

    public bool FilterIncludeInformation
    {
        get => _filterLevels[(int)LogLevel.Information];
        set => SetFilterValueProperty(LogLevel.Information, value);
    }

    public bool FilterIncludeDebug
    {
        get => _filterLevels[(int)LogLevel.Debug];
        set => SetFilterValueProperty(LogLevel.Debug, value);
    }

    public bool FilterIncludeTrace
    {
        get => _filterLevels[(int)LogLevel.Trace];
        set => SetFilterValueProperty(LogLevel.Trace, value);
    }

    public string FilterPattern
    {
        get => _filterPattern;

        set
        {
            if (SetProperty(ref _filterPattern, value))
            {
                CollectionViewSource.GetDefaultView(_logMessages).Refresh();
            }
        }
    }

    public bool FilterMatchCase
    {
        get => _filterMatchCase;

        set
        {
            if (SetValueProperty(ref _filterMatchCase, value))
            {
                // True selects a case-sensitive current-culture match and false a case-insensitive
                // one.
                _filterComparisonOld = value ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
                CollectionViewSource.GetDefaultView(_logMessages).Refresh();
            }
        }
    }

    /// <summary>
    /// A message passes only if the pattern is blank or found in its description, and its severity
    /// level is switched on.
    /// </summary>
    public bool OnFilterMessage(object item)
    {
        var p = (LogMessageViewModel)item;
        return (string.IsNullOrWhiteSpace(_filterPattern) ||
               p.Description.IndexOf(_filterPattern, _filterComparisonOld) > -1) &&
               _filterLevels[(int)p.Severity];
    }

    public ObservableCollection<LogMessageViewModel>? LogMessages
    {
        get => _logMessages;

        set
        {
            SetProperty(ref _logMessages, value);
            // Replacing the collection puts the filter on the new collection's default view.
            CollectionViewSource.GetDefaultView(_logMessages).Filter = OnFilterMessage;
        }
    }

    private string _applicationNameText = string.Empty;

    public string ApplicationNameText { get => _applicationNameText; set => SetProperty(ref _applicationNameText, value); }

    private string _userName = string.Empty;

    public string UserName { get => _userName; set => SetProperty(ref _userName, value); }

    private string _startDateTime = string.Empty;

    public string StartDateTime { get => _startDateTime; set => SetProperty(ref _startDateTime, value); }

    private string _eventStats = string.Empty;  

    public string EventStats { get => _eventStats; set => SetProperty(ref _eventStats, value); }

    public IDelegateCommand? ClearFilter { get; set; }
}
