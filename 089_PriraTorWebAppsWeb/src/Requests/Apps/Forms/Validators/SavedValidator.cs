/*
 * Requires FormId, SavedId and User on GetSavedDetailsRequest to be non-null. NotNull still lets
 * empty strings through.
 */
using System.Security.Principal;
using FluentValidation;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Validators;

public class SavedValidator : AbstractValidator<GetSavedDetailsRequest>
{
    public SavedValidator()
    {
        RuleFor(saved => saved.FormId).NotNull();
        RuleFor(saved => saved.SavedId).NotNull();
        RuleFor(saved => saved.User).NotNull();
    }
}
