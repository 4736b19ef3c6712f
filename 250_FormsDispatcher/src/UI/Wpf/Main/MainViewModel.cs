/*
 * Holds the bindable state of the main window: the chosen CSV path and its rows, the mapping
 * sources and mapping rows, the dispatch log, a status message and two flags, plus six command
 * slots. Reference-typed values are stored through the base class's SetProperty, and the two bools
 * through SetValueProperty.
 */
namespace Forms_Dispatcher.UI.Wpf.Main;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using CsvHelper;
using Forms_Dispatcher.UI.Wpf.Framework;
using Microsoft.Win32;
using Newtonsoft.Json;
using Serilog;

internal class MainViewModel : ObservableObject
{
    private string _csvFilePath;
    private DataView _csvRowData;
    private IReadOnlyList<MappingSourceModel> _mappingSources;
    private ObservableCollection<MappingViewModel> _mappings;
    private IReadOnlyList<DispatchViewModel> _dispatchLog;
    private bool _ignoreDispatchedStatus;
    private string _statusMessage;
    private bool _isDispatchRunning;

    public string CsvFilePath
    {
        get => _csvFilePath;
        set => SetProperty(ref _csvFilePath, value);
    }

    /// <summary>
    /// Get-only and created with the view model, so bindings keep the same options object for its
    /// whole lifetime.
    /// </summary>
    public ConnectionViewModel ConnectionOptions { get; } = new();

    public TargetViewModel TargetOptions { get; } = new();

    public DataView CsvRowData
    {
        get => _csvRowData;
        set => SetProperty(ref _csvRowData, value);
    }

    /// <summary>
    /// A read-only list, so changing the available sources means assigning a whole new list.
    /// </summary>
    public IReadOnlyList<MappingSourceModel> MappingSources
    {
        get => _mappingSources;
        set => SetProperty(ref _mappingSources, value);
    }

    /// <summary>
    /// Rows added to or removed from this collection reach bindings without replacing it, while
    /// assigning a new collection goes through SetProperty.
    /// </summary>
    public ObservableCollection<MappingViewModel> Mappings
    {
        get => _mappings;
        set => SetProperty(ref _mappings, value);
    }

    public IReadOnlyList<DispatchViewModel> DispatchLog
    {
        get => _dispatchLog;
        set => SetProperty(ref _dispatchLog, value);
    }

    public bool IgnoreDispatchedStatus
    {
        get => _ignoreDispatchedStatus;
        set => SetValueProperty(ref _ignoreDispatchedStatus, value);
    }

    public string StatusMessage
    {
        get => _statusMessage;
        set => SetProperty(ref _statusMessage, value);
    }

    public bool IsDispatchRunning
    {
        get => _isDispatchRunning;
        set => SetValueProperty(ref _isDispatchRunning, value);
    }

    /// <summary>
    /// The commands are plain settable slots with no behaviour in this class, so their behaviour
    /// comes from whatever is assigned to them.
    /// </summary>
    public IDelegateCommand ExportSettings { get; set; }

    public IDelegateCommand ImportSettings { get; set; }

    public IDelegateCommand OpenCsvFile { get; set; }

    public IDelegateCommand AddMappingRow { get; set; }

    public IDelegateCommand RunDispatch { get; set; }

    public IDelegateCommand StopDispatch { get; set; }
}
