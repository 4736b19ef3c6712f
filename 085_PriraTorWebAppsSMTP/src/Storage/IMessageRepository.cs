/*
 * Extends the generic repository for received messages with awaited queries for the pending,
 * failed and held states.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP.Storage
{
    public interface IMessageRepository : IRepository<ReceivedMessage>
    {
        Task<IEnumerable<ReceivedMessage>> GetAllPending();

        Task<IEnumerable<ReceivedMessage>> GetAllFailed();

        Task<IEnumerable<ReceivedMessage>> GetAllHeld();
    }
}
