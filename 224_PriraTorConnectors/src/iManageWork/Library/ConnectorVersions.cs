/*
 * Maps the three connector version strings to an enum; Parse matches case-sensitively, so "v1" or
 * "cloud" is rejected.
 */
using System;

namespace PriraTor.Connectors.iManageWork.Library;

public static class ConnectorVersions {
    public const string V1 = "V1";
    public const string V2 = "V2";
    public const string CLOUD = "Cloud";

    public static readonly string[] CONNECTOR_VERSIONS = new[] { V1, V2, CLOUD };

    public enum Options {
        V1 = 0,
        V2 = 1,
        Cloud = 2,
    }

    public static Options Parse(string connector_version) {
        switch (connector_version) {
            case V1:
                return Options.V1;
            case V2:
                return Options.V2;
            case CLOUD:
                return Options.Cloud;
            default:
                // Any other string, including null, throws a general Exception naming the value.
                throw new Exception("Connector Version '" + connector_version + "' is not valid");
        }
    }
}
