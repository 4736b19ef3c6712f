using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Sessions
{
    /// <summary>
    /// Every call takes a pageId, so sessions and attachments are looked up within one page.
    /// </summary>
    public interface ISessionService
    {
        /// <summary>
        ///     Create a new session for the given form and page combination.
        /// </summary>
        Task<Guid> CreateFromForm(Guid formId, string pageId, CancellationToken cancellationToken,
            bool cloneFromForm = false);

        /// <summary>
        ///     Create a new session for the given page. The session will not have any form associated.
        ///     If a template ID is given then the session will be cloned from that form.
        /// </summary>
        Task<Guid> CreateNew(string pageId, CancellationToken cancellationToken, Guid? templateId = null);

        /// <summary>
        ///     Permanently delete a session and It's contents.
        /// </summary>
        Task<bool> Delete(Guid sessionId, string pageId, CancellationToken cancellationToken);

        /// <summary>
        /// Takes an age rather than a fixed cutoff. Returns the Ids of the truncated sessions.
        /// </summary>
        Task<Guid[]> Truncate(TimeSpan age, string pageId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes a fixed cutoff timestamp. Returns the Ids of the truncated sessions, possibly
        /// none.
        /// </summary>
        Task<Guid[]> Truncate(DateTimeOffset oldest, string pageId, CancellationToken cancellationToken = default);

        Task<IEnumerable<IFormSession>> GetSessions(string pageId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Null when no session with this Id is found for the page.
        /// </summary>
        Task<IFormSession?> GetSession(Guid id, string pageId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the new attachment Id. When attachmentIdOverride is given, the caller chooses
        /// the Id.
        /// </summary>
        Task<Guid> AddAttachment(Guid sessionId, string name, Stream source, string pageId,
            CancellationToken cancellationToken = default, Guid? attachmentIdOverride = null);

        Task<bool> RemoveAttachment(Guid sessionId, Guid attachmentId, string pageId,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Writes the attachment into target. The bool tells whether anything was read.
        /// </summary>
        Task<bool> ReadAttachment(Guid sessionId, Guid attachmentId, Stream target, string pageId,
            CancellationToken cancellationToken = default);

        Task UpdateMetadata(Guid sessionId, IMetadataCollection metadata, string pageId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Attaches the session to formId, which CreateNew leaves unset.
        /// </summary>
        Task Persist(Guid sessionId, Guid formId, string pageId, CancellationToken cancellationToken);
    }
}
