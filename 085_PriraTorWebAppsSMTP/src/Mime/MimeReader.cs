/*
 * Parses a MIME message from a stream with MimeKit's asynchronous loader, honouring the
 * cancellation token.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;

namespace PriraTor.WebApps.SMTP.Mime
{
    public class MimeReader
    {
        public Task<MimeMessage> Read(Stream fs, CancellationToken cancellationToken)
        {
            return MimeMessage.LoadAsync(fs, cancellationToken);
        }
    }
}
