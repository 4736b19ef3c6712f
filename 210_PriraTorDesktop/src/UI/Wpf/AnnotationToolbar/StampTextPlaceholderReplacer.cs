using System;
using PriraTor.Core.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf.AnnotationToolbar;

/// <summary>
/// Utility to replace placeholders in stamp tool text.
/// </summary>
internal static class StampTextPlaceholderReplacer
{
    /// <summary>
    /// Short tokens are how the text is stored and filled; the long forms are what the user sees
    /// while editing.
    /// </summary>
    private const string DATE_PLACEHOLDER = "%d%";
    private const string DATETIME_PLACEHOLDER = "%t%";

    public const string DATE_PLACEHOLDER_LONG = "<dd/mm/yyyy>";
    public const string DATETIME_PLACEHOLDER_LONG = "<hh:mm:ss dd/mm/yyyy>";

    /// <summary>
    /// Replaces known placeholders in the input text.
    /// </summary>
    /// <param name="input_text">The input text.</param>
    /// <param name="system_placeholder_replacer">Method to replace system placeholders.</param>
    /// <param name="logger">The logger.</param>
    /// <returns>The input text with placeholders replaced with their values.</returns>
    public static string ReplacePlaceholders(string input_text, Func<string, string> system_placeholder_replacer, ILogger logger)
    {
        try
        {
            // Reads the clock once so that both tokens carry the same instant.
            DateTime current_date = DateTime.Now;
            // Matching ignores case. Single-digit day and month are not padded, for example
            // 5/3/2024, even though the long form shows dd/mm.
            input_text = input_text.Replace(DATE_PLACEHOLDER, current_date.ToString("d/M/yyyy"), StringComparison.CurrentCultureIgnoreCase);
            // HH is the 24-hour clock, so 14:05:09 on 5 March 2024 becomes
            // 14:05:09 5/3/2024.
            input_text = input_text.Replace(DATETIME_PLACEHOLDER, current_date.ToString("HH:mm:ss d/M/yyyy"), StringComparison.CurrentCultureIgnoreCase);
            // The date and time tokens are filled first, then the rest of the text goes to the
            // system placeholder replacer.
            return system_placeholder_replacer(input_text);
        }
        catch (Exception ex)
        {
            // On failure the error is logged and the text is returned as far as it got, so any
            // replacement already made before the exception is kept.
            logger.LogError("{ex}", ex);
            return input_text;
        }
    }

    /// <summary>
    /// Converts the input text from its short format to its long format.
    /// </summary>
    /// <param name="input_text">The input text.</param>
    /// <param name="logger">The logger.</param>
    /// <returns>The text, in its long format.</returns>
    public static string ConvertToLongFormat(string input_text, ILogger logger)
    {
        // Converts the general placeholders first and then the stamp-only date and time tokens,
        // mirroring ConvertToShortFormat.
        input_text = PlaceholderConverterFactory.CreateLongFormatConverter(logger).Convert(input_text);
        input_text = input_text.Replace(DATE_PLACEHOLDER, DATE_PLACEHOLDER_LONG, StringComparison.CurrentCultureIgnoreCase);
        input_text = input_text.Replace(DATETIME_PLACEHOLDER, DATETIME_PLACEHOLDER_LONG, StringComparison.CurrentCultureIgnoreCase);
        return input_text;
    }

    /// <summary>
    /// Converts the input text from its long format to its short format.
    /// </summary>
    /// <param name="input_text">The input text.</param>
    /// <param name="logger">The logger.</param>
    /// <returns>The text, in its short format.</returns>
    public static string ConvertToShortFormat(string input_text, ILogger logger)
    {
        // Reverses ConvertToLongFormat, so stored text goes short to long to short unchanged,
        // provided the user did not type the long tokens as literal text.
        input_text = PlaceholderConverterFactory.CreateShortFormatConverter(logger).Convert(input_text);
        input_text = input_text.Replace(DATE_PLACEHOLDER_LONG, DATE_PLACEHOLDER, StringComparison.CurrentCultureIgnoreCase);
        input_text = input_text.Replace(DATETIME_PLACEHOLDER_LONG, DATETIME_PLACEHOLDER, StringComparison.CurrentCultureIgnoreCase);
        return input_text;
    }
}
