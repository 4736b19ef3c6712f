/*
 * Converts a client call's ResultStatus into the SDK's action result types, so connector code can
 * report one outcome in whichever form an action expects. ToImportedDocumentsResult builds on
 * ToActionProviderResult, and all three switches map the same four statuses in the same way.
 */
using System;
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Import;

namespace PriraTor.Connectors.Leap.Client;

public static class ClientResultExtensions
{
    /// <summary>
    /// Authenticated counts as success and NoRegisterObject as an exception. Any status outside the
    /// four listed throws ArgumentException, so a new ResultStatus member must be added here and in
    /// the two methods below.
    /// </summary>
    public static ActionResult ToActionResult(this ClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Authenticated => ActionResult.Success,
            ResultStatus.Failed => ActionResult.Error,
            ResultStatus.Cancelled => ActionResult.Cancelled,
            ResultStatus.NoRegisterObject => ActionResult.Exception,
            _ => throw new ArgumentException("Invalid Result Status"),
        };
    }

    public static ActionProviderResult ToActionProviderResult(this ClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Authenticated => ActionProviderResult.Success,
            ResultStatus.Failed => ActionProviderResult.Error,
            ResultStatus.Cancelled => ActionProviderResult.Cancelled,
            ResultStatus.NoRegisterObject => ActionProviderResult.Exception,
            _ => throw new ArgumentException("Invalid Result Status"),
        };
    }

    /// <summary>
    /// Each branch takes its Result from ToActionProviderResult. Cancelled is the only branch that
    /// leaves ErrorMessage unset, so a cancelled import carries no message even when the client
    /// result has one.
    /// </summary>
    public static ImportedDocumentsResult ToImportedDocumentsResult(this ClientResult client_result)
    {
        return client_result.Status switch
        {
            ResultStatus.Authenticated => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult(),
                ErrorMessage = client_result.ErrorMessage
            },
            ResultStatus.Failed => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult(),
                ErrorMessage = client_result.ErrorMessage
            },
            ResultStatus.Cancelled => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult()
            },
            ResultStatus.NoRegisterObject => new ImportedDocumentsResult
            {
                Result = client_result.ToActionProviderResult(),
                ErrorMessage = client_result.ErrorMessage
            },
            _ => throw new ArgumentException("Invalid Result Status"),
        };
    }
}
