using AlraVia.ContentServer.Rest.Api.Clients;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;

/// <summary>
/// Extensions for the <see cref="IClientResult"/> interface and implementations.
/// </summary>
internal static class ClientResultExtensions
{
    /// <summary>
    /// Converts/maps the result of a client action into an <see cref="ActionResult"/>.
    /// </summary>
    /// <param name="clientResult">The result of a client action.</param>
    /// <returns>The converted/mapped action result.</returns>
    public static ActionResult ToActionResult(this IClientResult clientResult)
    {
        // Status goes through ResultStatusConverter, so any client status other than OK or Created
        // becomes Error.
        var actionResult = new ActionResult()
        {
            Status = ResultStatusConverter.ToStatusCode(clientResult.Status),
            Errors = clientResult.GetErrorMessages()
        };

        return actionResult;
    }

    /// <summary>
    /// Converts/maps the result of a client action into an <see cref="ActionResult"/>.
    /// </summary>
    /// <typeparam name="TActionResult">The specialised type of <see cref="ActionResult"/>.</typeparam>
    /// <param name="clientResult">The result of a client action.</param>
    /// <returns>The converted/mapped action result.</returns>
    public static TActionResult ToActionResult<TActionResult>(this IClientResult clientResult)
        where TActionResult : ActionResult, new()
    {
        // Same mapping as the non-generic overload. The typed result lets a failed server call be
        // returned directly from an action, with no payload set. Errors holds at most one entry:
        // it is empty when the client's ErrorMessage is null or empty, and otherwise holds that
        // message.
        var actionResult = new TActionResult()
        {
            Status = ResultStatusConverter.ToStatusCode(clientResult.Status),
            Errors = clientResult.GetErrorMessages(),
        };

        return actionResult;
    }

    /// <summary>
    /// Gets the possible error messages from a client result.
    /// </summary>
    /// <param name="clientResult">The result of a client action.</param>
    /// <returns>Any error messages that may be included in the client result.</returns>
    public static IReadOnlyList<string> GetErrorMessages(this IClientResult clientResult)
        => string.IsNullOrEmpty(clientResult.ErrorMessage)
            ? Array.Empty<string>()
            : new string[] { clientResult.ErrorMessage };
}
