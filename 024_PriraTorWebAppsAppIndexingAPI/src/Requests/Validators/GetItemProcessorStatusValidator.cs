/*
 * Validates processor status requests: the Processors collection must be present and contain at
 * least one entry.
 */
using FluentValidation;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Validators
{
    public class GetItemProcessorStatusValidator: AbstractValidator<GetItemProcessorStatus>
    {
        public GetItemProcessorStatusValidator()
        {
            RuleFor(request => request.Processors).NotNull().NotEmpty();
        }
    }
}
