using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;

/// <summary>
/// Extensions for the <see cref="ActionResult"/> class.
/// </summary>
internal static class ActionResultExtensions
{
    /// <summary>
    /// Converts/maps one type of <see cref="ActionResult"/> into another.
    /// </summary>
    /// <typeparam name="TActionResult">The output type of <see cref="ActionResult"/>.</typeparam>
    /// <param name="actionResult">The output <see cref="ActionResult"/> as an instance of <typeparamref name="TActionResult"/>.</param>
    /// <returns><see cref="ActionResult"/> of the specified type.</returns>
    public static TActionResult AsType<TActionResult>(this ActionResult actionResult)
        where TActionResult : ActionResult, new()
    {
        // Copies only Status and Errors. Callers use this to pass a client-creation failure back
        // as their own result type, such as GetChildrenResult.
        var typedActionResult = new TActionResult()
        {
            Status = actionResult.Status,
            Errors = actionResult.Errors
        };

        return typedActionResult;
    }
}
