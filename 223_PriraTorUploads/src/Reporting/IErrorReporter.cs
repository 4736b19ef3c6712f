/*
 * Takes a list of collected error strings and handles them in one call.
 */
using System.Collections.Generic;

namespace PriraTor.Uploads.Reporting
{
    public interface IErrorReporter
    {
        void Execute(List<string> errors);
    }
}
