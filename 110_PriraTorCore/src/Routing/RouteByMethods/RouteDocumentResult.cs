/*
 * Carries a routing outcome: whether it succeeded and, if not, why.
 */
namespace PriraTor.Core.Routing.RouteByMethods
{
    public class RouteDocumentResult
    {
        public bool Success { get; set; }
        public string FailureReason { get; set; }
    }
}
