// Written for the build: see HttpClientOptions.cs. The other clients that the factory builds;
// each holds the configured connection and is disposed after use.
using System.Net.Http;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Client
{
    public class ConfigProfileClient : AuthorityServerClientBase
    {
        public ConfigProfileClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class IDCounterClient : AuthorityServerClientBase
    {
        public IDCounterClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class LicensingClient : AuthorityServerClientBase
    {
        public LicensingClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class ResourceLockClient : AuthorityServerClientBase
    {
        public ResourceLockClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class ServerClient : AuthorityServerClientBase
    {
        public ServerClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class TableClient : AuthorityServerClientBase
    {
        public TableClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }

    public class ThroughputClient : AuthorityServerClientBase
    {
        public ThroughputClient(HttpClientOptions options, HttpMessageHandler message_handler, ILogger logger)
            : base(options, message_handler, logger)
        {
        }
    }
}
