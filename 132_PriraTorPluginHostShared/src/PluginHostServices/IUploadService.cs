/*
 * Service contract for uploading: upload parameters, built-in and custom upload fields and field
 * types, browsing static field values, editing custom parameters and the document upload itself,
 * each reply wrapped in a Result.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "UploadService")]
    public interface IUploadService
    {
        Result<UserConfigurableParameter[]> GetUploadParameters(GetCustomParametersRequest request);
        Result<bool> AllowArbitraryFieldNameEntry(AllowArbitraryFieldNameEntryRequest request);

        Result<BrowseStaticFieldValueResult> BrowseStaticFieldValue(BrowseStaticFieldValueRequest request);

        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<GetBuiltInUploadFieldsResult> GetBuiltinUploadFields(GetBuiltInUploadFieldsRequest request);
        Result<GetCustomUploadFieldsResult> GetCustomUploadFields(GetCustomUploadFieldsRequest request);
        Result<GetUploadFieldTypesResult> GetUploadFieldTypes(GetUploadFieldTypesRequest request);
        Result<UploadDocumentResult> UploadDocument(UploadDocumentRequest request);
    }
}
