/*
 * Groups the three line-items repositories behind one unit of work. Each repository is built in
 * the constructor over the same LineItemsDbContext that the base UnitOfWork receives, so all of
 * them read and write through one context instance.
 */
using PriraTor.AuthorityServer.LineItems;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems
{
    public class LineItemsUnitOfWork : UnitOfWork, ILineItemsUnitOfWork
    {
        public LineItemsUnitOfWork(LineItemsDbContext db_context, ILogger<LineItemsUnitOfWork> logger) 
                : base(db_context, logger)
        {
            GridProfiles = new GridProfilesRepository(db_context);
            InputDocuments = new InputDocumentsRepository(db_context);
            OutputDocuments = new OutputDocumentsRepository(db_context);
        }

        public IGridProfilesRepository GridProfiles { get; }
        public IInputDocumentsRepository InputDocuments { get; }
        public IOutputDocumentsRepository OutputDocuments { get; }
    }
}
