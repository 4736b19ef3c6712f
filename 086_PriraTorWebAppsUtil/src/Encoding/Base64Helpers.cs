/*
 * Converts text to and from Base64 over UTF-8 bytes in two flavours. ToBase64 and FromBase64 use
 * the URL-safe alphabet without padding, while the HTML-named methods use standard Base64 through
 * Convert. Base64Helpers forwards each static call to one shared EncodingHelper, which holds no
 * state of its own, and null strings are treated as empty.
 */
using System;
using System.Text;

namespace PriraTor.WebApps.Util.Encoding;

public static class Base64Helpers
{
    private static readonly EncodingHelper _helper = new EncodingHelper();
    /// <summary>
    /// Reports whether the input decodes with the URL-safe decoder, turning any exception into
    /// false instead of letting it propagate.
    /// </summary>
    public static bool IsBase64(string input)
    {
        try
        {
            FromBase64(input);
            return true;
        }
        catch {
            return false;
        }
    }

    public static string ToBase64(string input)
    {
        return _helper.ToBase64(input);
    }

    public static string FromBase64(string input)
    {
        return _helper.FromBase64(input);
    }

    public static string ToHTMLBase64(string input)
    {
        return _helper.ToHTMLBase64(input);
    }

    public static string FromHTMLBase64(string input)
    {
        return _helper.FromHTMLBase64(input);
    }
}

public class EncodingHelper
{
    public string ToHTMLBase64(string input) {
        if (input == null)
            input = "";

        var buffer = System.Text.Encoding.UTF8.GetBytes(input);
        return ToHTMLBase64(buffer);
    }

    public string ToHTMLBase64(byte[] buffer)
    {
        return Convert.ToBase64String(buffer);
    }

    public string FromHTMLBase64(string input) {
        if (input == null)
            input = "";

        // Convert needs standard padded Base64, so ToBase64("ab") gives "YWI", which fails here,
        // while "YWI=" decodes.
        var buffer = Convert.FromBase64String(input);
        return System.Text.Encoding.UTF8.GetString(buffer);
    }

    public string ToBase64(string input) {
        if (input == null)
            input = "";

        var buffer = System.Text.Encoding.UTF8.GetBytes(input);
        return ToBase64(buffer);
    }

    public string ToBase64(byte[] buffer)
    {
        return Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlEncode(buffer);
    }

    public string FromBase64(string input)
    {
        if (input == null)
            input = "";

        var buffer = Microsoft.AspNetCore.WebUtilities.WebEncoders.Base64UrlDecode(input) ?? new byte[0];
        return System.Text.Encoding.UTF8.GetString(buffer);
    }
}
