/*
 * Presents the log tab by building its view model from the application info and the messages
 * already recorded. OnInitialise creates the view model with its three commands and loads each
 * earlier message into it. It also builds a summary string from counters of message severities.
 * ClearFilter works on the attached view when one has been set and otherwise on the presenter's
 * own view. It empties the filter text and then returns the user to the row that was selected.
 */
using Microsoft.Extensions.Logging;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using System.Windows.Controls;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LogPresenter : PresenterBase<LogViewModel, LogView>
{
    private readonly string _name;
    private readonly ILogMessageViewModelQuery _logMessageQuery;
    private readonly ILoggedApplicationInfoQuery _appInfoQuery;

    /// <summary>
    /// Lets the view model be shown in a view other than the one the presenter owns.
    /// </summary>
    private LogView? _attachedView;

    public LogPresenter(string name, ILogMessageViewModelQuery log_message_query, ILoggedApplicationInfoQuery app_info_query)
    {
        _name = name;
        _logMessageQuery = log_message_query;
        _appInfoQuery = app_info_query;
    }

    #region PresenterEvents

    protected override void OnInitialise()
    {
        int warning_count = 0;     int info_count = 0;
        // ClearFilter is registered against FilterPattern, the property its can-execute check
        // reads, so it can only run while a filter is set.
        var vm = new LogViewModel
        {
            Name = _name,
            ApplicationNameText = _appInfoQuery.ApplicationName,
            UserName = _appInfoQuery.UserName,
            StartDateTime = _appInfoQuery.LogTime,
            ClearFilter = Register(new DelegateCommand(ClearFilter, () => !string.IsNullOrEmpty(ViewModel.FilterPattern)), nameof(LogViewModel.FilterPattern)),
            ShowAllLevels = Register(new DelegateCommand(() => ViewModel.SetAllFilterValuePropertiesTo(true))),
            HideAllLevels = Register(new DelegateCommand(() => ViewModel.SetAllFilterValuePropertiesTo(false)))
        };

        ViewModel = vm;

        // Load previously recorded log messages
        foreach (var msg in _logMessageQuery.Execute())
        {
            ViewModel.LogMessages.Add(msg);

            if (msg.Severity == LogLevel.Warning)
                warning_count++;
            else if (msg.Severity == LogLevel.Error)
                info_count++;          
        }
        ViewModel.EventStats = $"{info_count}, {warning_count}";
    }

    protected override void OnAttachViewEvents()
    {
        // do nothing
    }

    protected override void OnAttachViewModelEvents()
    {
        // do nothing
    }

    #endregion

    #region Other Public Methods

    public LogView GetView()
    {
        return View;
    }

    public LogView AttachedView
    {
        // Falls back to the presenter's own View when no other view has been attached.
        get => _attachedView ?? View;
        set => _attachedView = value;
    }

    private void ClearFilter()
    { 
        // set empty filter and then scroll last selected item back into view
        var vm = ViewModel;
        var v = AttachedView;

        // The selection is captured before the filter is cleared so the same message can be
        // selected again and scrolled into view in the longer list.
        var current_item = v.LogMessagesGrid.SelectedItem;
        vm.FilterPattern = string.Empty;

        if (current_item != null)
        {
            v.LogMessagesGrid.SelectedItem = current_item;
            v.LogMessagesGrid.ScrollIntoView(current_item);
            v.LogMessagesGrid.Focus();
        }
    }

    public LogViewModel GetViewModel()
    {
        return ViewModel;
    }
    #endregion
}
