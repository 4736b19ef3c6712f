/*
 * MediatR request carrying the id of the saved form whose token is wanted.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Sessions.Queries
{
    public class TokenForFormQuery : IRequest<string>
    {
        public Guid SavedId { get; }

        public TokenForFormQuery(Guid savedId)
        {
            SavedId = savedId;
        }
    }
}
