/*
 * Sends a message with attachments and a placeholder replacer; recipients come as a single string,
 * and a bool gives the outcome.
 */
using System.Collections.Generic;
using PriraTor.Placeholders;

namespace PriraTor.Core.Email;

public interface ISmtpExceptionMessageHandler
{
    bool SendMessage(string to_addresses, string subject, string message, IReadOnlyList<string> attachments, PlaceholderReplacer placeholder_replacer);
}
