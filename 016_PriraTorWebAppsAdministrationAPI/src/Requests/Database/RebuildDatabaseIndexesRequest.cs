/*
 * MediatR request carrying one DatabaseInfo whose indexes are to be rebuilt; its handler answers
 * with a DatabaseInfo.
 */
using PriraTor.WebApps.Administration.API.Models.Database;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Database
{
    public class RebuildDatabaseIndexesRequest : IRequest<DatabaseInfo>
    {
        public DatabaseInfo DatabaseToRebuild { get; set; }
        public RebuildDatabaseIndexesRequest(DatabaseInfo _databaseInfo)
        {
            // The argument is stored as given; null is not rejected here.
            DatabaseToRebuild = _databaseInfo;
        }

    }
}
