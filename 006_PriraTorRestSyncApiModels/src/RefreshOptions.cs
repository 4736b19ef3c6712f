/*
 * Refresh settings for a job: the strategy, plus the property name, timestamp format and query
 * parameter it uses. Strategy defaults to None (0), and the three strings are free text that is
 * not checked here.
 */
namespace PriraTor.RestSync.Api.Models;

public class RefreshOptions : ModelBase
{
    private RefreshStrategy _strategy;
    private string? _deltaResponseProperty;
    private string? _timestampFormat;
    private string? _queryParameter;
    
    public RefreshStrategy Strategy
    {
        get => _strategy;
        set => SetValueProperty(ref _strategy, value);
    }

    public string? DeltaResponseProperty
    {
        get => _deltaResponseProperty;
        set => SetProperty(ref _deltaResponseProperty, value);
    }

    /// <summary>
    /// Held as text and not validated as a format here.
    /// </summary>
    public string? TimestampFormat
    {
        get => _timestampFormat;
        set => SetProperty(ref _timestampFormat, value);
    }

    public string? QueryParameter
    {
        get => _queryParameter;
        set => SetProperty(ref _queryParameter, value);
    }
}
