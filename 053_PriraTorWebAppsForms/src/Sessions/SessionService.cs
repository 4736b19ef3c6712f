/*
 * Carries out form-session operations, and each call gets a repository from the factory. The
 * operations wrapped in try blocks follow one pattern: create or fetch a session, change it, stamp
 * Updated when an existing session is edited, then Commit. When an exception occurs, they log it,
 * call Rollback, and then either rethrow or return false. A new session can be seeded from a
 * stored form's attachments and metadata, or from a template's metadata. Truncate removes sessions
 * by their last update time, and the read methods map each session to an IFormSession.
 */
using System.IO;
using PriraTor.WebApps.Forms.Forms;
using Serilog;

namespace PriraTor.WebApps.Forms.Sessions;

public partial class SessionService : ISessionService
{
	private readonly IFormStorageRepository _formStorage;
	private readonly Templates.IFormTemplateService _formTemplateService;
	private readonly ILogger _logger = Log.ForContext<SessionService>();
	/// <summary>
	/// Each method calls this once at its start, and every Commit and Rollback in that method goes
	/// to the instance it got back.
	/// </summary>
	private readonly Func<IFormSessionRepository> _repositoryFactory;

	public SessionService(IFormStorageRepository formStorage, Func<IFormSessionRepository> repositoryFactory, Templates.IFormTemplateService formTemplateService)
	{
		_formStorage = formStorage;
		_repositoryFactory = repositoryFactory;
		_formTemplateService = formTemplateService;
	}

	/// <inheritdoc />
	public async Task<Guid> CreateFromForm(Guid formId, string pageId, CancellationToken cancellationToken, bool cloneFromForm = false)
	{
		// The form is looked up before any repository exists, so a missing form throws with
		// nothing to roll back.
		var form = await _formStorage.GetForm(formId, pageId, cancellationToken);
		if (form == null)
			throw new InvalidOperationException($"Form {formId} does not exist");

		var repository = _repositoryFactory();

		try
		{
			var session = await repository.Create();

			// When cloning, FormId stays null, so the session gets the form's attachments and
			// metadata without being linked to that form.
			if (!cloneFromForm)
				session.FormId = form.Id;

			session.PageId = pageId;

			loadExisting(form, session);

			await repository.Commit(cancellationToken);

			return session.Id;
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Creating session failed. Rolling back");

			await repository.Rollback(cancellationToken);

			throw;
		}
	}

	/// <summary>
	/// Appends an ExistingAttachment wrapper for each of the source's attachments, so any entries
	/// already in target.Attachments stay. It also assigns the form's metadata collection to the
	/// session.
	/// </summary>
	private static void loadExisting(IForm source, FormSession target)
	{
		foreach (var attachment in source.Attachments)
			target.Attachments.Add(new ExistingAttachment(attachment));

		target.Metadata = source.Metadata;
	}

	/// <inheritdoc />
	public async Task<Guid> CreateNew(string pageId, CancellationToken cancellationToken, Guid? templateId = null)
	{
		var repository = _repositoryFactory();
		IForm? template = null;
		// The template is loaded before the try block, so a failing template lookup propagates
		// without any Rollback call.
		if (templateId.HasValue)
		{
			template = await loadTemplate(pageId, templateId.Value);
		}

		try
		{
			var session = await repository.Create();
			session.PageId = pageId;

			if (template != null)
			{
				session.Metadata = template.Metadata;
			}

			await repository.Commit(cancellationToken);

			return session.Id;
		}
		catch (Exception ex)
		{
			_logger.Error(ex,"Creating session failed. Rolling back");

			await repository.Rollback(cancellationToken);

			throw;
		}
	}

	/// <summary>
	/// Wraps the template's metadata in a new Form that has a fresh id and current timestamps;
	/// CreateNew reads only its Metadata.
	/// </summary>
	private async Task<IForm> loadTemplate(string pageId, Guid templateId)
	{
		var template = await _formTemplateService.LoadTemplate(pageId, templateId);
		return new Form
		{
			Id = Guid.NewGuid(),
			PageId = pageId,
			Metadata = template.Metadata,
			Created = DateTimeOffset.UtcNow,
			Modified = DateTimeOffset.UtcNow
		};
	}

	/// <inheritdoc />
	public async Task<bool> Delete(Guid sessionId, string pageId, CancellationToken cancellationToken)
	{
		var repository = _repositoryFactory();

		// Any failure, including one in Commit, is logged and rolled back, and the caller gets
		// false instead of an exception.
		try
		{
			await repository.Remove(sessionId);

			await repository.Commit(cancellationToken);

			return true;
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Removing session {sessionId} failed. Rolling back", sessionId);

			await repository.Rollback(cancellationToken);

			return false;
		}
	}

	/// <inheritdoc />
	public async Task<Guid[]> Truncate(TimeSpan age, string pageId, CancellationToken cancellationToken = default)
	{
		// Turns the age into an absolute cutoff; for example, an age of 30 minutes at 12:00 UTC
		// removes sessions last updated before 11:30.
		var oldest = DateTimeOffset.UtcNow - age;
		return await Truncate(oldest, pageId, cancellationToken);
	}

	/// <inheritdoc />
	public async Task<Guid[]> Truncate(DateTimeOffset oldest, string pageId, CancellationToken cancellationToken = default)
	{
		var repository = _repositoryFactory();
		var all = await repository.GetAll();
		var removed = new List<Guid>();

		// Uses strictly less than, so a session updated exactly at the cutoff is kept; only
		// sessions of pageId are removed, or all when pageId is empty.
		foreach (var session in all.Where(s => s.Updated < oldest && (string.IsNullOrEmpty(pageId) || s.PageId == pageId)))
		{
			await repository.Remove(session.Id);
			removed.Add(session.Id);
		}

		// Commit runs once after all removals, even when nothing matched, and the result is then
		// an empty array. Nothing here is caught, so an exception from GetAll, Remove or Commit
		// reaches the caller.
		await repository.Commit(cancellationToken);
		return removed.ToArray();
	}


	/// <summary>
	/// An empty pageId matches every session. The Select is deferred, so mapSession runs only as
	/// the caller enumerates the result.
	/// </summary>
	public async Task<IEnumerable<IFormSession>> GetSessions(string pageId, CancellationToken cancellationToken = default)
	{
		return (await _repositoryFactory().GetAll())
		.Where(s => string.IsNullOrEmpty(pageId) || s.PageId == pageId)
		.Select(mapSession);
	}

	/// <summary>
	/// The session is looked up by id alone, and pageId does not restrict the result.
	/// </summary>
	public async Task<IFormSession?> GetSession(Guid id, string pageId, CancellationToken cancellationToken = default)
	{
		var session = await _repositoryFactory().Get(id, cancellationToken);

		return mapSession(session);
	}

	/// <inheritdoc />
	public async Task<Guid> AddAttachment(Guid sessionId, string name, Stream source, string pageId, CancellationToken cancellationToken = default, Guid? attachmentIdOverride = null)
	{
		var repository = _repositoryFactory();

		try
		{
			var session = await repository.Get(sessionId, cancellationToken);

			// The id comes from the session's own AddAttachment, so attachmentIdOverride does not
			// affect it.
			var attachmentId = await session.AddAttachment(name, source);
			// Updated is stamped after the change so that Truncate's age check counts this session
			// as recently active.
			session.Updated = DateTimeOffset.UtcNow;

			await repository.Commit(cancellationToken);

			return attachmentId;
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Creating attachment for session {sessionId} failed", sessionId);

			await repository.Rollback(cancellationToken);

			throw;
		}
	}

	/// <inheritdoc />
	public async Task<bool> RemoveAttachment(Guid sessionId, Guid attachmentId, string pageId, CancellationToken cancellationToken = default)
	{
		var repository = _repositoryFactory();

		try
		{
			var session = await repository.Get(sessionId, cancellationToken);

			session.RemoveAttachment(attachmentId);
			session.Updated = DateTimeOffset.UtcNow;

			await repository.Commit(cancellationToken);
			return true;
		}
		catch (Exception ex)
		{
			_logger.Error(ex, "Removing attachment {attachmentId} for session {sessionId} failed", attachmentId, sessionId);

			await repository.Rollback(cancellationToken);

			// Unlike AddAttachment, a failure here is reported as false rather than rethrown.
			return false;
		}
	}

	/// <inheritdoc />
	public async Task UpdateMetadata(Guid sessionId, Metadata.IMetadataCollection metadata, string pageId, CancellationToken cancellationToken)
	{
		var repository = _repositoryFactory();

        try
        {
        	var session = await repository.Get(sessionId, cancellationToken);

        	// Replaces the whole metadata collection instead of merging into it.
        	session.Metadata = metadata;
        	session.Updated = DateTimeOffset.UtcNow;

        	await repository.Commit(cancellationToken);
        }
        catch (Exception ex)
        {
        	_logger.Error(ex, "Failed to update metadata for session {sessionId}", sessionId);
        	await repository.Rollback(cancellationToken);
        	throw;
        }
    }
}
