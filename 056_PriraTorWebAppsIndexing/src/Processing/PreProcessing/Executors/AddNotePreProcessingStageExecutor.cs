/*
 * Runs a pre-processing stage that attaches a note to the item being processed. It loads the
 * stored file and builds a filter context from global placeholders, the file's path and its
 * metadata. The configured icon, message and title are passed through that filter, so placeholders
 * resolve for each file. The note is sent through MediatR as an AddNoteToItemCommand, and the
 * stage then reports success, naming the next stage chosen by the stage resolver.
 */
using Microsoft.Extensions.Logging;
using MediatR;

using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Administration.Infrastructure;

using System.Threading;
using System.Threading.Tasks;
using System;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Logging;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors
{
    public class AddNotePreProcessingStageExecutor : PreProcessorStageExecutorBase<AddNoteStage>
    {
        private readonly IFileStorageRepository _fileStorage;
        private readonly IStageResolverHelper _stageResolver;
        private readonly IMediator _mediator;
        private readonly ILogger<AddNotePreProcessingStageExecutor> _logger;
        private readonly SettingsManager _settingsManager;

        public AddNotePreProcessingStageExecutor(IStageResolverHelper stageResolver, ILogger<AddNotePreProcessingStageExecutor> logger, IFileStorageRepository fileStorage, IMediator mediator, SettingsManager settingsManager)
        {
            _stageResolver = stageResolver;
            _logger = logger;
            _fileStorage = fileStorage;
            _mediator = mediator;
            _settingsManager = settingsManager;
        }

        public override async Task<PreProcessorStageExecutionResult> Execute(PreProcessorStageContext context, AddNoteStage configuration, CancellationToken cancellationToken)
        {

            var file = _fileStorage.Get(context.FileId);

            // The filter context must be built before any Process call below. file.Metadata is
            // added twice: once as file metadata and once as general metadata.
            var filterHelper = new FilterHelper(new FilterContextBuilderFactory().Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddFilePath(file.Subject.Name)
                .AddFileMetadata(file.Metadata)
                .AddMetadata(file.Metadata)
                .Build());

            // Each Process result is cast to string, so the filter has to yield a string or null
            // for these fields. Type is left null.
            var note = new NoteContent()
            {
                Icon = (string)(await filterHelper.Process(configuration.Icon)),
                Message = (string)(await filterHelper.Process(configuration.Message)),
                Title = (string)(await filterHelper.Process(configuration.Title)),
                Type = null,
            };

            // Priority is set only when the configured text is non-empty and parses as a
            // NotePriority name or numeric value. This overload of Enum.TryParse matches names
            // case-sensitively. If parsing fails, the note keeps its default priority.
            if (!string.IsNullOrEmpty(configuration.Priority) && Enum.TryParse(typeof(NotePriority), configuration.Priority, out object priority))
            {
                note.Priority = (NotePriority)priority;
            }

            _logger.LogInformation("Adding Note to item");
            
            // The note is attributed to "System", and the stage's Sticky flag is passed through
            // unchanged.
            var args = new AddNoteToItemCommand(context.ItemId, note, "System", configuration.Sticky);

            await _mediator.Send(args, cancellationToken);

            return successResult(context);
        }


        private Guid? getNextStage(PreProcessorStageContext context)
            => _stageResolver.GetNextStage(context);

        /// <summary>
        /// Reports a plain success: no split, skip, error, indexing or external handling. NextStage
        /// comes from the resolver and is null when it finds none.
        /// </summary>
        private PreProcessorStageExecutionResult successResult(PreProcessorStageContext context) => new PreProcessorStageExecutionResult(context.JobId)
        {
            Splits = false,
            NextStage = getNextStage(context),
            IsSkip = false,
            IsError = false,
            IsIndexed = false,
            External = false
        };
    }
}
