/*
 * Converts a Flex client result's status into the SDK's action, action provider and imported
 * documents result types, so actions can return a client outcome directly. All three conversions
 * handle the same four statuses.
 */
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.DocuShare.Flex.Client;

public static class FlexClientResultExtensions
{
    public static ActionResult ToActionResult(this FlexClientResult client_result)
    {
        // Cancelled, Error, Success and Unauthorised map one to one; any other status value throws
        // ArgumentException.
        return client_result.Status switch
        {
            ResultStatus.Cancelled => ActionResult.Cancelled,
            ResultStatus.Error => ActionResult.Error,
            ResultStatus.Success => ActionResult.Success,
            ResultStatus.Unauthorised => ActionResult.Unauthorised,
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }

    public static ActionProviderResult ToActionProviderResult(this FlexClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Cancelled => ActionProviderResult.Cancelled,
            ResultStatus.Error => ActionProviderResult.Error,
            ResultStatus.Success => ActionProviderResult.Success,
            ResultStatus.Unauthorised => ActionProviderResult.Unauthorised,
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }
    
    /// <summary>
    /// A success sets only the result code, while the three failure statuses also copy the client's
    /// error message. For example, an Unauthorised client result becomes Result Unauthorised
    /// together with that message.
    /// </summary>
    public static ImportedDocumentsResult ToImportedDocumentsResult(this FlexClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Success => new ImportedDocumentsResult()
            {
                Result = client_result.ToActionProviderResult(),
            },
            ResultStatus.Cancelled or ResultStatus.Error or ResultStatus.Unauthorised => new ImportedDocumentsResult()
            {
                Result = client_result.ToActionProviderResult(),
                ErrorMessage = client_result.ErrorMessage
            },
            _ => throw new ArgumentException("Invalid Result Status")
        };
    }
}
