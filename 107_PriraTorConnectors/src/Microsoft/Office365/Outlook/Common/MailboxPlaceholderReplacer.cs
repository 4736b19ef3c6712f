/*
 * Replaces mailbox placeholders with display names from an ordered folder list, joined with a
 * caller-supplied delimiter. <<MAILBOX>> becomes the first name, <<MAILBOXPATH>> joins all names,
 * and <<MAILBOXRELATIVEPATH>> joins all names but the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.Common;

internal class MailboxPlaceholderReplacer
{
    private readonly IReadOnlyList<global::Microsoft.Graph.MailFolder> _mailboxFolderAncestorsAndSelf;

    public MailboxPlaceholderReplacer(IReadOnlyList<global::Microsoft.Graph.MailFolder> mailbox_folder_ancestors_and_self)
    {
        _mailboxFolderAncestorsAndSelf = mailbox_folder_ancestors_and_self ?? throw new ArgumentNullException(nameof(mailbox_folder_ancestors_and_self));
    }

    private IEnumerable<string> GetMailboxFolderPathNames()
    {
        return _mailboxFolderAncestorsAndSelf.Select(f => f.DisplayName);
    }

    public string Replace(string input_value, string path_delimiter)
    {
        // Strings without both "<<" and ">>" are returned untouched.
        if (!string.IsNullOrEmpty(input_value) && input_value.Contains("<<") && input_value.Contains(">>"))
        {
            // For folders [Box, Inbox, Sub] and "/", the three placeholders give "Box",
            // "Box/Inbox/Sub" and "Inbox/Sub". Each search text ends in ">>", so <<MAILBOX>> never
            // matches inside the longer tokens. An empty folder list throws here.
            input_value = input_value.Replace("<<MAILBOX>>", GetMailboxFolderPathNames().First(), StringComparison.CurrentCultureIgnoreCase);
            input_value = input_value.Replace("<<MAILBOXPATH>>", string.Join(path_delimiter, GetMailboxFolderPathNames()), StringComparison.CurrentCultureIgnoreCase);
            input_value = input_value.Replace("<<MAILBOXRELATIVEPATH>>", string.Join(path_delimiter, GetMailboxFolderPathNames().Skip(1)), StringComparison.CurrentCultureIgnoreCase);
        }
        return input_value;
    }
}
