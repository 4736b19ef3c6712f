/*
 * Answers whether an alias is already in use among the cached app pages. The result is true when
 * any forms-page share link other than the one being edited has that alias, or when any app page's
 * id equals it. Both tests ignore case.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class CheckSharelinkUniqueRequestHandler : IRequestHandler<CheckSharelinkUniqueRequest, bool>
{
    private readonly SettingsManager _settingsManager;

    public CheckSharelinkUniqueRequestHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task<bool> Handle(CheckSharelinkUniqueRequest request, CancellationToken cancellationToken)
    {
        // Passing a ShareLinkId lets a link keep its own alias: "signup" held only by that same
        // link gives false, but held by another link gives true; with no id, every matching link
        // counts.
        return _settingsManager.Cached.AppPages.Where(y => y is Infrastructure.Models.Pages.Forms.DFAPage)
            .Cast<Infrastructure.Models.Pages.Forms.DFAPage>().SelectMany(y => y.Links)
            .Where(y => string.Equals(y.Alias, request.Alias, StringComparison.InvariantCultureIgnoreCase)
                        && ((request.ShareLinkId.HasValue && y.Id != request.ShareLinkId.Value)
                            || !request.ShareLinkId.HasValue)).Any() ||
               _settingsManager.Cached.AppPages
                   .Where(y => string.Equals(y.Id, request.Alias, StringComparison.InvariantCultureIgnoreCase)).Any();
    }
}
