/*
 * Calls FluentValidationFilter.OnException directly on an ExceptionContext built over an empty
 * HttpContext, route data and action descriptor, then inspects that context. A FluentValidation
 * ValidationException must be marked handled and turned into a 400 JsonResult carrying a
 * ValidationResponse. Any other exception must leave the context unhandled and without a result.
 */
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Seedwork.API.Validators;

namespace WebApps.Tests.Validators;

public class FluentValidationFilterTests
{
    private static ExceptionContext context(Exception exception) =>
        new(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor()), new List<IFilterMetadata>())
        {
            Exception = exception
        };

    [Fact]
    public void A_validation_failure_becomes_a_400_listing_each_failed_rule()
    {
        // Both failures are on the same property, and both are expected in order, so the response
        // lists one entry per failed rule, not one per property.
        var exception = new ValidationException("Invalid request", new[]
        {
            new ValidationFailure("Name", "Name is required"),
            new ValidationFailure("Name", "Name is too long")
        });
        var executing = context(exception);

        new FluentValidationFilter(NullLogger<FluentValidationFilter>.Instance).OnException(executing);

        Assert.True(executing.ExceptionHandled);
        var json = Assert.IsType<JsonResult>(executing.Result);
        Assert.Equal(400, json.StatusCode);
        var body = Assert.IsType<ValidationResponse>(json.Value);
        Assert.Equal(new[] { "Name is required", "Name is too long" }, body.Errors.Select(e => e.Message));
    }

    [Fact]
    public void Other_exceptions_are_left_to_later_handlers()
    {
        var executing = context(new InvalidOperationException());

        new FluentValidationFilter(NullLogger<FluentValidationFilter>.Instance).OnException(executing);

        Assert.False(executing.ExceptionHandled);
        Assert.Null(executing.Result);
    }
}
