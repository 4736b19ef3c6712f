/*
 * Signals that no workgroup was found for a name, which is kept in WorkgroupName.
 */
using System;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Exceptions;

internal class WorkgroupNotFoundException : Exception
{
    public string WorkgroupName { get; }


    public WorkgroupNotFoundException(string name) : base($"Could not find workgroup '{name}'")
    {
        WorkgroupName = name;
    }
}
