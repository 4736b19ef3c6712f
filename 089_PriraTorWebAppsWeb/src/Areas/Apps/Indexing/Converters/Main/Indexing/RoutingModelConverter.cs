/*
 * AutoMapper converter that turns routing options into a RoutingModel: each destination page
 * becomes a target holding Id and Name, the default target is looked up among those targets, and
 * the restriction settings are copied across.
 */
using System.Linq;
using AutoMapper;
using PriraTor.WebApps.Web.Models.Apps.Indexing;

namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class RoutingModelConverter : ITypeConverter<IRoutingOptions, RoutingModel>
{
    public RoutingModel Convert(IRoutingOptions      source, RoutingModel destination,
                                ResolutionContext context)
    {
        destination = destination ?? new RoutingModel();
        // ToList materialises the targets once, so Default below refers to one of the same objects
        // held in Targets.
        var destinations = source.Destinations.Select(p => new RouteTargetPageModel
        {
            Id = p.Id, Name = p.Name
        }).ToList();

        destination.Targets                = destinations;
        // For destinations with Ids A and B and Default B, this picks the B target. If no target
        // Id matches Default, Default is null.
        destination.Default                = destinations.FirstOrDefault(model => model.Id == source.Default);
        destination.Selectable             = source.Selectable;
        destination.RestrictRouteToGroup   = source.RestrictRouteToGroup;
        destination.RestrictRouteToPageList = source.RestrictRouteToPageList;
        destination.RestrictedPageIds      = source.RestrictedPageIds;

        return destination;
    }
}
