/*
 * Turns a connector version name, "V2" or "Cloud", into the Options enum, and CONNECTOR_VERSIONS
 * lists the names that Parse accepts.
 */
using System;

namespace PriraTor.Connectors.iManageWork.Library
{
    public static class ConnectorVersions
    {
        public enum Options
        {
            V2,
            Cloud,
        }

        public const string V2 = "V2";
        public const string CLOUD = "Cloud";

        public static readonly string[] CONNECTOR_VERSIONS = new[]
        {
            V2,
            CLOUD,
        };

        public static Options Parse(string connector_version)
        {
            // Comparison is case-sensitive, so "v2", "cloud" or null reach the default and throw a
            // plain Exception.
            switch (connector_version)
            {
                case V2: return Options.V2;
                case CLOUD: return Options.Cloud;
                default: throw new Exception($"Connector Version '{connector_version}' is not valid");
            }
        }
    }
}
