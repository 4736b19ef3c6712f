using System.Collections.Generic;

namespace PriraTor.Uploads.Reporting;

/// <summary>
/// Default / no-op / Null object implementation of IErrorReporter which does not
/// do any reporting.
/// </summary>
public class NullErrorReporter : IErrorReporter
{
    /// <summary>
    /// Discards the errors on purpose.
    /// </summary>
    public void Execute(List<string> errors)
    {
    }
}
