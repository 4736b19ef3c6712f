/*
 * Answers a MediatR query with the cached app pages that implement IFieldedPage, each converted to
 * an AppPageModel and kept in cached order.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Pages;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Shared.Handlers;

public class GetFieldedPagesRequestHandler :  IRequestHandler<GetFieldedPagesRequest, AppPageModel[]>
{
    private readonly SettingsManager _settings;

    public GetFieldedPagesRequestHandler(SettingsManager settings)
    {
        _settings = settings;
    }

    public async Task<AppPageModel[]> Handle(GetFieldedPagesRequest request, CancellationToken cancellationToken)
    {
        // The type filter runs before Cast, so the cast cannot fail. For example, three cached
        // pages with one fielded page give a one-element array, and no fielded pages give an empty
        // array.
        return _settings.Cached.AppPages
            .Where(p => p is IFieldedPage)
            .Cast<IFieldedPage>()
            .Select(y => AppPageModel.ConvertToAppPageModel(y))
            .ToArray();
        
    }
}
