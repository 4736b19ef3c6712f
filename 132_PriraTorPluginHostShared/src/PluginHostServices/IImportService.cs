/*
 * Service contract for importing: listing import parameters, editing a custom parameter and
 * importing a document, each reply wrapped in a Result.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "ImportService")]
    public interface IImportService
    {
        Result<UserConfigurableParameter[]> GetImportParameters(GetCustomParametersRequest request);
        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<ImportDocumentResult> ImportDocument(ImportDocumentRequest request);
    }
}
