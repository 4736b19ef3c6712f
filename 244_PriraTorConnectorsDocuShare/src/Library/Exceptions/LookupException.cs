/*
 * Exception whose optional message defaults to empty and is also exposed as ErrorMessage.
 */
using System;

namespace PriraTor.Connectors.DocuShare.Library.Exceptions;

internal class LookupException : Exception
{
    public string ErrorMessage { get; }

    public LookupException(string error_message = "")
        : base(error_message)
    {
        ErrorMessage = error_message;
    }
}
