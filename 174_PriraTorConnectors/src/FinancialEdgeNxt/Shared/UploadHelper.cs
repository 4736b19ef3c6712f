/*
 * Recovers identifiers from formatted display strings by taking the text before the first " | "
 * separator.
 */
using System.Linq;

namespace PriraTor.Connectors.FinancialEdgeNxt.Shared;

internal static class UploadHelper
{
    #region DRYing

    /// <summary>
    /// The split yields at most two parts, so only the first delimiter counts. Input with no
    /// delimiter comes back whole; for example, "1200 | Cash" gives "1200".
    /// </summary>
    public static string GetLeftPart(string input, string delimiter)
    {
        return input
            .Split(new[] { delimiter }, 2, System.StringSplitOptions.None)
            .FirstOrDefault();
    }

    public static string ExtractAccountNumber(string formatted_value) => GetLeftPart(formatted_value, " | ");

    public static string ExtractProjectNumber(string formatted_value) => GetLeftPart(formatted_value, " | ");

    /// <summary>
    /// int.Parse throws when the left part is not an integer.
    /// </summary>
    public static int ExtractAndParseVendorId(string formatted_value) => int.Parse(GetLeftPart(formatted_value, " | "));

    #endregion DRYing
}
