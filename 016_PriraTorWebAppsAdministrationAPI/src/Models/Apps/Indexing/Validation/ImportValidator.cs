/*
 * Requires an import to have a capture and, when it has one, a non-null field list whose entries
 * are each non-null.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Validation;

internal class ImportValidator : AbstractValidator<Import>
{
    public ImportValidator()
    {
        RuleFor(import => import.Capture).NotNull();
        RuleFor(import => import.Capture.Fields).NotNull().When(import => import.Capture != null);
        RuleForEach(import => import.Capture.Fields).NotNull().When(import => import.Capture != null);
    }
}
