/*
 * Stores message content as streams keyed by message Guid: write from an input stream, read into
 * an output stream, delete, or check existence, each cancellable.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Storage
{
    public interface IMessageStore
    {
        Task Read(Guid messageId, Stream output, CancellationToken ct);
        Task Create(Guid messageId, Stream input, CancellationToken ct);
        Task Delete(Guid messageId, CancellationToken ct);
        Task<bool> Exists(Guid messageId, CancellationToken ct);
    }
}
