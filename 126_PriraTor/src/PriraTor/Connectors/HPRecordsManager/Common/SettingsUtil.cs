using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.HPRecordsManager.Common;

internal static partial class SettingsUtil
{
    /// <summary>
    /// Returns the input unchanged when it is null or empty, or when any replacement throws.
    /// </summary>
    public static string ReplacePlaceholders(IContext context, string input_value, string container_reference = "", string record_type = "", string trim_user = "")
    {
        string output_value = input_value;
            
        try
        {
            if (!string.IsNullOrEmpty(output_value))
            {
                // Keeps only the text before the first ": ", so "ABC/1: Title" becomes "ABC/1".
                if (container_reference.Contains(": "))
                {
                    container_reference = container_reference.Split(new string[] { ": " }, StringSplitOptions.None)[0];
                }

                context.Logger.LogDebug("Finding and replacing system placeholders");
                // System (<<S1...>>) and field (<<F2...>>) placeholders are resolved by the
                // context before the fixed TRIM placeholders.
                output_value = Regex.Replace(output_value, "<<S\\d+[^>]*>>", match => context.ReplacePlaceholders(match.Value));

                context.Logger.LogDebug("Finding and replacing field placeholders");
                output_value = Regex.Replace(output_value, "<<F\\d+[^>]*>>", match => context.ReplacePlaceholders(match.Value));

                // Replacement values go in as regex substitution text, so a "$" in them is treated
                // as a group reference.
                output_value = Regex.Replace(output_value, "<<TRIMUSER>>", trim_user, RegexOptions.IgnoreCase);
                output_value = Regex.Replace(output_value, "<<CONTAINER>>", container_reference, RegexOptions.IgnoreCase);
                output_value = Regex.Replace(output_value, "<<RECORD_TYPE>>", record_type, RegexOptions.IgnoreCase);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning("ReplacePlaceholders Exception: " + ex.Message);
            output_value = input_value;
        }

        return output_value;
    }
}
