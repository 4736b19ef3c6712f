/*
 * FluentValidation rules for CreateMonitorPage: the request fails when its Page is null. The
 * page's contents are not checked here.
 */
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring.Validators;

public class CreateMonitorPageValidator : AbstractValidator<CreateMonitorPage>
{
    public CreateMonitorPageValidator()
    {
        this.RuleFor(request => request.Page)
            .NotNull();
    }
}
