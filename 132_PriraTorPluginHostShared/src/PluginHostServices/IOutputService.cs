/*
 * Service contract for output: listing output parameters, editing a custom parameter and
 * outputting a document, each reply wrapped in a Result.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "OutputService")]
    public interface IOutputService
    {
        Result<UserConfigurableParameter[]> GetOutputParameters(GetCustomParametersRequest request);
        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<OutputDocumentResult> OutputDocument(OutputDocumentRequest request);
    }
}
