/*
 * Lists installed modules, leaving out the one with Id "QLA", and adds licence figures to each:
 * whether it is enabled, its instance limit, the count in use and whether another instance may be
 * created.
 */
using System.Linq;

using PriraTor.WebApps.Administration.API.Models;

using PriraTor.WebApps.License;
using Module = PriraTor.WebApps.Administration.API.Models.Module;

using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General.Handlers
{
    public class GetModulesHandler : IRequestHandler<GetModules, List<Module>>
    {
        private readonly IModuleService _moduleService;
        private readonly ILicenseService _licenseService;

        public GetModulesHandler(IModuleService moduleService, ILicenseService licenseService)
        {
            _moduleService = moduleService;
            _licenseService = licenseService;
        }

        public async Task<List<Module>> Handle(GetModules request, CancellationToken cancellationToken)
        {
            // ToArray fixes the module list before one licence lookup is made per module.
            // Creatable needs the module to be enabled and licensed, and also needs either a used
            // count below MaxPages or a MaxPages of 0, which this check treats as no limit. With
            // MaxPages 5, four used gives true and five gives false; with MaxPages 0, any count
            // gives true. GetUsedInstances runs twice per module, once for the test and once for
            // Used. CreatePageUrl appends "Page" to the Id, so Id "Abc" yields "AbcPage".
            var moduleLicenses = _moduleService.GetInstalledModules().Where(m => m.Id != "QLA")
                .ToArray()
                .Select(mod => _licenseService.GetModuleLicense(mod)).Select(m => new Module
                {
                    Description = m.Module.Description,
                    FullName = m.Module.FullName,
                    Id = m.Module.Id,
                    ShortName = m.Module.ShortName,
                    License = new ModuleLicense
                    {
                        Enabled = m.Enabled,
                        Creatable = m.Enabled && m.Licensed &&
                                    (_licenseService.GetUsedInstances(m.Module, false) < m.MaxPages || m.MaxPages == 0),
                        Instances = m.MaxPages,
                        Used = _licenseService.GetUsedInstances(m.Module, false)
                    },
                    CreatePageUrl = m.Module.Id + "Page"
                }).ToList();

            return moduleLicenses;
        }
    }
}
