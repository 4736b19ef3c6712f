/*
 * Turns an SDK ApiCommunicationException into either log entries or one user-facing message. Both
 * combine the top-level ErrorInformation with every entry of the Errors collection, and the
 * message also appends the chain of inner exceptions.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK;

namespace PriraTor.Connectors.MyobAccountRight.Library.Extensions;

/// <summary>
/// Extensions to the provided <see cref="ApiCommunicationException"/>.
/// </summary>
internal static class ApiCommunicationExceptionExtensions
{
    public static void Log(this ApiCommunicationException ex, ILogger logger, LogLevel severity)
    {
        logger.Log(severity, $"{ex.Message}. StatusCode={ex.StatusCode} ErrorInformation='{ex.ErrorInformation}'");
        // Each error in Errors gets its own log entry at the same severity, after the summary
        // entry; a null Errors collection adds nothing.
        ex.Errors?.ToList().ForEach(error => logger.Log(severity, $"-> Error Name='{error.Name}' Message='{error.Message}' AdditionalDetails='{error.AdditionalDetails}' ErrorCode={error.ErrorCode}"));
    }

    public static string FormatUserErrorMessage(this ApiCommunicationException ex)
    {
        StringBuilder sb = new StringBuilder();
        if (!string.IsNullOrEmpty(ex.ErrorInformation))
        {
            sb.Append(ex.ErrorInformation);
        }

        if (ex.Errors != null && ex.Errors.Count > 0)
        {
            // The newline only separates the errors block from ErrorInformation that came before
            // it, so the message does not start with a blank line when ErrorInformation is empty.
            if (sb.Length > 0)
            {
                sb.Append("\n");
            }

            sb.Append("Errors:");
            foreach (Error error in ex.Errors)
            {
                sb.Append($"\n-> {error.AdditionalDetails}: {error.Message} (ErrorCode = {error.ErrorCode})");
            }
        }

        Exception? innerEx = ex.InnerException;
        // Walks from the immediate inner exception down to the deepest one, adding one line for
        // each; for example, A wrapping B wrapping C adds B's message, then C's.
        while (innerEx != null)
        {
            sb.Append($"\nError = {innerEx.Message})");
            innerEx = innerEx.InnerException;
        }

        return sb.ToString();
    }
}
