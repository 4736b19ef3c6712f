/*
 * Reads the stored app-page default configuration and returns a new admin model holding only its
 * FormsAppPageDefault value.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Authentication;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages.Handler
{
    public static class GetAppPageDefaultSettingsHandler
    {
        public class Handler : IRequestHandler<GetAppPageDefaultSettingsRequest, AdminAppPageDefaultSettingsModel>
        {
            private readonly IPageService _pageService;

            private static readonly IMapper Mapper = new MapperConfiguration(expression =>
            {
            }).CreateMapper();

            public Handler(IPageService pageService)
            {
                _pageService = pageService;
            }

            /// <summary>
            /// The request's contents are not read and nothing is awaited, so the result is
            /// computed synchronously. Any other setting in the stored configuration is left out of
            /// the returned model.
            /// </summary>
            public async Task<AdminAppPageDefaultSettingsModel> Handle(GetAppPageDefaultSettingsRequest request,
                CancellationToken cancellationToken)
            {
                var defaults = _pageService.GetAppPageDefaultConfiguration();

                return new AdminAppPageDefaultSettingsModel {FormsAppPageDefault = defaults.FormsAppPageDefault};
            }
        }
    }
}
