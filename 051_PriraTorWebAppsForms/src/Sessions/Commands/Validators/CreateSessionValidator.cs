/*
 * Validates CreateSessionCommand with FluentValidation: PageId must be non-empty, and TemplateId
 * goes through GuidValidator only when it has a value.
 */
using PriraTor.WebApps.Common.Util.Validation;
using FluentValidation;

namespace PriraTor.WebApps.Forms.Sessions.Commands.Validators
{
    public class CreateSessionValidator : AbstractValidator<CreateSessionCommand>
    {
        public CreateSessionValidator()
        {
            RuleFor(request => request.TemplateId).Configure(rule =>
            {
                // With AllValidators, a null TemplateId skips every validator on this rule, so
                // omitting a template is valid.
                rule.ApplyCondition(context => context.InstanceToValidate.TemplateId != null, ApplyConditionTo.AllValidators);
                rule.AddValidator(new GuidValidator());
            });

            RuleFor(request => request.PageId).NotEmpty();
        }
    }
}
