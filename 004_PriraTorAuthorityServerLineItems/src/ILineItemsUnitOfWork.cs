using PriraTor.AuthorityServer.Persistence;
using System.Threading.Tasks;

namespace PriraTor.AuthorityServer.LineItems
{
    public interface ILineItemsUnitOfWork
    {
        IGridProfilesRepository GridProfiles { get; }
        IInputDocumentsRepository InputDocuments { get; }
        IOutputDocumentsRepository OutputDocuments { get; }
        /// <summary>
        /// Commits staged changes from the three repositories together and reports the outcome as
        /// a DbCommitResult.
        /// </summary>
        public Task<DbCommitResult> SaveChangesAsync();
    }
}
