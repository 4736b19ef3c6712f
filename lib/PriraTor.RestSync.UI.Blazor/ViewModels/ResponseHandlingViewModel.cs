/*
 * Exposes one job's paging strategy and response-parsing fields for binding in the UI. Every
 * property reads and writes the wrapped JobModel directly and holds no copy, so edits show on the
 * job at once. The two flags are recomputed on each read from the current strategy.
 */
using PriraTor.RestSync.Api.Models;

namespace PriraTor.RestSync.UI.Blazor.ViewModels;

/// <summary>
/// The paging and response fields of the job it wraps; reads and writes go straight to that job.
/// </summary>
public class ResponseHandlingViewModel
{
    private readonly JobModel _job;

    /// <summary>
    /// Keeps the caller's job instance, so the view model and whoever else holds that job share the
    /// same state.
    /// </summary>
    public ResponseHandlingViewModel(JobModel job)
    {
        _job = job;
    }

    public PagingStrategies PagingStrategy
    {
        get => _job.PagingStrategy;
        set => _job.PagingStrategy = value;
    }

    /// <summary>
    /// The request-side paging fields apply to RequestParameters and IncrementingPageNumber.
    /// </summary>
    public bool UsesRequestParameters =>
        _job.PagingStrategy is PagingStrategies.RequestParameters or PagingStrategies.IncrementingPageNumber;

    /// <summary>
    /// True only for ResponsePageLink. Any strategy outside the three named here leaves both this
    /// and UsesRequestParameters false.
    /// </summary>
    public bool UsesResponsePageLink => _job.PagingStrategy == PagingStrategies.ResponsePageLink;

    public string? RequestPageQueryParameter
    {
        get => _job.RequestPageQueryParameter;
        set => _job.RequestPageQueryParameter = value;
    }

    public string? RequestOffsetQueryParameter
    {
        get => _job.RequestOffsetQueryParameter;
        set => _job.RequestOffsetQueryParameter = value;
    }

    public string? ResponseOffsetTokenProperty
    {
        get => _job.ResponseOffsetTokenProperty;
        set => _job.ResponseOffsetTokenProperty = value;
    }

    public string? ResponseValuesProperty
    {
        get => _job.ResponseValuesProperty;
        set => _job.ResponseValuesProperty = value;
    }

    public string? ResponseNextPageLinkProperty
    {
        get => _job.ResponseNextPageLinkProperty;
        set => _job.ResponseNextPageLinkProperty = value;
    }

    public string? ResponseItemIdProperty
    {
        get => _job.ResponseItemIdProperty;
        set => _job.ResponseItemIdProperty = value;
    }
}
