namespace PriraTor.WebApps.Common.Application.ProcessManagers;
/// <summary>
/// A storage container for controlling messages sent from a manager
/// </summary>
public interface IManagerStorageContext
{
    /// <summary>
    /// When false, commands from a manager are not sent.
    /// </summary>
    bool EmitCommands { get; }

    void DontEmitCommands();
}
