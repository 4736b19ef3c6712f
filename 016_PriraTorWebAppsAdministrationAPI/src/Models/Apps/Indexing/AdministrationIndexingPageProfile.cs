/*
 * AutoMapper profile whose constructor runs buildProfile once when an instance is created.
 */
using AutoMapper;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

internal partial class AdministrationIndexingPageProfile : Profile
{
    public AdministrationIndexingPageProfile()
    {
        buildProfile();
    }
}
