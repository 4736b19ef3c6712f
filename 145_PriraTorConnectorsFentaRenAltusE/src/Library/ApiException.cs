/*
 * Carries an HTTP failure as an exception. The constructor keeps the status code and reason
 * phrase, and stores the parsed error body by type in at most one of two error properties. The
 * overridden Message builds its text from whichever property holds a non-empty message. An error
 * of any other type, or null, leaves both properties null, so Message returns only the generic
 * status sentence.
 */
using System.Linq;
using System.Net;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Errors;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

internal class ApiException : Exception
{
    public HttpStatusCode StatusCode { get; }
    public string ReasonPhrase { get; }
    public IMessageHolder OtherError { get; }
    public Unauthorised UnauthorisedError { get; }

    public ApiException(HttpStatusCode status_code, string reason_phrase, object error)
    {
        StatusCode = status_code;
        ReasonPhrase = reason_phrase;

        switch (error)
        {
            case IMessageHolder h:
                OtherError = h;
                break;
            case Unauthorised u:
                UnauthorisedError = u;
                break;
        }
    }

    public override string Message
    {
        get
        {
            if (OtherError != null && !string.IsNullOrEmpty(OtherError.Message))
                switch (OtherError)
                {
                    case OtherError o:
                        // Example: Code E12 with message "Not found." gives "[E12] Not found.".
                        // TrimEnd stops the full stop from being doubled.
                        return $"[{o.Code}] {OtherError.Message.TrimEnd('.')}.";
                    case PostResponse r:
                    {
                        string top_message = r.Message;
                        // A null Messages list yields just the top message. Otherwise each
                        // parameter adds a tab-indented line, e.g. parameter name with message
                        // required gives "\t- [name] : required".
                        var parameter_messages = (r.Messages ?? new List<PostResponseParameter>())
                            .Select(x => "\t- [" + x.Parameter + "] : " + x.Message).ToList();

                        var all_messages = new List<string> { top_message };
                        all_messages.AddRange(parameter_messages);
                        return string.Join(Environment.NewLine, all_messages);
                    }
                    default:
                        // Reached when the message is non-empty but the holder is neither known
                        // type, e.g. status 404 with reason Not Found gives "Server returned HTTP
                        // status 404. Error = Not Found.".
                        return $"Server returned HTTP status {(int)StatusCode}. Error = {ReasonPhrase}.";
                }

            if (UnauthorisedError != null && !string.IsNullOrEmpty(UnauthorisedError.ErrorDescription))
                return UnauthorisedError.ErrorDescription.TrimEnd('.') + ".";
            return $"Server returned HTTP status {(int)StatusCode}. Error = {ReasonPhrase}.";
        }
    }
}
