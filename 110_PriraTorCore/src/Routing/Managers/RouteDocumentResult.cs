/*
 * Outcome of one routing attempt: a success flag plus an optional failure reason text.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteDocumentResult
    {
        public bool Success { get; set; }
        public string FailureReason { get; set; }
    }
}
