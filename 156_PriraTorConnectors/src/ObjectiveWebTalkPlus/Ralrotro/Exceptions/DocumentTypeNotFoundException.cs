/*
 * Signals that no document type was found for a name, which is kept in DocumentTypeName.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class DocumentTypeNotFoundException : Exception
{
    public string DocumentTypeName { get; }

    public DocumentTypeNotFoundException(string name) : base($"Could not find document type '{name}'")
    {
        DocumentTypeName = name;
    }
}
