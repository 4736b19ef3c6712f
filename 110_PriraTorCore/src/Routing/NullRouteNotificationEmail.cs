/*
 * A notification email that sends nothing and always succeeds.
 */
using FluentResults;

namespace PriraTor.Core.Routing
{
    class NullRouteNotificationEmail : IRouteNotificationEmail
    {
        public Result Send(string subject, string message)
        {
            return Result.Ok();
        }
    }
}
