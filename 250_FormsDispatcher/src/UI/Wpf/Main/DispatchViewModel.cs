/*
 * Tracks one CSV row through dispatch. Its row number and data are fixed at creation. Status,
 * dispatch time, error message, URL and token are settable and are written through
 * ObservableObject helpers.
 */
using Forms_Dispatcher.UI.Wpf.Framework;
using System;
using System.Data;

namespace Forms_Dispatcher.UI.Wpf.Main;

internal class DispatchViewModel() : ObservableObject()
{
    /// <summary>
    /// The parameterless primary constructor lets init-only setters fill an instance; this overload
    /// sets both values in one call.
    /// </summary>
    public DispatchViewModel(int rowNumber, DataRow csvRowData) : this()
    {
        RowNumber = rowNumber;
        CsvRowData = csvRowData;
    }

    /// <summary>
    /// Row number in csv file starting at 1
    /// </summary>
    public int RowNumber { get; init; }

    /// <summary>
    /// CsvData row
    /// </summary>
    public DataRow CsvRowData { get; init; }

    /// <summary>
    /// Dispatch status.
    /// </summary>
    public DispatchStatus Status
    {
        get => _status;
        // Each setter uses the helper that matches its type: SetValueProperty for the enum,
        // SetNullableProperty for the nullable time and SetProperty for strings.
        set => SetValueProperty(ref _status, value);
    }
    private DispatchStatus _status;

    /// <summary>
    /// The time of dispatch
    /// </summary>
    public DateTime? DispatchTime
    {
        get => _dispatchTime;
        set => SetNullableProperty(ref _dispatchTime, value);
    }
    private DateTime? _dispatchTime;

    /// <summary>
    /// Failure error message
    /// </summary>
    public String ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }
    private string? _errorMessage = null;

    public String? DispatchUrl
    {
        get => _dispatchUrl;
        set => SetProperty(ref _dispatchUrl, value);
    }
    private string? _dispatchUrl = null;

    public String? DispatchToken
    {
        get => _norvetraToken;
        set => SetProperty(ref _norvetraToken, value);
    }
    private string? _norvetraToken = null;
}
