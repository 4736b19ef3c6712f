/*
 * Signals that no scanner batch was found for the given name, which is kept in BatchName.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class ScannerBatchNotFoundException : Exception
{
    public string BatchName { get; }


    public ScannerBatchNotFoundException(string batch_name) : base($"Could not find scanner batch '{batch_name}'")
    {
        BatchName = batch_name;
    }
}
