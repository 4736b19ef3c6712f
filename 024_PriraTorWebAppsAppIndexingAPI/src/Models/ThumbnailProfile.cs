/*
 * AutoMapper profile with no mappings configured.
 */
using AutoMapper;
using Type = System.Type;

namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ThumbnailProfile : Profile
{
    
}
