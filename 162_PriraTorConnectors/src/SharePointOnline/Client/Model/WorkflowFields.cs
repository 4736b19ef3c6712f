/*
 * Field identifiers for a workflow entry: its name, type and version.
 */
using System;

namespace PriraTor.Connectors.SharePointOnline.Client.Model
{
    internal enum WorkflowFields
    {
        Name,
        Type,
        Version
    }
}
