/*
 * Rejects an IsPublicForm request whose FormId is null. An empty string still passes.
 */
using FluentValidation;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Validators;

public class IsPublicFormValidator : AbstractValidator<IsPublicForm>
{
    public IsPublicFormValidator()
    {
        RuleFor(form => form.FormId).NotNull();
    }
}
