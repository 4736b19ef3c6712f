/*
 * Lists installed modules, except the one whose id is "QLA", together with their license state.
 * For each module it fetches the license, counts the instances in use, and fills a ModuleModel.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.API.Models.License;
using PriraTor.WebApps.License;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class GetAppPageModulesHandler
    {
        public class Handler : IRequestHandler<GetAppPageModulesRequest, List<ModuleModel>>
        {
            private readonly IModuleService _moduleService;
            private readonly ILicenseService _licenseService;

            public Handler(IModuleService moduleService, ILicenseService licenseService)
            {
                _moduleService = moduleService;
                _licenseService = licenseService;
            }

            public async Task<List<ModuleModel>> Handle(GetAppPageModulesRequest request, CancellationToken cancellationToken)
            {
                // Creatable needs the module to be enabled and licensed, with used instances below
                // MaxPages or MaxPages equal to 0. With MaxPages 3 and 3 used, it is false. With
                // MaxPages 0 and 10 used, it is true. GetUsedInstances is called twice per module.
                // CreatePageUrl is the module id followed by "Page".
                return _moduleService.GetInstalledModules()
                    .Where(m => m.Id != "QLA")
                    .ToArray()
                    .Select(mod => _licenseService.GetModuleLicense(mod))
                    .Select(m => new ModuleModel
                    {
                        Description = m.Module.Description,
                        FullName = m.Module.FullName,
                        Id = m.Module.Id,
                        Alias = m.Module.ShortName,
                        License = new ModuleLicenceModel
                        {
                            Enabled = m.Enabled,
                            Creatable = m.Enabled && m.Licensed && (_licenseService.GetUsedInstances(m.Module, false) < m.MaxPages || m.MaxPages == 0),
                            Instances = m.MaxPages,
                            Used = _licenseService.GetUsedInstances(m.Module, false)
                        },
                        CreatePageUrl = m.Module.Id + @"Page"
                    }).ToList();
            }
        }
    }
}
