/*
 * Reads the service type from the command line and caches it. Integration is chosen only for an
 * explicit integration flag, and every other case maps to Routing.
 */
using System.Text.RegularExpressions;

namespace PriraTor.Server.Coordinator
{
    public enum AppServiceType
    {
        Unknown,
        Routing,
        Integration,
        /// <summary>
        /// Default is an alias of Routing, so both names share one value.
        /// </summary>
        Default = Routing
    }

    /// <summary>
    /// Determines what kind of service the Coordinator is being run for (Routing vs Integration).
    /// </summary>
    internal class ServiceTypeQuery
    {
        private readonly ArgumentStringQuery _argumentStringQuery;
        private AppServiceType? _appServiceType;

        public ServiceTypeQuery(ArgumentStringQuery argument_string_query)
        {
            _argumentStringQuery = argument_string_query;
        }

        public AppServiceType Query()
        {
            return _appServiceType ??= GetAppServiceType();
        }
        
        private AppServiceType GetAppServiceType()
        {
            // Matches "-Service" or "-RunService" in any case, followed by spaces and a word that
            // may be quoted, such as -RunService "Integration". Any other word, or no match, gives
            // Routing, so Unknown is never returned.
            var match = Regex.Match(_argumentStringQuery.Query(), @"-(RunService|Service) +""?(\w+)""?", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                if (match.Groups[2].Value.ToLowerInvariant() == "integration")
                    return AppServiceType.Integration;
            }

            return AppServiceType.Routing;
        }
    }
}
