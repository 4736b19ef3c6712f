/*
 * Validates an update request: Instance must not be null, and the shared payload rules then check
 * its fields.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Validators;

public class UpdateInstanceRequestValidator : AbstractValidator<UpdateInstanceRequest>
{
    public UpdateInstanceRequestValidator()
    {
        RuleFor(request => request.Instance).NotNull().SetValidator(new UpdateInstancePayloadValidator());
    }
}
