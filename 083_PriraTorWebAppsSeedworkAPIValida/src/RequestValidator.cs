// Written for the build: the request validator that 089's MediatorModule registers as an open generic beside the
// MediatR pre-processors, so each request is checked by the FluentValidation validators registered for its type
// before its handler runs; failures of severity Error throw the ValidationException that FluentValidationFilter maps
// to a 400 (warnings and infos don't refuse the request).
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentValidation;
using MediatR.Pipeline;

namespace PriraTor.WebApps.Seedwork.API.Validators
{
    public class RequestValidator<TRequest> : IRequestPreProcessor<TRequest> where TRequest : notnull
    {
        private readonly IEnumerable<IValidator<TRequest>> _validators;

        public RequestValidator(IEnumerable<IValidator<TRequest>> validators)
        {
            _validators = validators;
        }

        public async Task Process(TRequest request, CancellationToken cancellationToken)
        {
            var failures = new List<FluentValidation.Results.ValidationFailure>();
            foreach (var validator in _validators)
            {
                var result = await validator.ValidateAsync(new ValidationContext<TRequest>(request), cancellationToken);
                failures.AddRange(result.Errors.Where(f => f != null && f.Severity == Severity.Error));
            }

            if (failures.Count > 0)
                throw new ValidationException(failures);
        }
    }
}
