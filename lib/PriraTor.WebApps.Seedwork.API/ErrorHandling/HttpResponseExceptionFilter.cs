/*
 * An action filter that turns an HttpResponseException thrown by an action into a response
 * carrying the exception's status code and value, and marks the exception handled so it goes no
 * further.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace PriraTor.WebApps.Seedwork.API.ErrorHandling
{
    /// <summary>
    /// Answers an HttpResponseException with its status code and value.
    /// </summary>
    public class HttpResponseExceptionFilter : IActionFilter, IOrderedFilter
    {
        /// <summary>
        /// A high order places this filter next to the action, so its OnActionExecuted runs before
        /// that of filters with a lower order.
        /// </summary>
        public int Order { get; } = int.MaxValue - 10;

        public void OnActionExecuting(ActionExecutingContext context)
        {
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
            // Other exceptions are left untouched for the rest of the pipeline.
            if (context.Exception is HttpResponseException exception)
            {
                context.Result = new ObjectResult(exception.Value) { StatusCode = exception.Status };
                context.ExceptionHandled = true;
            }
        }
    }
}
