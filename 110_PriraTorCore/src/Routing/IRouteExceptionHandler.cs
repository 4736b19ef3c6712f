// Written for the build (not shipped): the interfaces of the routing server's own services whose
// implementations are here (exception handlers, the timeout monitor and its limit, notification email).
using FluentResults;
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Placeholders;

namespace PriraTor.Core.Routing;

/// <summary>
/// Handles a document that failed on a target; true when it was dealt with.
/// </summary>
public interface IRouteExceptionHandler
{
    Task<bool> Execute(IBatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, IRouteTarget target_that_failed, string file_path, string error_message, string matched_keywords, PlaceholderReplacer placeholder_replacer, string additional_details = "");
}

public interface IRouteTimeoutMonitor
{
    void SetRouteStart(string route_name);

    void SetBatchStartOrContinue(SourceFile source_document);

    void SetBatchComplete();

    void Stop();
}

public interface IRouteTimeoutLimitQuery
{
    long MaxAllowedProcessingMilliseconds { get; }
}

public interface IRouteNotificationEmail
{
    Result Send(string subject, string message);
}
