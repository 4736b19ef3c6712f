/*
 * Exposes an incoming message's summary and writes its content to a given stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP
{
    public interface IIncomingMessage
    {
        MessageSummary Summary { get; }
        Task ReadAsync(Stream target);
    }
}
