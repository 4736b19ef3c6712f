/*
 * Validates a create request by applying the shared instance payload rules to its Instance.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Validators;

public class CreateInstanceRequestValidator : AbstractValidator<CreateInstanceRequest>
{
    public CreateInstanceRequestValidator()
    {
        RuleFor(request => request.Instance).SetValidator(new UpdateInstancePayloadValidator());
    }
}
