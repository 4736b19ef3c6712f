/*
 * Signals that a document type name matched more than one object. The looked-up name is kept in
 * DocumentTypeName and shown in the message.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class AmbiguousDocumentTypesFoundException : Exception
{
    public string DocumentTypeName { get; }


    public AmbiguousDocumentTypesFoundException(string name) : base($"Found ambiguous matches for document type '{name}'")
    {
        DocumentTypeName = name;
    }
}
