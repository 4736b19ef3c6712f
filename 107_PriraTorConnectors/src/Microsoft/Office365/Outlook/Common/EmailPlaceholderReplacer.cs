/*
 * Fills <<Email:ARG>> and <<Attachment:ARG>> placeholders in a template with values from a Graph
 * message and one of its attachments. Replace makes two regex passes: email placeholders first,
 * then attachment placeholders on that result. Each pass calls an evaluator that maps the argument
 * to a value. An unknown argument throws, so a template with a misspelled placeholder fails
 * instead of passing through unchanged.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

internal static class EmailPlaceholderReplacer
{
    /// <summary>
    /// The argument is letters only, and with IgnoreCase "&lt;&lt;email:subject&gt;&gt;" matches
    /// too. "&lt;&lt;Email:TO_ADDRESS&gt;&gt;" does not match at all and stays in the output as
    /// literal text.
    /// </summary>
    private const string EMAIL_PLACEHOLDER_REGEX = "<<Email:(?<arg>[A-Z]+)>>";

    private const string ATTACHMENT_PLACEHOLDER_REGEX = "<<Attachment:(?<arg>[A-Z]+)>>";

    /// <summary>
    /// Gives a fixed 15-character stamp, formatted with the invariant culture so the result does
    /// not depend on the machine's locale.
    /// </summary>
    public const string DATETIME_FORMAT = "yyyyMMdd_HHmmss";

    /// <summary>
    /// The form for a name made for the email itself (no attachment): attachment placeholders take the given file
    /// name and number 0.
    /// </summary>
    internal static string Replace(string input_string, global::Microsoft.Graph.Message email, string attachment_filename) =>
        Replace(input_string, email, attachment_filename, 0);

    internal static string Replace(string input_string, global::Microsoft.Graph.Message email, string attachment_filename, int attachment_index)
    {
        // A null template is treated as empty and yields an empty string.
        return Regex.Replace(
            Regex.Replace(
                input_string ?? "",
                EMAIL_PLACEHOLDER_REGEX,
                (match) => EmailMatchEvaluator(email, match),
                RegexOptions.IgnoreCase),
            ATTACHMENT_PLACEHOLDER_REGEX,
            (match) => AttachmentMatchEvaluator(email, attachment_filename, attachment_index, match),
            RegexOptions.IgnoreCase);
    }

    private static string EmailMatchEvaluator(global::Microsoft.Graph.Message email, Match match)
    {
        if (match.Groups["arg"].Success)
        {
            string placeholder_arg = match.Groups["arg"].Value ?? "";
            switch (placeholder_arg.ToUpperInvariant())
            {
                case "LOCALDATE":
                    // Requires SentDateTime to be set. LocalDateTime converts to the time zone of
                    // the machine running this code.
                    return email.SentDateTime!.Value.LocalDateTime.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                case "UTCDATE":
                    return email.SentDateTime!.Value.UtcDateTime.ToString(DATETIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                case "SUBJECT":
                    return email.Subject;
                case "TOADDRESS":
                    // Uses only the first To recipient, and a message with no To recipients throws
                    // here.
                    return email.ToRecipients.First().EmailAddress.Address;
                case "TONAME":
                    return email.ToRecipients.First().EmailAddress.Name;
                case "FROMADDRESS":
                    return email.From.EmailAddress.Address;
                case "FROMNAME":
                    return email.From.EmailAddress.Name;
                case "UID":
                    return email.Id;
                default:
                    throw new Exception($"Email placeholder argument not supported: {placeholder_arg}");
            }
        }
        else
        {
            throw new Exception("Email placeholder argument is missing");
        }
    }

    private static string AttachmentMatchEvaluator(global::Microsoft.Graph.Message email, string attachment_filename, int attachment_index, Match match)
    {
        if (match.Groups["arg"].Success)
        {
            string placeholder_arg = match.Groups["arg"].Value ?? "";
            switch (placeholder_arg.ToUpperInvariant())
            {
                case "NAME":
                    return attachment_filename;
                case "BASE":
                    if (!string.IsNullOrEmpty(attachment_filename))
                    {
                        // The last dot splits the base name from the extension: "report.v2.pdf"
                        // gives "report.v2", and a name without a dot is returned whole.
                        int pos = attachment_filename.LastIndexOf('.');
                        if (pos > -1)
                        {
                            return attachment_filename.Substring(0, pos);
                        }
                        return attachment_filename;
                    }
                    else
                    {
                        return "";
                    }
                case "COUNT":
                    // Counts every attachment on the message, whether or not a filter selected it,
                    // and requires Attachments to be non-null.
                    return email.Attachments.Count.ToString();
                case "EXT":
                    if (!string.IsNullOrEmpty(attachment_filename))
                    {
                        int pos = attachment_filename.LastIndexOf('.');
                        if (pos > -1)
                        {
                            // The extension keeps its dot, so "report.v2.pdf" gives ".pdf".
                            return attachment_filename.Substring(pos);
                        }
                    }
                    return "";
                case "INDEX":
                    return attachment_index.ToString();
                case "NUMBER":
                    // INDEX is the zero-based index as passed in, while NUMBER is one-based: index
                    // 0 gives "0" and "1".
                    return (attachment_index + 1).ToString();
                default:
                    throw new Exception($"Attachment placeholder argument not supported: {placeholder_arg}");
            }
        }
        else
        {
            throw new Exception("Attachment placeholder argument is missing");
        }
    }
}
