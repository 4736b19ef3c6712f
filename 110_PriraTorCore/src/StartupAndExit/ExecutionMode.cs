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
}
