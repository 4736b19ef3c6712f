/*
 * AutoMapper converter that builds a PageModel from an indexing page's identity and its general
 * display settings.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using IPage = PriraTor.WebApps.Administration.Pages.IPage;

using PriraTor.WebApps.App.Indexing.API.Models.Processing;
namespace PriraTor.WebApps.Web.Areas.Apps.Indexing.Converters.Main.Indexing;

internal class PageModelConverter : ITypeConverter<IIndexingPage, PageModel>
{
    public PageModel Convert(IIndexingPage source, PageModel destination, ResolutionContext context)
    {
        // An existing destination is updated in place, and a new model is created only when none
        // is passed.
        destination                             = destination ?? new PageModel();
        // Id and Name are read through the Administration IPage alias, so the source must also
        // implement that interface or the cast throws InvalidCastException.
        destination.Id                          = ((IPage)source).Id;
        // Always reset to false, whatever the destination held before.
        destination.DetailedHistory             = false;
        destination.Name                        = ((IPage)source).Name;
        // The remaining settings are copied one by one from Display.General, so a new display
        // option stays unmapped until a line is added here.
        destination.ShowFieldsHeader            = source.Display.General.ShowFieldsHeader;
        destination.UseFullScreenWidth          = source.Display.General.UseFullScreenWidth;
        destination.UseFullWidthGrids           = source.Display.General.UseFullWidthGrids;
        destination.FieldsColWidth              = source.Display.General.FieldsColWidth;
        destination.GridFieldsHeight            = source.Display.General.GridFieldsHeight;
        destination.ConfidenceBadgeDisplayLevel = source.Display.General.ConfidenceBadgeDisplayLevel;

        return destination;
    }
}
