/*
 * Exception that carries the AmendAction involved and a message, optionally wrapping an inner
 * exception. The message defaults to empty and is exposed as both Message and ErrorMessage.
 */
using System;

namespace PriraTor.Connectors.DocuShare.Library.Exceptions;

internal class AmendException : Exception
{
    public AmendAction Action { get; }

    public string ErrorMessage { get; }

    public AmendException(AmendAction action, string error_message = "") : base(error_message)
    {
        Action = action;
        ErrorMessage = error_message;
    }

    public AmendException(Exception inner_ex, AmendAction action, string error_message = "") : base(error_message, inner_ex)
    {
        Action = action;
        ErrorMessage = error_message;
    }
}
