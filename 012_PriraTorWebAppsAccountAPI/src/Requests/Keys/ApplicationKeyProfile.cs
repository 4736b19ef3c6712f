/*
 * AutoMapper profile that maps IApplicationKey to ApplicationKeyModel by matching member names;
 * the key handlers' mappers are built from it.
 */
using AutoMapper;
using PriraTor.WebApps.Account.API.Models.Keys;
using PriraTor.WebApps.Account.Keys;

namespace PriraTor.WebApps.Account.API.Requests.Keys
{
    internal class ApplicationKeyProfile : AutoMapper.Profile
    {
        public ApplicationKeyProfile()
        {
            CreateMap<IApplicationKey, ApplicationKeyModel>();
          
        }
    }
}
