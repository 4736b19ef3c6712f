/*
 * Disposable handle returned for a new file, carrying a settable Data stream and an awaitable
 * Persist step.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.FileSource
{
    public interface IFileSourceEntityCreationContext : IDisposable
    {
        Stream Data { get; set; }
        Task Persist();
    }
}
