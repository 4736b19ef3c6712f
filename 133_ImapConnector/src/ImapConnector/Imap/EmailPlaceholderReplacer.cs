/*
 * Expands <<Email:ARG>> and <<Attachment:ARG>> tokens in a template string, taking values from a
 * Chilkat email, its UID, and an optional attachment name and index. The email tokens are replaced
 * first, and the attachment tokens are then replaced in that result, each pass through its own
 * evaluator. Argument names match regardless of case, and an unknown argument throws, which aborts
 * the whole replacement.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ImapConnector.Imap
{
    internal static class EmailPlaceholderReplacer
    {
        /// <summary>
        /// The argument must be letters only, so a token such as &lt;&lt;Email:UID2&gt;&gt; does
        /// not match and stays in the output as written.
        /// </summary>
        private const string EMAIL_PLACEHOLDER_REGEX = @"<<Email:(?<arg>[A-Z]+)>>";
        private const string ATTACHMENT_PLACEHOLDER_REGEX = @"<<Attachment:(?<arg>[A-Z]+)>>";
        /// <summary>
        /// The format is sortable and has no colons or slashes, so it can go straight into a file
        /// name.
        /// </summary>
        public const string DATETIME_FORMAT = "yyyyMMdd_HHmmss";

        /// <summary>The form ImapUtil calls for an .eml document name: no attachment.</summary>
        internal static string Replace(string input_string, Chilkat.Email email, string email_uid) => Replace(input_string, email, email_uid, null, 0);

        internal static string Replace(string input_string, Chilkat.Email email, string email_uid, string attachment_filename, int attachment_index)
        {
            // A null template becomes an empty string. The second pass runs over text the first
            // pass inserted, so a subject containing <<Attachment:NAME>> is expanded as well.
            return Regex.Replace(Regex.Replace(input_string ?? "", EMAIL_PLACEHOLDER_REGEX, match => EmailMatchEvaluator(email, email_uid, match), RegexOptions.IgnoreCase), ATTACHMENT_PLACEHOLDER_REGEX, match => AttachmentMatchEvaluator(email, attachment_filename, attachment_index, match), RegexOptions.IgnoreCase);
        }

        private static string EmailMatchEvaluator(Chilkat.Email email, string email_uid, Match match)
        {
            if (match.Groups["arg"].Success)
            {
                switch ((match.Groups["arg"].Value ?? "").ToUpperInvariant())
                {
                    case "LOCALDATE":
                        // The invariant culture keeps the digits and separators the same on every
                        // machine locale.
                        return email.GetDt().AsLocalDateTime().ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
                    case "UTCDATE":
                        return email.GetDt().AsUtcDateTime().ToString(DATETIME_FORMAT, CultureInfo.InvariantCulture);
                    case "SUBJECT":
                        return email.Subject;
                    case "TOADDRESS":
                        // Only the first To recipient (index 0) is used; the others are ignored.
                        return email.GetToAddr(0);
                    case "TONAME":
                        return email.GetToName(0);
                    case "FROMADDRESS":
                        return email.FromAddress;
                    case "FROMNAME":
                        return email.FromName;
                    case "UID":
                        return email_uid;
                    default:
                        throw new Exception($"Email placeholder argument not supported: {(match.Groups["arg"].Value ?? "")}");
                }
            }
            else
            {
                throw new Exception("Email placeholder argument is missing");
            }
        }

        private static string AttachmentMatchEvaluator(Chilkat.Email email, string attachment_filename, int attachment_index, Match match)
        {
            if (match.Groups["arg"].Success)
            {
                switch ((match.Groups["arg"].Value ?? "").ToUpperInvariant())
                {
                    case "NAME":
                        return attachment_filename;
                    case "BASE":
                        // Splits at the last dot, so "report.final.pdf" gives "report.final", a
                        // name with no dot is returned whole, and a null or empty name gives "".
                        if (!string.IsNullOrEmpty(attachment_filename))
                        {
                            int extension_point = attachment_filename.LastIndexOf('.');
                            if (extension_point > -1)
                            {
                                return attachment_filename.Substring(0, extension_point);
                            }
                            return attachment_filename;
                        }
                        return "";
                    case "COUNT":
                        // This is the email's total attachment count and does not depend on which
                        // attachment is being named.
                        return email.NumAttachments.ToString();
                    case "EXT":
                        // The extension keeps its dot, so "report.pdf" gives ".pdf". A name with
                        // no dot gives "".
                        if (!string.IsNullOrEmpty(attachment_filename))
                        {
                            int extension_point = attachment_filename.LastIndexOf('.');
                            if (extension_point > -1)
                            {
                                return attachment_filename.Substring(extension_point);
                            }
                        }
                        return "";
                    // INDEX is zero-based and NUMBER is one-based, so the first attachment yields
                    // "0" and "1".
                    case "INDEX":
                        return attachment_index.ToString();
                    case "NUMBER":
                        return (attachment_index + 1).ToString();
                    default:
                        throw new Exception($"Attachment placeholder argument not supported: {(match.Groups["arg"].Value ?? "")}");
                }
            }
            else
            {
                throw new Exception("Attachment placeholder argument is missing");
            }
        }
    }
}
