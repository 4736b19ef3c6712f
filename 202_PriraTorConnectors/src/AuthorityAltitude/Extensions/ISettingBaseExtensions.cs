/*
 * Parses setting values as absolute URIs and names the setting in the exception when parsing
 * fails. ValueAsUri treats any value, including an empty one, as required. ValueAsUriOrNull lets
 * an empty value mean no URI.
 */
using System;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AuthorityAltitude.Extensions
{
    public static class ISettingBaseExtensions
    {
        public static Uri ValueAsUri(this ISettingBase setting)
        {
            // Only absolute URIs are accepted, so a relative value such as "api/v1" fails and
            // throws.
            if (Uri.TryCreate(setting.Value, UriKind.Absolute, out Uri uri))
            {
                return uri;
            }

            throw new Exception($"{setting.DisplayName} requires a valid uri. Value='{setting.Value}'");
        }

        public static Uri ValueAsUriOrNull(this ISettingBase setting)
        {
            // A null or empty value returns null before parsing; a whitespace-only value is not
            // empty and goes on to fail parsing.
            if (string.IsNullOrEmpty(setting.Value))
            {
                return null;
            }

            if (Uri.TryCreate(setting.Value, UriKind.Absolute, out Uri uri))
            {
                return uri;
            }

            throw new Exception($"{setting.DisplayName} value is not a valid uri. Value='{setting.Value}'");
        }
    }
}
