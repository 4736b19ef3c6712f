/*
 * Rejects a delete request whose Id is null or empty; NotEmpty also rejects the type's default
 * value.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Validators;

public class DeleteInstanceRequestValidator : AbstractValidator<DeleteInstanceRequest>
{
    public DeleteInstanceRequestValidator()
    {
        RuleFor(command => command.Id).NotNull().NotEmpty();
    }
}
