/*
 * Consumes scanned page info from a channel reader as an async task, with cancellation through the
 * token.
 */
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using PriraTor.Scanning;

namespace PriraTor.Desktop.Scanning
{
    internal interface IPageScannedConsumer
    {
        Task ExecuteAsync(ChannelReader<ScannedPageInfo> channel_reader, CancellationToken cancellation_token);
    }
}
