/*
 * Groups the grid profile, input document and output document repositories over one
 * ApplicationDbContext as a single unit of work.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    public class LineItemsUnitOfWork : UnitOfWork, ILineItemsUnitOfWork
    {
        public LineItemsUnitOfWork(ApplicationDbContext db_context, ILogger<LineItemsUnitOfWork> logger)
            : base(db_context, logger)
        {
            // All three repositories are built on the same context the base UnitOfWork receives,
            // so their changes are tracked together.
            GridProfiles = new SqlServerGridProfilesRepository(db_context);
            InputDocuments = new SqlServerInputDocumentsRepository(db_context);
            OutputDocuments = new SqlServerOutputDocumentsRepository(db_context);
        }

        #region LineItemsDb interface implementations

        public IGridProfilesRepository GridProfiles { get; }
        public IInputDocumentsRepository InputDocuments { get; }
        public IOutputDocumentsRepository OutputDocuments { get; }

        #endregion
    }
}
