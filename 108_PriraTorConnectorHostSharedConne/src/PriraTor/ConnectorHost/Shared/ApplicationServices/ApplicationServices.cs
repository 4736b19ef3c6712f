using System.ServiceModel;
using System.Threading.Tasks;
using ProtoBuf.Grpc;
using ApplicationServicesContracts = PriraTor.ConnectorHost.Shared.ApplicationServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ApplicationServices;

/// <summary>
/// The document combiner service.
/// </summary>
[ServiceContract(Name = "DocumentCombinerService")]
public interface IDocumentCombinerService
{
    /// <summary>
    /// Merge two documents.
    /// </summary>
    /// <param name="request">The merge request.</param>
    /// <returns>The service result.</returns>
    ApplicationServicesContracts.Result<bool> MergeDocuments(ApplicationServicesContracts.MergeDocumentsRequest request);
}

/// <summary>
/// A service to interact with the logger.
/// </summary>
[ServiceContract(Name = "LoggerService")]
public interface ILoggerService
{
    /// <summary>
    /// Asynchronously write a message to the log.
    /// </summary>
    /// <param name="request">The request to log a message.</param>
    /// <param name="context">The call context.</param>
    /// <returns>An awaitable task.</returns>
    [OperationContract]
    Task LogMessage(ApplicationServicesContracts.LogMessageRequest request, CallContext context = default);

    /// <summary>
    /// Asynchronously check if the log level is enabled.
    /// </summary>
    /// <param name="request">The request to check</param>
    /// <returns>The result of the check.</returns>
    [OperationContract]
    Task<ApplicationServicesContracts.IsLogLevelEnabledResult> IsEnabled(ApplicationServicesContracts.IsLogLevelEnabledRequest request);
}

/// <summary>
/// A service to interact with placeholders.
/// </summary>
[ServiceContract(Name = "ReplacePlaceholderService")]
public interface IReplacePlaceholderService
{
    /// <summary>
    /// Perform a plugin placeholder replacement on the provided input text.
    /// </summary>
    /// <param name="request">The replace placeholders request.</param>
    /// <returns>The result.</returns>
    ApplicationServicesContracts.Result<string> ReplacePlaceholders(ApplicationServicesContracts.ReplacePlaceholdersRequest request);
}

/// <summary>
/// The local setting service.
/// </summary>
[ServiceContract(Name = "LocalSettingService")]
public interface ILocalSettingService
{
    /// <summary>
    /// Get the setting value for the given key.
    /// </summary>
    /// <param name="request">The request to get a setting value.</param>
    /// <returns>The result and setting value.</returns>
    ApplicationServicesContracts.Result<string> Get(ApplicationServicesContracts.GetLocalSettingRequest request);
        
    /// <summary>
    /// Set the setting to the provided value.
    /// </summary>
    /// <param name="request">The request to set a local seting value.</param>
    /// <returns>The result.</returns>
    ApplicationServicesContracts.Result<bool> Set(ApplicationServicesContracts.SetLocalSettingRequest request);
}
