/*
 * Connects installed modules, the loaded license and existing pages to answer licensing questions.
 * A module's Id is looked up among the licensed modules to build its ModuleLicense. The same Id
 * selects which page interface is counted among all pages, optionally only the enabled ones.
 * EnabledPagesOverModuleLimit combines both results to compare the enabled page count with the
 * licensed MaxPages.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Barcode;
using PriraTor.WebApps.Administration.Pages.Classification;
using PriraTor.WebApps.Administration.Pages.Dashboard;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Administration.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Licensing;

namespace PriraTor.WebApps.License;

public class LicenseService: ILicenseService
{
    private readonly ILicenseManager _licenseManager;
    private readonly IPageManagementService _pageService;
    private readonly IModuleService _moduleService;

    public LicenseService(ILicenseManager licenseManager, IPageManagementService pageService, IModuleService moduleService)
    {
        _licenseManager = licenseManager;
        _pageService = pageService;
        _moduleService = moduleService;
    }

    public IModuleLicense GetModuleLicense(IModule module)
    {
        // A missing license entry passes null through, so ModuleLicense marks the module as
        // unlicensed.
        var module_li = _licenseManager.TryGetModule(module.Id, out var mod) ? mod : null;

        return new ModuleLicense(module, module_li);
    }
    
    public int GetUsedInstances(IModule module, bool enabledOnly = false)
    {
        var pages = _pageService.GetPages();
        // The filter is deferred; pages are enumerated only when the selected counting helper
        // runs.
        if (enabledOnly) pages = pages.Where(p => p.Enabled);

        // Any Id without a mapping here counts as 0 used instances.
        return module.Id switch
        {
            "BCG" => getUsedBarcodeCoversheetInstanceCount(pages),
            "FUA" => getUsedUploadInstanceCount(pages),
            "RIA" => getUsedIndexingInstanceCount(pages),
            "CBG" => getUsedCustomBarcodeInstanceCount(pages),
            "MTF" => getUsedMonitoringInstanceCount(pages),
            "DFA" => getUsedFormsInstanceCount(pages),
            "QLA" => getUsedQuickLinkInstanceCount(pages),
            "DPD" => getUsedDashboardInstanceCount(pages),
            "DCA" => getUsedClassificationInstanceCount(pages),
            _=> 0
        };
    }

    public bool EnabledPagesOverModuleLimit(string moduleType)
    {
        var (moduleLicense, count) = GetModuleLicenceAndEnabledUsedInstanceCount(moduleType);

        // MaxPages below 1, including the 0 given to an unlicensed module, means no page limit, so
        // the result is never over.
        if (moduleLicense.MaxPages < 1) return false;

        // Reaching the limit counts as over: MaxPages 3 with 3 enabled pages returns true.
        return count >= moduleLicense.MaxPages;
    }

    public (IModuleLicense license, int used) GetModuleLicenceAndEnabledUsedInstanceCount(string moduleType)
    {
        // The module is resolved once, so the license lookup and the page count both use the same
        // Id.
        var module = _moduleService.GetInstalledModule(moduleType);

        var count = GetUsedInstances(module, true);

        var license = GetModuleLicense(module);
        return (license, count);
    }

    private int getUsedBarcodeCoversheetInstanceCount(IEnumerable<IPage> pages)
    {
        // A page that implements several page interfaces is counted for every matching module.
        return pages.OfType<IBarcodeCoversheetPage>().Count();
    }
    
    private int getUsedUploadInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IUploadPage>().Count();
    }
    
    private int getUsedIndexingInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IIndexingPage>().Count();
    }
    
    private int getUsedCustomBarcodeInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<ICustomBarcodePage>().Count();
    }
    
    private int getUsedMonitoringInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IMonitoringPage>().Count();
    }

    private int getUsedFormsInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IFormsPage>().Count();
    }
    
    private int getUsedQuickLinkInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IQuickLinkPage>().Count();
    }
    
    private int getUsedDashboardInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IDashboardPage>().Count();
    }
    
    private int getUsedClassificationInstanceCount(IEnumerable<IPage> pages)
    {
        return pages.OfType<IClassificationPage>().Count();
    }

}
