/*
 * Turns a module's licensed entry into page and user limits, and treats a missing entry as
 * unlicensed and disabled.
 */
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.License;

class ModuleLicense : IModuleLicense
{
    public ModuleLicense(IModule module, Licensing.Module lic)
    {
        Module = module;
        // MaxPages 0 here is read as no page limit by the over-limit check.
        if (lic == null)
        {
            MaxPages = 0;
            Licensed = false;
            Enabled = false;
            return;
        }
        
        Licensed = true;
        Enabled = lic.Enabled;
        
        if (lic.Options != null)
        {
            // SingleOrDefault throws on duplicate option names, and int.Parse throws on
            // non-numeric values; absent options leave both limits at 0.
            var maxPagesOption = lic.Options.SingleOrDefault(option => option.Name == "MaxPages");
            if (maxPagesOption != null)
            {
                MaxPages = int.Parse(maxPagesOption.Value);
            }
            
            var concurrentUsersOption = lic.Options.SingleOrDefault(option => option.Name == "ConcurrentUsers");
            if (concurrentUsersOption != null)
            {
                ConcurrentUsers = int.Parse(concurrentUsersOption.Value);
            }
        }
    }

    public IModule Module { get; }
    public int MaxPages { get; }
    public int ConcurrentUsers { get; }
    public bool Enabled { get; }
    public bool Licensed { get; }
}
