/*
 * Wraps a ThroughputStatus with an ok flag and an error message for API replies, built through two
 * factory methods.
 */
using PriraTor.AuthorityServer.Contracts.Models;

namespace PriraTor.AuthorityServer.Contracts.Response
{
    public class ThroughputStatusResponse : ThroughputStatus
    {
        public bool ok { get; set; }
        public string ErrorMessage { get; set; }

        public ThroughputStatusResponse() { }
        public ThroughputStatusResponse(ThroughputStatus status) : base(status) { }

        /// <summary>
        /// Passes the status to the base constructor and sets ok to true; ErrorMessage stays null.
        /// </summary>
        public static ThroughputStatusResponse Success(ThroughputStatus throughput_status) => new ThroughputStatusResponse(throughput_status)
        {
            ok = true,
        };

        /// <summary>
        /// Uses the parameterless constructor, so the inherited status fields keep their defaults.
        /// </summary>
        public static ThroughputStatusResponse Failure(string error_message) => new ThroughputStatusResponse
        {
            ok = false,
            ErrorMessage = error_message
        };
    }
}
