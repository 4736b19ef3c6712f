/*
 * Checks an update request: Id must be non-empty, and Page must be non-null and pass
 * IndexingPageValidator.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Validation;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Validators;

using FluentValidation;

internal class UpdateIndexingPageValidator : AbstractValidator<UpdateIndexingPage>
{
    public UpdateIndexingPageValidator()
    {
        RuleFor(m => m.Id).NotEmpty();
        RuleFor(m => m.Page).NotNull().SetValidator(new IndexingPageValidator());
    }
}
