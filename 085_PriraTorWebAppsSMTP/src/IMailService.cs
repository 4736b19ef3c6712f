using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.SMTP
{
    /// <summary>
    /// Main interface of the SMTP Module
    /// </summary>
    /// <remarks>
    /// This interface as the main 'client facing' API of the SMTP Module. Use this as the main entry point of the module.
    /// </remarks>
    public interface IMailService
    {
        /// <summary>
        /// Stage 1 of the pipeline. Creates a container for a received message and initialises the container in the database.
        /// </summary>
        /// <returns>The unique id of the message container</returns>
        Task<Guid> ReceivedMessage(IIncomingMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Runs the rule pipeline over every message still awaiting processing; the inclusion
        /// argument narrows which messages qualify.
        /// </summary>
        Task ProcessAllPending(CancellationToken cancellationToken = default, ProcessInclusion inclusion = default);

        /// <summary>
        /// Runs the rule pipeline for one message identified by the id returned from
        /// ReceivedMessage.
        /// </summary>
        Task ProcessPending(Guid messageId, CancellationToken cancellationToken = default, ProcessInclusion inclusion = default);
    }
}
