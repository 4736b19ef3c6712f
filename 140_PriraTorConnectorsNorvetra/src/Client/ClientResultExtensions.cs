/*
 * Converts a ClientResult's status into the SDK's result types: a plain ActionResult, an
 * ActionProviderResult, or an ImportedDocumentsResult that wraps the provider result. Each
 * conversion maps the four known statuses one to one and throws ArgumentException for any other
 * status value.
 */
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.Norvetra.Client;

public static class ClientResultExtensions
{
    public static ActionResult ToActionResult(this ClientResult client_result)
    {
        ResultStatus status = client_result.Status;
        return status switch
        {
            ResultStatus.Success => ActionResult.SUCCESS,
            ResultStatus.Error => ActionResult.ERROR,
            ResultStatus.Cancelled => ActionResult.CANCELLED,
            ResultStatus.Unauthorised => ActionResult.UNAUTHORISED,
            _ => throw new ArgumentException("Invalid Result Status"),
        };
    }

    public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
    {
        ResultStatus status = client_result.Status;
        return status switch
        {
            ResultStatus.Success => ActionProviderResult.SUCCESS,
            ResultStatus.Error => ActionProviderResult.ERROR,
            ResultStatus.Cancelled => ActionProviderResult.CANCELLED,
            ResultStatus.Unauthorised => ActionProviderResult.UNAUTHORISED,
            _ => throw new ArgumentException("Invalid Result Status"),
        };
    }

    public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
    {
        ResultStatus status = client_result.Status;
        ImportedDocumentsResult result;
        switch (status)
        {
            case ResultStatus.Success:
                // On success no ErrorMessage is copied, so the ImportedDocumentsResult keeps
                // whatever default that property has.
                result = new ImportedDocumentsResult { Result = client_result.ToActionProviderResult() };
                break;

            case ResultStatus.Error:
            case ResultStatus.Cancelled:
            case ResultStatus.Unauthorised:
                // The status mapping comes from ToActionProviderResult, and the error text is
                // copied only for the three non-success statuses.
                result = new ImportedDocumentsResult { Result = client_result.ToActionProviderResult(), ErrorMessage = client_result.ErrorMessage };
                break;

            default:
                throw new ArgumentException("Invalid Result Status");
        }

        return result;
    }
}
