using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client;

/// <summary>
/// Extensions for mapping <see cref="ClientResult"/> to Beltafen connector specific results.
/// </summary>
public static class ClientResultExtensions
{
    /// <summary>
    /// Converts a <see cref="ClientResult"/> to an <see cref="ActionResult"/>.
    /// </summary>
    /// <param name="client_result">The client result.</param>
    /// <returns>The connector action result</returns>
    public static ActionResult ToActionResult( this ClientResult client_result )
    {
        // Unknown statuses throw ArgumentException, so a new ResultStatus value needs a case here
        // and in the two mappings below.
        return client_result.Status switch
        {
            ResultStatus.Cancelled    => ActionResult.Cancelled,
            ResultStatus.Error        => ActionResult.Error,
            ResultStatus.Success      => ActionResult.Success,
            ResultStatus.Unauthorised => ActionResult.Unauthorized,
            _                         => throw new ArgumentException( "Invalid Result Status" ),
        };
    }

    /// <summary>
    /// Converts a <see cref="ClientResult"/> to an <see cref="ActionProviderResult"/>.
    /// </summary>
    /// <param name="client_result">The client result.</param>
    /// <returns>The connector action result.</returns>
    public static ActionProviderResult ToActionProviderResult( this ClientResult client_result )
    {
        // Maps the same four statuses as ToActionResult, but onto the provider result type.
        return client_result.Status switch
        {
            ResultStatus.Cancelled    => ActionProviderResult.Cancelled,
            ResultStatus.Error        => ActionProviderResult.Error,
            ResultStatus.Success      => ActionProviderResult.Success,
            ResultStatus.Unauthorised => ActionProviderResult.Unauthorized,
            _                         => throw new ArgumentException( "Invalid Result Status" ),
        };
    }

    /// <summary>
    /// Converts a <see cref="ClientResult"/> to an <see cref="ImportedDocumentsResult"/>.
    /// </summary>
    /// <param name="client_result">The client result.</param>
    /// <returns>The connector imported documents result.</returns>
    public static ImportedDocumentsResult ToImportedDocumentsResult( this ClientResult client_result )
    {
        // Success carries no error message. Cancelled, Error and Unauthorised copy ErrorMessage,
        // which may be null. Any other status throws.
        return client_result.Status switch
        {
            ResultStatus.Success => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult(),
            },
            ResultStatus.Cancelled or ResultStatus.Error or ResultStatus.Unauthorised => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult(),
                ErrorMessage = client_result.ErrorMessage
            },
            _ => throw new ArgumentException( "Invalid Result Status" ),
        };
    }
}
