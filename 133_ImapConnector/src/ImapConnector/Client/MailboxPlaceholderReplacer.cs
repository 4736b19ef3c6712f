/*
 * Expands mailbox placeholders in a string, using a mailbox path given with '/' separators and
 * rejoined with the server's delimiter. Replace returns the input unchanged unless it contains
 * both "<<" and ">>"; otherwise GetValue resolves each <<...>> token, matching case-insensitively.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ImapConnector.Client
{
    public class MailboxPlaceholderReplacer
    {
        private readonly Regex _placeholderRegex = new Regex("<<[^>]+>>");

        private readonly string[] _mailboxPath;

        private readonly string _pathDelimiter;

        public MailboxPlaceholderReplacer(string mailbox_path, string path_delimiter)
        {
            _mailboxPath = mailbox_path?.Split('/') ?? Array.Empty<string>();
            _pathDelimiter = path_delimiter;
        }

        public string Replace(string input_value)
        {
            if (string.IsNullOrEmpty(input_value) || !input_value.Contains("<<") || !input_value.Contains(">>"))
                return input_value;

            return _placeholderRegex.Replace(input_value, GetValue);
        }

        /// <summary>
        /// With path "Inbox/Sub/Leaf" and delimiter ".", &lt;&lt;Mailbox&gt;&gt; gives "Inbox",
        /// &lt;&lt;MailboxPath&gt;&gt; gives "Inbox.Sub.Leaf" and
        /// &lt;&lt;MailboxRelativePath&gt;&gt; gives "Sub.Leaf". A null path gives empty strings,
        /// and unknown tokens are kept unchanged.
        /// </summary>
        private string GetValue(Match match)
        {
            switch (match.Value.ToUpperInvariant())
            {
                case "<<MAILBOX>>":
                    return _mailboxPath.Any()
                        ? _mailboxPath.First()
                        : string.Empty;

                case "<<MAILBOXPATH>>":
                    return _mailboxPath.Any()
                        ? string.Join(_pathDelimiter, _mailboxPath)
                        : string.Empty;

                case "<<MAILBOXRELATIVEPATH>>":
                    return _mailboxPath.Any()
                        ? string.Join(_pathDelimiter, _mailboxPath.Skip(1))
                        : string.Empty;
            }

            return match.Value;
        }
    }
}
