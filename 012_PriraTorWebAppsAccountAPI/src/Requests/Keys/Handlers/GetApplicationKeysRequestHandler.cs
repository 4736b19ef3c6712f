/*
 * Lists the signed-in user's application keys as an array of ApplicationKeyModel entries, built
 * through the key manager and ApplicationKeyProfile.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Account.API.Models.Keys;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Account.Profile;
using MediatR;
using PriraTor.WebApps.Util;

namespace PriraTor.WebApps.Account.API.Requests.Keys.Handlers
{
    public class GetApplicationKeysRequestHandler : IRequestHandler<GetApplicationKeysRequest, ApplicationKeyModel[]>
    {
        private readonly IKeyManagerService _keyManagerService;
        private readonly IPrincipal _user;
        private readonly IProfileService _profileService;
        /// <summary>
        /// Built once per type from the same ApplicationKeyProfile that
        /// AddApplicationKeyRequestHandler uses, so both handlers shape keys alike.
        /// </summary>
        private static readonly IMapper KeyMapper = new MapperConfiguration(expression =>
        {
            expression.AddProfile<ApplicationKeyProfile>();
        }).CreateMapper();

        public GetApplicationKeysRequestHandler(IKeyManagerService keyManagerService, IPrincipal user, IProfileService profileService)
        {
            _keyManagerService = keyManagerService;
            _user = user;
            _profileService = profileService;
        }

    

        public async Task<ApplicationKeyModel[]> Handle(GetApplicationKeysRequest request, CancellationToken cancellationToken)
        {
            var userProfile = await _profileService.GetSummary(_user.GetUserId());
            if (userProfile == null)
            {
                // A missing profile throws instead of yielding an empty array, so callers can tell
                // "no profile" apart from "no keys".
                throw new Exception("Unable to find user profile");
            }
            var keys = _keyManagerService.ApplicationKeys(userProfile);
            // AutoMapper maps the collection element by element through the IApplicationKey map,
            // so an empty key list gives an empty array.
            var keyModels = KeyMapper.Map<ApplicationKeyModel[]>(keys);
           
            return keyModels;
        }
    }
}
