/*
 * Merges attachment PDFs into a file's subject PDF as one processor stage. Execute loads the file,
 * and IterateConfigs walks each merge config. Each config picks its attachments in one of four
 * ways: a single filter-resolved id, every attachment not yet handled, a semicolon list from the
 * filter, or all attachments. AppendAttachment merges each one with Aspose. getFileStream and
 * getAttachmentFileStream supply the pages, falling back to a generated PDF artefact when the
 * original is not a .pdf, and savePdf writes the result back to the same target. One FilterHelper,
 * built once, serves every config, and the repository is committed after each merge and again when
 * the stage ends.
 */
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;

using ProcessorStageV2Result = PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2.ProcessorStageV2Result;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

using Aspose.Pdf;

/// <summary>
/// The merge attachment processor stage executor
/// </summary>
public class MergeAttachmentsProcessorStageV2Executor : StageExecutorBase<MergeAttachmentsProcessorStage>
{
	private readonly IProfileService _profileService;
	private readonly IActionLocator _actionLocator;
	private readonly IFileStorageRepository _fileRepository;
	/// <summary>
	/// Feeds the global placeholders of the filter built in BuildFilter.
	/// </summary>
	private readonly SettingsModel _settingsModel;
	private readonly ILogger<MergeAttachmentsProcessorStageV2Executor> _logger;

	/// <summary>
	/// Initializes a new instance of the <see cref="MergeAttachmentsProcessorStageV2Executor"/> class.
	/// </summary>
	/// <param name="profileService">The profile service</param>
	/// <param name="actionLocator">The action locator</param>
	/// <param name="fileRepository">The file repository</param>
	/// <param name="settingsModel">The settings model</param>
	/// <param name="logger">the logger</param>
	public MergeAttachmentsProcessorStageV2Executor(IProfileService profileService, IActionLocator actionLocator, IFileStorageRepository fileRepository, SettingsModel settingsModel, ILogger<MergeAttachmentsProcessorStageV2Executor> logger)
	{
		_profileService = profileService;
		_actionLocator = actionLocator;
		_fileRepository = fileRepository;
		_settingsModel = settingsModel;
		_logger = logger;
	}

	/// <inheritdoc/>
	public override async Task<ProcessorStageV2Result> Execute(MergeAttachmentsProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
	{
		// Any exception from loading or merging becomes an error result carrying the stage alias
		// instead of propagating; merges saved before the failure remain committed.
		try
		{
			var file = _fileRepository.Get(context.FileId);

			await IterateConfigs(configuration, context, file);
		}
		catch (Exception exp)
		{
			_logger.LogError(exp, "An error occured when running modify configs");
			return ProcessorStageV2Result.Error(configuration.Alias, "An error occured when running modify configs", null);
		}
		finally
		{
			//Executing a commit save to allow Filter Executor to read metadata in latest changes
			await _fileRepository.Commit();
		}

		// Success is reported even when attachments were skipped because their id did not parse or
		// matched nothing; those cases only log a warning.
		return new ProcessorStageV2Result
		{
			StageName = configuration.Alias,
			Status = ResultStatus.Success
		};
	}

	/// <summary>
	/// The subject itself is used when its name ends in .pdf, in any case. Otherwise the first
	/// artefact is used whose name has one path segment, so getGeneratedParent yields the file id,
	/// and whose type is not the thumbnail type. The caller owns and disposes the returned stream.
	/// </summary>
	private Stream getFileStream(Guid fileId)
	{
		var file = _fileRepository.Get(fileId);
		Bundle.IArtefact? pdfArtefact = null;
		if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
		{
			_logger.LogInformation("Unable to find supported pdf subject file");
			pdfArtefact = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();
			if (pdfArtefact == null)
			{
				// Caught in Execute and turned into an error result for the stage.
				throw new Exception("Unable to find supported pdf subject file artefact. Failing stage");
			}
		}

		Stream? stream = null;
		if (pdfArtefact != null)
		{
			stream = pdfArtefact.Open();
		}
		else
		{
			stream = file.Subject.Open();
		}

		return stream;
	}

	/// <summary>
	/// processedAttachments spans all configs, so an All config skips ids handled by earlier
	/// configs; the Tags case does not consult it.
	/// </summary>
	private async Task IterateConfigs(MergeAttachmentsProcessorStage configuration, ProcessorStageV2Context context, IFile file)
	{
		var filter = await BuildFilter(context, file);
		var processedAttachments = new List<string>();
		foreach (var config in configuration.Configs)
		{
			switch (config.AttachmentType)
			{
				case AttachmentType.Single:
					// AppendAttachment returns null when the id cannot be resolved; the null is
					// still recorded but matches no attachment id, so nothing is removed.
					var singleAttachmentId = await AppendAttachment(config, file, filter);
					processedAttachments.Add(singleAttachmentId);
					if (config.DeleteAttachment)
					{
						var attachment = file.Attachments.Where(y => y.Info.Id == singleAttachmentId).FirstOrDefault();
						if (attachment != null)
						{
							file.Attachments.Remove(attachment);
						}
					}

					break;
				case AttachmentType.All:
					// The comparison ignores case, and ToList snapshots the set before any merge
					// or removal happens.
					var remainingAttachments = file.Attachments.Where(y => !processedAttachments.Any(p => string.Equals(p, y.Info.Id, StringComparison.InvariantCultureIgnoreCase))).ToList();
					var remainingProcessed = new List<string>();
					foreach (var attachment in remainingAttachments)
					{
						var id = await AppendAttachment(config, file, filter, attachment.Info.Id);
						processedAttachments.Add(id);
						remainingProcessed.Add(id);
					}

					if (config.DeleteAttachment)
					{
						// Removal runs after merging and works from a copied list, so
						// file.Attachments is not changed while enumerated; only attachments
						// merged by this config are removed.
						var attachments = file.Attachments.Where(y => remainingProcessed.Any(a => string.Equals(a, y.Info.Id, StringComparison.InvariantCultureIgnoreCase))).ToList();
						while (attachments.Any())
						{
							var attachment = attachments.First();
							attachments.Remove(attachment);
							file.Attachments.Remove(attachment);
						}
					}

					break;
				case AttachmentType.FrontEndSelection:
					// The filter expands config.AttachmentId into text such as "id1;id2", which is
					// split and merged in order. An empty result gives one empty entry that fails
					// Guid parsing and is skipped.
					var attachmentIds = (await filter.Process(config.AttachmentId, false)).Result.Split(";");
					var frontendProcessed = new List<string>();
					foreach (string attachmentId in attachmentIds)
					{
						var id = await AppendAttachment(config, file, filter, attachmentId);
						processedAttachments.Add(id);
						frontendProcessed.Add(id);
					}

					if (config.DeleteAttachment)
					{
						var attachments = file.Attachments.Where(y => frontendProcessed.Any(a => string.Equals(a, y.Info.Id, StringComparison.InvariantCultureIgnoreCase))).ToList();
						while (attachments.Any())
						{
							var attachment = attachments.First();
							attachments.Remove(attachment);
							file.Attachments.Remove(attachment);
						}
					}

					break;
				case AttachmentType.Tags:
					var allProcessed = new List<string>();
					// This loop enumerates file.Attachments directly, so deletion waits until it
					// finishes.
					foreach (var attachment in file.Attachments)
					{
						var id = await AppendAttachment(config, file, filter, attachment.Info.Id);
						processedAttachments.Add(id);
						allProcessed.Add(id);
					}

					if (config.DeleteAttachment)
					{
						var attachments = file.Attachments.Where(y => allProcessed.Any(a => string.Equals(a, y.Info.Id, StringComparison.InvariantCultureIgnoreCase))).ToList();
						while (attachments.Any())
						{
							var attachment = attachments.First();
							attachments.Remove(attachment);
							file.Attachments.Remove(attachment);
						}
					}

					break;
			}
		}
	}

	/// <summary>
	/// For example, an artefact named "report.docx/report.pdf" gives parent name "report.docx", and
	/// that attachment's id is parsed as a Guid. A name without '/' returns file.Id, and no
	/// matching attachment returns null. Guid.Parse throws if the parent's id is not a Guid.
	/// </summary>
	private static Guid? getGeneratedParent(IFile file, Bundle.IArtefact attachment)
	{
		var split = attachment.Info.Name.Split('/').ToList();
		if (split.Count == 1)
		{
			return file.Id;
		}

		var parentName = string.Join('/', split.Take(split.Count - 1));
		var parentId = file.Attachments.FirstOrDefault(a => a.Info.Name == parentName)?.Info.Id;
		if (parentId != null)
		{
			return Guid.Parse(parentId);
		}

		return null;
	}

	private Stream getAttachmentFileStream(Guid fileId, Bundle.IAttachment attachment)
	{
		Bundle.IArtefact? pdfArtefact = null;
		if (!string.Equals(Path.GetExtension(attachment.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
		{
			_logger.LogInformation("Unable to find supported pdf subject file");
			var file = _fileRepository.Get(fileId);
			// The parent id is compared as Guid.ToString output, lowercase and hyphenated, against
			// attachment.Info.Id with an ordinal equality check.
			pdfArtefact = file.Artefacts.Where(y => getGeneratedParent(file, y)?.ToString() == attachment.Info.Id).FirstOrDefault();
			if (pdfArtefact == null)
			{
				throw new Exception("Unable to find supported pdf attachment file artefact. Failing stage");
			}
		}

		Stream? stream = null;
		if (pdfArtefact != null)
		{
			stream = pdfArtefact.Open();
		}
		else
		{
			stream = attachment.Open();
		}

		return stream;
	}

	private async Task<string?> AppendAttachment(MergeAttachmentsConfig config, IFile file, FilterHelper filter, string? inputAttachment = null)
	{
		// An explicit id wins; otherwise config.AttachmentId is evaluated through the filter.
		var attachmentId = inputAttachment ?? (string)(await filter.Process(config.AttachmentId, false))!;
		if (!Guid.TryParse(attachmentId, out var parsedId))
		{
			_logger.LogWarning("Unable to parse attachment id {0}, original input: {1}", attachmentId, config.AttachmentId);
			return null;
		}

		// parsedId.ToString() normalises the lookup, so uppercase input still finds a lowercase
		// stored id; the method still returns the id as supplied.
		var attachment = file.Attachments.FirstOrDefault(y => y.Info.Id == parsedId.ToString());
		if (attachment == null)
		{
			_logger.LogWarning("Unable to find attachment with id: {0}", attachmentId);
			return null;
		}

		Stream? subjectStream = null;
		Stream? attachmentStream = null;

		using (var ms = new MemoryStream())
		{
			try
			{
				// The subject is re-read on every call, so each merge builds on the result savePdf
				// committed for the previous one.
				subjectStream = getFileStream(file.Id);
				attachmentStream = getAttachmentFileStream(file.Id, attachment);
				var subjectDoc = new Document(subjectStream);
				var attachmentDoc = new Document(attachmentStream);

				// AttachmentFirst adds the attachment pages after the subject's existing pages,
				// and AttachmentLast inserts them ahead; any other value saves the subject
				// unchanged.
				if (config.AppendOptions == AppendOptions.AttachmentFirst)
				{
					subjectDoc.Pages.Add(attachmentDoc.Pages);
				}
				else if (config.AppendOptions == AppendOptions.AttachmentLast)
				{
					// Work from reverse because inserting at a page position will push back the existing page
					// the option states we should push the pages forward not backwards
					for (int i = attachmentDoc.Pages.Count; i > 0; i--)
					{
						// Aspose page collections are 1-based. For attachment pages A1..A3,
						// inserting A3, A2, then A1 at position 1 yields A1, A2, A3 followed by
						// the subject pages.
						var incomingPage = attachmentDoc.Pages[i];
						subjectDoc.Pages.Insert(1, incomingPage);
					}
				}

				subjectDoc.Save(ms);
				ms.Position = 0;
			}
			finally
			{
				// The sources are closed before savePdf opens the same subject or artefact for
				// writing; the merged result lives only in ms.
				subjectStream?.Dispose();
				attachmentStream?.Dispose();
			}

			await savePdf(file.Id, ms);
		}

		return attachmentId;
	}

	/// <summary>
	/// Picks the target the same way as getFileStream, but returns without writing or committing
	/// when no artefact qualifies. Otherwise it copies ms from position 0 into the opened stream
	/// and commits.
	/// </summary>
	private async Task savePdf(Guid fileId, Stream outputStream)
	{
		var file = _fileRepository.Get(fileId);
		Bundle.IArtefact? pdfArtefact = null;
		if (!string.Equals(Path.GetExtension(file.Subject.File.Info.Name), ".pdf", StringComparison.InvariantCultureIgnoreCase))
		{
			pdfArtefact = file.Artefacts.Where(y => getGeneratedParent(file, y) == file.Id && y.Info.Type != "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail").FirstOrDefault();

			if (pdfArtefact == null)
			{
				return;
			}
		}

		if (pdfArtefact != null)
		{
			await using var overwriteSourceStream = pdfArtefact.Open();
			outputStream.Position = 0;
			await outputStream.CopyToAsync(overwriteSourceStream);
		}
		else
		{
			await using var overwriteSourceStream = file.Subject.Open();
			outputStream.Position = 0;
			await outputStream.CopyToAsync(overwriteSourceStream);
		}

		await _fileRepository.Commit();
	}

	private async Task<FilterHelper> BuildFilter(ProcessorStageV2Context context, IFile file)
	{
		var profile = await _profileService.GetSummary(context.UserId);

		// Frontends come from both the context and the action's category config, and the action is
		// resolved through the locator here and again in getActionFrontends.
		var builder = new FilterContextBuilderFactory()
			.Default()
			.AddUser(profile)
			.AddGlobalPlaceholders(_settingsModel)
			.AddMetadata(context.Metadata)
			.AddFileMetadata(file.Metadata)
			.AddFrontends(context.Frontends, getActionFrontends(context))
			.AddAction(_actionLocator.For(context.ActionId))
			.AddStages(context.Stages)
			.Build();

		return new FilterHelper(builder);
	}

	private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
	{
		// Null when the action id resolves to nothing; AddFrontends receives that null unchanged.
		var categoryConfig = _actionLocator.For(context.ActionId);
		return categoryConfig?.Frontends;
	}
}
