/*
 * Service contract for validation: listing validation parameters, editing a custom parameter and
 * validating a field, each reply wrapped in a Result.
 */
using PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
using System.ServiceModel;

namespace PriraTor.PluginHost.Shared.PluginHostServices
{
    [ServiceContract(Name = "ValidationService")]
    public interface IValidationService
    {
        Result<UserConfigurableParameter[]> GetValidationParameters(GetCustomParametersRequest request);
        Result<EditCustomParameterResult> EditCustomParameter(EditCustomParameterRequest request);
        Result<ValidateFieldResult> ValidateField(ValidateFieldRequest request);
    }
}
