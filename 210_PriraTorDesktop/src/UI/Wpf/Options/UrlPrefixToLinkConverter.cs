using PriraTor.WebServices.Utils.Http;
using System;
using System.Text;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// Builds a browsable link from a listener prefix.
/// </summary>
internal static class UrlPrefixToLinkConverter
{
    public static string Convert(
        UrlPrefix url_prefix)
    {
        var sb = new StringBuilder();
        sb.Append($"{url_prefix.Scheme}://");

        if (url_prefix.Hostname is "*" or "+")
        {
            // Wildcard hosts cannot be browsed to, so localhost is used instead.
            sb.Append("localhost");
        }
        else
        {
            sb.Append(url_prefix.Hostname);
        }

        if (!string.IsNullOrEmpty(url_prefix.Port))
        {
            switch (url_prefix.Port)
            {
                case "80":
                case "443":
                    break;

                default:
                    sb.Append($":{url_prefix.Port}/");
                    break;
            }
        }

        return sb.ToString();
    }
}
