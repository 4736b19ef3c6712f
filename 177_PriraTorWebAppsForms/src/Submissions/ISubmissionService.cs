/*
 * Defines how to create, open and remove submissions for a given page, and how to find a
 * submission identifier from a token.
 */
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Submissions
{
    public interface ISubmissionService
    {
        Task<Guid> Create(string pageId, IBundle bundle, string userId, CancellationToken cancellationToken);
        Task<ISubmission?> Open(string pageId, Guid submissionId, CancellationToken cancellationToken);
        /// <summary>
        /// The result is nullable, so a lookup by token may find no submission.
        /// </summary>
        Task<Guid?> ForToken(string pageId, string token, CancellationToken cancellationToken);
        Task<bool> Remove(string pageId, Guid sessionId);
    }
}
