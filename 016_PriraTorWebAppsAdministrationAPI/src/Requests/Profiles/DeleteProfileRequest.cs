/*
 * A MediatR request carrying only a profile Guid, held in a readonly field.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Profiles
{
    public class DeleteProfileRequest : IRequest
    {
        public readonly Guid ProfileId;

        public DeleteProfileRequest(Guid profileId)
        {
            ProfileId = profileId;
        }
    }
}
