/*
 * Holds the fixed set of command-line verbs the server understands. It exposes them as a read-only
 * ICommand list for generic lookup and as typed properties for direct access. The constructor
 * creates each command once and registers it through AddCommand, so the list order follows the
 * order of the calls below.
 */
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.CommandLine
{
    public class AppCommands : IReadOnlyList<ICommand>
    {
        /// <summary>
        /// Backing list. Only AddCommand writes to it, and only during construction, so the public
        /// list never changes afterwards.
        /// </summary>
        private readonly IList<ICommand> _commands = new List<ICommand>();

        public AppCommands()
        {
            GenerateSslCertCommand = AddCommand(new GenerateSslCertCommand());
            GenerateTypeScriptClientCommand = AddCommand(new GenerateTypeScriptClientCommand());
            GetFileCommand = AddCommand(new GetFileCommand());
            GrabCommand = AddCommand(new GrabCommand());
            HeartbeatCommand = AddCommand(new HeartbeatCommand());
            // HelpCommand receives this collection while it is still being filled: commands added
            // after it appear only once the constructor returns, when the list holds all fourteen.
            HelpCommand = AddCommand(new HelpCommand(this));
            ListClientsCommand = AddCommand(new ListClientsCommand());
            ReleaseCommand = AddCommand(new ReleaseCommand());
            ServeCommand = AddCommand(new ServeCommand());
            ServerInfoCommand = AddCommand(new ServerInfoCommand());
            SetSslCertificateCommand = AddCommand(new SetSslCertificateCommand());
            SetUserPasswordCommand = AddCommand(new SetUserPasswordCommand());
            UnsetSslCertificateCommand = AddCommand(new UnsetSslCertificateCommand());
            VersionCommand = AddCommand(new VersionCommand());
        }

        public GenerateSslCertCommand GenerateSslCertCommand { get; }
        public GenerateTypeScriptClientCommand GenerateTypeScriptClientCommand { get; }
        public GetFileCommand GetFileCommand { get; }
        public GrabCommand GrabCommand { get; }
        public HeartbeatCommand HeartbeatCommand { get; }
        public HelpCommand HelpCommand { get; }
        public ListClientsCommand ListClientsCommand { get; }
        public ReleaseCommand ReleaseCommand { get; }
        public ServeCommand ServeCommand { get; }
        public ServerInfoCommand ServerInfoCommand { get; }
        public SetSslCertificateCommand SetSslCertificateCommand { get; }
        public SetUserPasswordCommand SetUserPasswordCommand { get; }
        public UnsetSslCertificateCommand UnsetSslCertificateCommand { get; }
        public VersionCommand VersionCommand { get; }

        public ICommand this[int index] => _commands[index];

        public int Count => _commands.Count;

        public IEnumerator<ICommand> GetEnumerator() => _commands.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _commands.GetEnumerator();

        /// <summary>
        /// Returns the same instance it stores, typed as T, so each property keeps the concrete
        /// command type while the list sees it as ICommand.
        /// </summary>
        private T AddCommand<T>(T command) where T : ICommand
        {
            _commands.Add(command);
            return command;
        }
    }
}
