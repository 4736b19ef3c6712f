// Stand-in for the Laserfiche repository client (Laserfiche.RepositoryAccess, Laserfiche.SecurityTokenService): the
// sign-in to a repository of the stand-in server (Repository.cs).
using Laserfiche.RepositoryAccess.StandIn;

namespace Laserfiche.RepositoryAccess
{
    public class RepositoryRegistration
    {
        public RepositoryRegistration(string serverName, string repositoryName, int webPort, int sslPort)
        {
            ServerName = serverName;
            RepositoryName = repositoryName;
            WebPort = webPort;
            SslPort = sslPort;
        }

        public string ServerName { get; }
        public string RepositoryName { get; }
        public int WebPort { get; }
        public int SslPort { get; }
    }

    public class Session : IDisposable
    {
        private RepositoryStore _store;

        public bool CanShareLicense { get; set; }
        public string ApplicationName { get; set; }
        public bool IsSecure { get; set; }

        public string ServerVersion => "stand-in 1.0";

        public bool IsConnected => _store != null;

        internal string UserName { get; private set; }

        internal RepositoryStore Store => _store ?? throw new LaserficheRepositoryException("The session is not logged in.");

        /// <summary>Signs in as the Windows account running the client.</summary>
        public void LogIn(RepositoryRegistration repository) => LogIn(Environment.UserName, null, repository);

        public void LogIn(string userName, string password, RepositoryRegistration repository)
        {
            var store = RepositoryStore.Open(repository.ServerName, repository.RepositoryName);
            var user = store.Read(s => s.Users.FirstOrDefault(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase)));
            // A named sign-in needs its password; a Windows sign-in an account the repository trusts for it.
            if (user == null || (password == null ? !user.Windows : user.Password != password))
            {
                throw new LaserficheRepositoryException($"Access denied. The user name '{userName}' or its password is not valid.");
            }
            _store = store;
            UserName = user.Name;
        }

        /// <summary>Signs in with a ticket of the token service.</summary>
        public static Session Create(RepositoryRegistration repository, global::Laserfiche.SecurityTokenService.Ticket ticket)
        {
            var session = new Session();
            session.LogIn(ticket.UserName, ticket.Password, repository);
            return session;
        }

        public void Close()
        {
            _store = null;
            UserName = null;
        }

        public void Dispose() => Close();
    }
}

namespace Laserfiche.SecurityTokenService
{
    public class TicketRequestSettings
    {
        public string TicketServer { get; set; }
        public string IdentityProviderName { get; set; }
        public string OrganizationName { get; set; }
        public string Realm { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool UseSsl { get; set; }
    }

    /// <summary>A ticket the token service issued: the identity it vouches for, checked by the repository at sign-in.</summary>
    public class Ticket
    {
        internal Ticket(string user_name, string password)
        {
            UserName = user_name;
            Password = password;
        }

        internal string UserName { get; }
        internal string Password { get; }
    }

    public static class TicketFactory
    {
        /// <summary>The ticket server is a server of the stand-in (a folder under the root); it issues a ticket for the identity asked for.</summary>
        public static Ticket GetTicket(TicketRequestSettings settings)
        {
            var root = Environment.GetEnvironmentVariable(RepositoryAccess.StandIn.RepositoryStore.ROOT_VARIABLE) ?? string.Empty;
            if (string.IsNullOrEmpty(settings.TicketServer) || !Directory.Exists(Path.Combine(root, settings.TicketServer)))
            {
                throw new RepositoryAccess.LaserficheRepositoryException($"The ticket server '{settings.TicketServer}' could not be reached.");
            }
            return new Ticket(settings.UserName, settings.Password);
        }
    }
}
