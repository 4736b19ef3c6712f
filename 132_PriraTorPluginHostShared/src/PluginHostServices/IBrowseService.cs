/*
 * Service contract for browsing: fetching the browse parameters, editing a custom one, browsing a
 * field, and two per-field queries whose answers come back as Result<int>.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "BrowseService")]
    public interface IBrowseService
    {
        Result<UserConfigurableParameter[]> GetBrowseParameters(GetCustomParametersRequest request);
        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<BrowseFieldResult> BrowseField(BrowseFieldRequest request);
        Result<int> FieldUsesOwnDialog(FieldUsesOwnDialogRequest request);
        Result<int> FieldReturnsHiddenData(FieldReturnsHiddenDataRequest request);
    }
}
