/*
 * Starts the SMTP server during application startup, first creating its local working directory;
 * CreateDirectory leaves that directory alone when it already exists. The server is obtained from
 * the injected factory at the moment Run is called, and Run completes when the server's Start task
 * does.
 */
using PriraTor.WebApps.SMTP.Infrastructure.SmtpServer;
using PriraTor.WebApps.SMTP.Storage;
using System;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Bootstrap.Features
{
    using Server = PriraTor.WebApps.SMTP.Infrastructure.SmtpServer.Server;
    public class SmtpBootstrap : IBootstrapComponent
    {
        private readonly MessageRespository _repository;
        private readonly Func<Server> _server;
        private readonly IFileSystem _filesystem;

        public SmtpBootstrap(MessageRespository repository, Func<Server> server, IFileSystem filesystem)
        {
            _repository = repository;
            _server = server;
            _filesystem = filesystem;
        }

        public async Task Run(CancellationToken cancellationToken = default)
        {
            ensureLocalDirectoryCreated();
            await _server().Start(cancellationToken);
        }

        private void ensureLocalDirectoryCreated()
        {
            _filesystem.Directory.CreateDirectory("~/App_Data/_internal/smtp");
        }
    }
}
