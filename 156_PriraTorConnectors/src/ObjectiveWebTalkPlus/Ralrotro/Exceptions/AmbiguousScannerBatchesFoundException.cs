/*
 * Signals that a scanner batch name matched more than one object. The looked-up name is kept in
 * ScannerBatchName and shown in the message.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class AmbiguousScannerBatchesFoundException : Exception
{
    public string ScannerBatchName { get; }


    public AmbiguousScannerBatchesFoundException(string name) : base($"Found ambiguous matches for scanner batch '{name}'")
    {
        ScannerBatchName = name;
    }
}
