using System;

namespace PriraTor.Core.Integrations;

/// <summary>
/// Flags, so the value 3 means both a browse dialog and a simple list.
/// </summary>
[Flags]
public enum FieldBrowseTypes
{
    BrowseDialog = 1,
    SimpleList = 2,
    // Names Core (110) uses; new members.
    List = 4,
}
