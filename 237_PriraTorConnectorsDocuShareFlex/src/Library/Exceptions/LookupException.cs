/*
 * An exception whose message and ErrorMessage hold the same text, which is empty when none is
 * given.
 */
using System;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Exceptions;

class LookupException : Exception {
    public string ErrorMessage { get; }

    public LookupException(string error_message = "") : base(error_message) {
        ErrorMessage = error_message;
    }
}
