using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices;

/// <summary>
/// The connector service.
/// </summary>
[ServiceContract(Name = "ConnectorService")]
public interface IConnectorService
{
    /// <summary>
    /// Read the actions.
    /// </summary>
    /// <param name="request">The request to read the actions.</param>
    /// <returns>The action result.</returns>
    Result<List<ClientActionInfo>> GetActions(GetConnectorActionsRequest request);
        
    /// <summary>
    /// Read the connector settings.
    /// </summary>
    /// <param name="request">The request to get the dms settings.</param>
    /// <returns>The read settings.</returns>
    Result<List<ConnectorSetting>> GetConnectionSettings(GetConnectionSettingDefinitionsRequest request);
        
    /// <summary>
    /// Initialise the setting for en edit.
    /// </summary>
    /// <param name="request">The request to initialise settings for an edit.</param>
    /// <returns>The initialise settings.</returns>
    Result<InitialiseConnectionSettingsForEditResult> InitialiseSettingsForEdit(InitialiseConnectionSettingsForEditRequest request);

    /// <summary>
    /// Called when an edit is going to open or open a setting browsing dialog.
    /// </summary>
    /// <param name="request">The request to ask if a setting can be browsed.</param>
    /// <returns>The result.</returns>
    Result<ConnectionSettingBrowsingResult> SettingBrowsing(ConnectionSettingBrowsingRequest request);

    /// <summary>
    /// Called when an edit editor value is changing.
    /// </summary>
    /// <param name="request">The request to check if a setting can change.</param>
    /// <returns>The result.</returns>
    Result<ConnectionSettingChangingResult> SettingChanging(ConnectionSettingChangingRequest request);
        
    /// <summary>
    /// Check if connection testing is supported.
    /// </summary>
    /// <param name="request">The is connection testable request.</param>
    /// <returns>The result.</returns>
    Result<bool> IsConnectionTestable(IsConnectionTestableRequest request);
        
    /// <summary>
    /// Test connecting to the connector with the given settings.
    /// </summary>
    /// <param name="request">The request to connect to the connector.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>The result.</returns>
    Task<Result<TestConnectionResult>> TestConnection(TestConnectionRequest request, CancellationToken cancellation_token);
}

/// <summary>
/// The action provider service.
/// </summary>
[SubService]
public interface IActionProviderService
{
    /// <summary>
    /// Initialise the setting for en edit.
    /// </summary>
    /// <param name="request">The request to initialise settings for an edit.</param>
    /// <returns>The initialise settings.</returns>
    Result<InitialiseActionSettingsForEditResult> InitialiseSettingsForEdit(InitialiseActionSettingsForEditRequest request);
        
    /// <summary>
    /// Get the definitions of the settings that the browse service accepts.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The setting definitions or error.</returns>
    Result<List<ConnectorSetting>> GetSettingDefinitions(GetActionSettingDefinitionsRequest request);
        
    /// <summary>
    /// Called when an edit is going to open or open a setting browsing dialog.
    /// </summary>
    /// <param name="request">The request to ask if a setting can be browsed.</param>
    /// <returns>The result.</returns>
    Result<ActionSettingBrowsingResult> SettingBrowsing(ActionSettingBrowsingRequest request);

    /// <summary>
    /// Called when an edit editor value is changing.
    /// </summary>
    /// <param name="request">The request to check if a setting can change.</param>
    /// <returns>The result.</returns>
    Result<ActionSettingChangingResult> SettingChanging(ActionSettingChangingRequest request);
}

/// <summary>
/// The connector host service.
/// </summary>
[ServiceContract(Name = "ConnectorHostService")]
public interface IConnectorHostService
{
    /// <summary>
    /// Generate the connector manifest for this host.
    /// </summary>
    /// <returns>The manifest or an error.</returns>
    Result<ConnectorManifest> GenerateManifest();
    
    /// <summary>
    /// Kill this host process.
    /// </summary>
    /// <param name="context">The call context.</param>
    void Kill(CallContext context = default);
}

/// <summary>
/// The Upload Document service.
/// </summary>
[ServiceContract(Name = "IUploadDocumentService")]
public interface IUploadDocumentService : IActionProviderService
{
    /// <summary>
    /// Get the builtin upload fields.
    /// </summary>
    /// <param name="request">The upload fields request.</param>
    /// <returns>The upload fields.</returns>
    Result<GetBuiltInUploadFieldsResult> GetBuiltinUploadFields(GetBuiltInUploadFieldsRequest request);
        
    /// <summary>
    /// Get the custom upload fields.
    /// </summary>
    /// <param name="request">The custom upload fields request.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>The upload fields.</returns>
    Task<Result<GetCustomUploadFieldsResult>> GetCustomUploadFieldsAsync(GetCustomUploadFieldsRequest request, CancellationToken cancellation_token);

    /// <summary>
    /// Browse a static field value.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The result.</returns>
    Result<BrowseStaticFieldValueResult> BrowseStaticFieldValue(BrowseStaticFieldValueRequest request);
    
    /// <summary>
    /// Upload the document from the specified file paths.
    /// </summary>
    /// <param name="request">The upload document request.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>The operation result.</returns>
    Task<Result<UploadDocumentResult>> UploadDocumentAsync(UploadDocumentRequest request, CancellationToken cancellation_token);
}

/// <summary>
/// Defines the KFI browse service.
/// </summary>
[ServiceContract(Name = "KfiBrowseService")]
public interface IKfiBrowseService : IActionProviderService
{
    /// <summary>
    /// Answer if the field returns restricted data.
    /// </summary>
    /// <param name="request">The field returns hidden data request.</param>
    /// <returns>The operation result.</returns>
    Result<FieldReturnsHiddenDataResult> FieldReturnsHiddenData(FieldReturnsHiddenDataRequest request);

    /// <summary>
    /// Get the field type to use for creating the associated KFI field.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    Result<GetKfiFieldTypeResult> GetKfiFieldType(GetKfiFieldTypeRequest request);

    /// <summary>
    /// Asynchronously show the browse dialog.
    /// </summary>
    /// <param name="request">The browse request.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>The ShowBrowseDialog result.</returns>
    Task<Result<ShowBrowseDialogResult>> ShowBrowseDialogAsync(ShowBrowseDialogRequest request, CancellationToken cancellation_token);
        
    /// <summary>
    /// Get the browser field values.
    /// </summary>
    /// <param name="request">The get browser field values request.</param>
    /// <param name="cancellation_token">The cancellation token.</param>
    /// <returns>The operation result.</returns>
    Task<Result<GetFieldValuesResult>> GetFieldValuesAsync(GetFieldValuesRequest request, CancellationToken cancellation_token);
}

/// <summary>
/// The job import service.
/// </summary>
[ServiceContract(Name = "JobImportDocumentService")]
public interface IJobImportDocumentService : IActionProviderService
{ 
    /// <summary>
    /// Merge the input file-to-import with file pages into the output file format. 
    /// </summary>
    /// <param name="request">The request to import file.</param>
    /// <returns>The operation result.</returns>
    Result<JobImportDocumentResult> ImportDocument(JobImportDocumentRequest request);
}

/// <summary>
/// The job output service.
/// </summary>
[ServiceContract(Name = "JobOutputDocumentService")]
public interface IJobOutputDocumentService : IActionProviderService
{
    /// <summary>
    /// Output the document to the target format.
    /// </summary>
    /// <param name="request">The output document request.</param>
    /// <returns>The operation result.</returns>
    Result<JobOutputDocumentResult> OutputDocument(JobOutputDocumentRequest request);
}   
