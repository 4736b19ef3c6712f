/*
 * Checks a SubmitFormRequest before it is handled. Both rules report at Error severity.
 */
using FluentValidation;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Validators;

public class SubmitFormValidator : AbstractValidator<SubmitFormRequest>
{
    public SubmitFormValidator()
    {
        RuleFor(c => c.PageId).NotEmpty().WithSeverity(Severity.Error).WithMessage("Provided PageId is null or empty");
        // SessionId may be absent, but if it is given it must contain visible text. For example,
        // null passes, "" and "  " fail, and "abc" passes.
        RuleFor(c => c.SessionId).Must((s) => s == null || !string.IsNullOrWhiteSpace(s)).WithSeverity(Severity.Error).WithMessage("SessionId Must be null, or have a non-empty value");
    }
    
}
