/*
 * Shared payload rules for creating and updating instances. Authentication must be present, and
 * Name and Endpoint must not be null, empty or whitespace.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Validators;

public class UpdateInstancePayloadValidator : AbstractValidator<UpdateInstancePayload>
{
    public UpdateInstancePayloadValidator()
    {
        RuleFor(payload => payload.Authentication).NotNull();
        RuleFor(payload => payload.Name).NotEmpty();
        RuleFor(payload => payload.Endpoint).NotEmpty();
    }
}
