/*
 * Holds a time limit, defaulting to 30 minutes, and email notification settings. Its properties
 * are numbers, a boolean and a string, so DeepClone's memberwise copy stands alone.
 */
namespace PriraTor.Configuration.Models
{
    public class RouteTimeoutConfiguration
    {
        public int LimitMinutes { get; set; } = 30;
        public bool EmailNotification { get; set; }
        public string EmailAddresses { get; set; } = string.Empty;

        public RouteTimeoutConfiguration DeepClone()
        {
            return (RouteTimeoutConfiguration)MemberwiseClone();
        }
    }
}
