/*
 * Creates UploadRecord objects by joining per-record arguments with services captured once in the
 * constructor. The factory holds the application context, event sinks, markup writer factory, Kfi
 * output data query, owner reference, progress factory, routing flag, memory services and logger.
 * It also creates one basic field validator, which every record it makes shares.
 */
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Uploads;
using PriraTor.Uploads.Markup;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using PriraTor.Uploads.Logging;
using AppContext = PriraTor.Core.Common.AppContext;


namespace PriraTor.Core.Uploads;


/// <summary>
/// Dependency injection factory for UploadRecord.
/// </summary>
public class UploadRecordFactory
{
    private readonly ILogger _logger;
    private readonly AppContext _appContext;
    private readonly IUploadEvents _eventsHandler;
    private readonly IIntegrationEvents _integrationEvents;
    private readonly IMarkupWriterFactory _markupWriterFactory;
    private readonly IKfiOutputDataQuery _kfiOutputDataQuery;
    private readonly IWrappedWindowReference _owner;
    private readonly IItemProgressFactory _itemProgressFactory;
    /// <summary>
    /// The routing flag is fixed for each factory, so routing and non-routing records need separate
    /// factories.
    /// </summary>
    private readonly bool _isRouting;
    private readonly IMemoryServices _memoryServices;
    /// <summary>
    /// Built once per factory, so every record from this factory gets the same validator instance.
    /// </summary>
    private readonly BasicUploadFieldInternalValidator _basicValidator;

    
    public UploadRecordFactory(AppContext app_context, IUploadEvents events_handler, IIntegrationEvents integration_events, IMarkupWriterFactory markup_writer_factory, IKfiOutputDataQuery kfi_output_data_query, IWrappedWindowReference owner, IItemProgressFactory item_progress_factory, bool is_routing, IMemoryServices memory_services, ILogger logger)
	{
        _logger = logger;
        _appContext = app_context;
        _eventsHandler = events_handler;
        _integrationEvents = integration_events;
        _markupWriterFactory = markup_writer_factory;
        _kfiOutputDataQuery = kfi_output_data_query;
        _owner = owner;
        _itemProgressFactory = item_progress_factory;
        _isRouting = is_routing;
        _memoryServices = memory_services;
        // The validator uses the same logger that was passed to the factory.
        _basicValidator = new BasicUploadFieldInternalValidator(logger);
    }


    /// <summary>
    /// Per-call arguments come first and the stored services follow, with progress and logger last.
    /// The order must match the UploadRecord constructor exactly, because several parameters share
    /// a type, such as the three strings, and a swap would still compile.
    /// </summary>
    public UploadRecord Create(UploadConfiguration upload, string index_file_path, string document_folder, IUploadIndexRecord index_record, string upload_type, IReadOnlyList<IPlaceholderHandler> placeholder_handlers, IUploadLogAppender upload_log, UploadRecordContext upload_context, ItemProgress progress)
	{
        return new UploadRecord
        (
            upload,
            index_file_path,
            document_folder,
            index_record,
            upload_type,
            placeholder_handlers,
            upload_log,
            upload_context,
            _appContext,
            _eventsHandler,
            _integrationEvents,
            _markupWriterFactory,
            _kfiOutputDataQuery,
            _owner,
            _itemProgressFactory,
            _isRouting,
            _memoryServices,
            _basicValidator,
            progress,
            _logger
        );
    }
}
