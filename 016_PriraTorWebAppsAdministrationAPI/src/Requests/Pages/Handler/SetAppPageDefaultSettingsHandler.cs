/*
 * Saves the app-page default settings. It builds a new configuration from the request's
 * FormsAppPageDefault value, stores it through the page service, and echoes the incoming model
 * instead of re-reading the stored configuration.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class SetAppPageDefaultSettingsHandler
    {
        public class Handler : IRequestHandler<SetAppPageDefaultSettingsRequest, AdminAppPageDefaultSettingsModel>
        {
            private readonly IPageService _pageService;

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }

            public async Task<AdminAppPageDefaultSettingsModel?> Handle(SetAppPageDefaultSettingsRequest request,
                CancellationToken cancellationToken)
            {
                // Only FormsAppPageDefault is copied, so any other property of the new
                // configuration keeps its default value. A null AdminAppPageDefaultSettingsModel
                // would throw here.
                var configuration = new AppPageDefaultConfiguration
                    {FormsAppPageDefault = request.AdminAppPageDefaultSettingsModel.FormsAppPageDefault};
                _pageService.UpdateAppPageDefaultConfiguration(configuration);
                return request.AdminAppPageDefaultSettingsModel;
            }
        }
    }
}
