/*
 * Carries log statistics for one license file as settable properties: connection attempts,
 * failures, machine and user totals, an already-connected count and a top message.
 */
namespace PriraTor.AuthorityServer.Database.Entities
{
    public class LicenseLogStatistics
    {
        public string LicenseFileName { get; set; }

        public int TotalConnectionAttempts { get; set; }

        public int Failures { get; set; }

        public int TotalMachines { get; set; }

        public int TotalUsers { get; set; }

        public int AlreadyConnectedCount { get; set; }

        public string TopMessage { get; set; }

    }
}
