/*
 * Carries a failed HTTP call's status code, reason phrase and parsed error body, and builds its
 * message from the most detailed part that is available.
 */
using System.Net;

using PriraTor.iManageWork.RestApi.Models;

namespace PriraTor.iManageWork.RestApi;

public class ApiException(HttpStatusCode status_code, string? reason_phrase, ErrorResponse? error) : Exception
{
    public HttpStatusCode StatusCode { get; } = status_code;

    public string? ReasonPhrase { get; } = reason_phrase;

    public ErrorResponse? Error { get; } = error;

    public override string Message
    {
        get
        {
            if (Error is not null && !string.IsNullOrEmpty(Error.DetailedErrorMessage))
            {
                // Trailing periods are trimmed and exactly one is added back, so "Not found.."
                // becomes "[code] Not found.".
                return $"[{Error.Code}] {Error.DetailedErrorMessage.TrimEnd('.')}.";
            }
            else if (Error is not null && !string.IsNullOrEmpty(Error.CodeMessage))
            {
                return $"[{Error.Code}] {Error.CodeMessage.TrimEnd('.')}.";
            }
            else
            {
                // Used when the error body has no text. For example, 404 with reason Not Found
                // gives "Server returned HTTP status 404. Error = Not Found.".
                return $"Server returned HTTP status {(int)StatusCode}. Error = {ReasonPhrase}.";
            }
        }
    }

    public IEnumerable<string> AdditionalMessages
    {
        get
        {
            // Lazily yields one line per field error, and yields nothing when there is no error
            // body or no message list.
            if (Error is not null && Error.Messages is not null)
            {
                foreach (ErrorMessage error in Error.Messages)
                {
                    yield return $"Field '{error.Field}' has error: Code='{error.Code}', Message='{error.CodeMessage}'.";
                }
            }
        }
    }
}
