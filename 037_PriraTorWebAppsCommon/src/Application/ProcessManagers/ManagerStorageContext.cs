/*
 * A per-context flag that starts with commands emitted and can only be switched off, never back
 * on.
 */
namespace PriraTor.WebApps.Common.Application.ProcessManagers;

internal class ManagerStorageContext : IManagerStorageContext
{
    public void DontEmitCommands()
    {
        EmitCommands = false;
    }
    public bool EmitCommands { get; private set; } = true;
}
