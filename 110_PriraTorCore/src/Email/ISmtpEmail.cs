/*
 * One outgoing message: sender name, reply-to, receipt flag, to, cc and bcc lists, subject, an
 * HTML flag, a body that may be null, attachment paths, and Validate returning a Result.
 */
using System.Collections.Generic;
using FluentResults;

namespace PriraTor.Core.Email;

public interface ISmtpEmail
{
    string SenderName { get; }
    string ReplyTo { get; }
    bool ReturnReceipt { get; }
    IReadOnlyList<string> ToAddresses { get; }
    IReadOnlyList<string> CcAddresses { get; }
    IReadOnlyList<string> BccAddresses { get; }
    string SubjectText { get; }
    bool SendBodyAsHtml { get; }
    string? BodyText { get; }
    IReadOnlyList<string> AttachmentPaths { get; }
    Result Validate();
}
