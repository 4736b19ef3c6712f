/*
 * Requires a SetLicenseRequest to carry exactly one file: none fails with "File must be uploaded",
 * two or more with "Too many files".
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.License.Handlers.Validators;

public class SetLicenseValidator : AbstractValidator<SetLicenseRequest>
{
    public SetLicenseValidator()
    {
        RuleFor(request => request.Files)
            .Must(collection => collection.Count != 0)
            .WithMessage("File must be uploaded");
        RuleFor(request => request.Files)
            .Must(collection => collection.Count < 2)
            .WithMessage("Too many files");
    }
}
