using PriraTor.WebApps.Connectors.Sdk.Authorisation;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Validation
{
    /// <summary>
    /// Checks values against the connector's system; Ok means they are valid, and Errors says
    /// why not.
    /// </summary>
    public interface IValidator : IActionProvider
    {
        Task<ActionResult> ValidateAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings validationSettings, CancellationToken cancellationToken);
    }
}
