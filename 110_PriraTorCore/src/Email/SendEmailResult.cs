/*
 * Carries the outcome of an email send: whether it succeeded, whether the user cancelled it, and
 * any error text.
 */
namespace PriraTor.Core.Email;

public class SendEmailResult
{
    public bool Success { get; init; }

    public bool UserCancelled { get; init; }

    public string ErrorMessage { get; init; } = string.Empty;
}
