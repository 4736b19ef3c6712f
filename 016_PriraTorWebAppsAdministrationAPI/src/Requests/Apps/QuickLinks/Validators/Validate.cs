/*
 * FluentValidation rules for the create and update requests. They check only that values are
 * present, not the page contents.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.QuickLinks.Validators
{
    public class CreateQuickLinkPageValidator : AbstractValidator<CreateQuickLinkPage>
    {
        public CreateQuickLinkPageValidator()
        {
            RuleFor(m => m.Page).NotNull();
        }
    }

    public class UpdateQuickLinkPageValidator : AbstractValidator<UpdateQuickLinkPage>
    {
        public UpdateQuickLinkPageValidator()
        {
            // NotEmpty also rejects null and whitespace-only ids.
            RuleFor(m => m.Id).NotEmpty();
            RuleFor(m => m.Page).NotNull();
        }
    }
}
