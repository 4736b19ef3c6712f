using PriraTor.WebApps.Core.Storage;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.WebApps.Util.Filter;

/// <summary>
/// A filter context that contains a process instance in sandboxed configuration (variables and context process data). This allows the implementation of a list of methods that can be run through
/// to filter a document (such as a document in a waiting queue).
/// </summary>
public interface IFilterContext
{
    /// <summary>
    /// A list of bespoke Methods that applied to a process instance in sandboxed mode.
    /// </summary>
    IFilterMethodCollection Methods { get; }

    /// <summary>
    /// A collection of fields that are included in the process instance.
    /// </summary>
    IFilterMemberCollection Members { get; }
}
