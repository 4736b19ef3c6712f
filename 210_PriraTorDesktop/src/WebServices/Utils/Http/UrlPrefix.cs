// Written for the build: an HTTP listener prefix ("http://+:8080/", "https://host/"), which the options screens parse
// from a base address to show a browsable link. No part declares the namespace; its only users are here.
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace PriraTor.WebServices.Utils.Http;

internal sealed class UrlPrefix
{
    // A prefix host may be the wildcards "*" or "+", which System.Uri does not accept.
    private static readonly Regex PrefixPattern = new(
        @"^(?<scheme>https?)://(?<host>\[[^\]]+\]|[^:/]+)(:(?<port>\d+))?(?<path>/.*)?$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    private UrlPrefix(string scheme, string hostname, string port)
    {
        Scheme = scheme;
        Hostname = hostname;
        Port = port;
    }

    public string Scheme { get; }

    public string Hostname { get; }

    /// <summary>Empty when the prefix names no port.</summary>
    public string Port { get; }

    public static bool TryParse(string? value, [NotNullWhen(true)] out UrlPrefix? url_prefix)
    {
        url_prefix = null;
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        var match = PrefixPattern.Match(value.Trim());
        if (!match.Success)
        {
            return false;
        }

        url_prefix = new UrlPrefix(match.Groups["scheme"].Value.ToLowerInvariant(), match.Groups["host"].Value, match.Groups["port"].Value);
        return true;
    }
}
