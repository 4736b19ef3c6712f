/*
 * Implements ISmtpExceptionMessageHandler without sending anything. SendMessage ignores all of its
 * arguments and reports success, so callers carry on as if the mail went out.
 */
using PriraTor.Placeholders;

namespace PriraTor.Core.Email;

public  class NullSmtpExceptionMessageHandler : ISmtpExceptionMessageHandler
{
    /// <summary>
    /// Always returns true
    /// </summary>
    public bool SendMessage(string to_addresses, string subject, string message, IReadOnlyList<string> attachments, PlaceholderReplacer placeholder_replacer)
    {
        return true;
    }
}
