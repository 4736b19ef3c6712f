/*
 * Converts a FluentValidation ValidationException raised in MVC into a 400 JSON response that
 * carries the exception message and one name/message pair per validation failure. Any other
 * exception passes through untouched for later handlers.
 */
using System.Linq;
using FluentValidation;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Seedwork.API.Validators
{
    public class FluentValidationFilter : IExceptionFilter
    {
        private readonly ILogger<FluentValidationFilter> _logger;

        public FluentValidationFilter(ILogger<FluentValidationFilter> logger)
        {
            _logger = logger;
        }

        public void OnException(ExceptionContext context)
        {
            // Other exceptions return without setting a result, so they keep propagating.
            if (!(context.Exception is ValidationException exception))
            {
                return;
            }

            _logger.LogDebug("Validation error received. Mapping to response");

            var errors = new ValidationResponse
            {
                Message = exception.Message,
                Errors = exception.Errors
                    .Select(failure => new ValidationError {Name = failure.PropertyName, Message = failure.ErrorMessage})
                    .ToArray()
            };

            context.Result = new JsonResult(errors)
            {
                StatusCode = 400
            };
            // Marking the exception handled keeps the framework from rethrowing it, so the client
            // receives this JSON result.
            context.ExceptionHandled = true;

            // The full failure list is logged only at trace level.
            _logger.LogTrace("Validation exception: {errors}", exception.Errors);
            _logger.LogDebug("Validation exception handled");
        }
    }
}
