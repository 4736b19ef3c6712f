namespace PriraTor.Core.StartupAndExit;

public enum ExecutionMode {
    /// <summary>
    /// First member is zero, so an unset mode reads as None.
    /// </summary>
    None,
    Client,
    Server,
    Tools,
    Maintenance,
    BarcodePrinting,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    AuthorityServer = 6,
    Credit = 7,
    CreditAndPrint = 8,
    Designer = 9,
    DesktopClient = Client,
    ServerMaintenance = Maintenance,
    Service = Server,
    Workstation = 10,
}
