/*
 * Handles a search request over the indexing read model. It finds the indexing pages that the
 * request names and that the current user may search, loads the matching items of those pages'
 * queue types, fetches each item's file from storage and filters the item–file pairs by the
 * request's first constraint. The surviving pairs are grouped by queue, and those groups are
 * grouped again by the page that owns the queue's type. Each item is then mapped into a detail
 * model with page-filtered metadata, history and a thumbnail, using one mapper shared by every
 * mapping step.
 */
namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

using Administration.Pages;
using Administration.Pages.Indexing;
using Authorization.Contracts.Pages.Indexing;
using Authorization.PermissionService;
using FileManagement;
using global::PriraTor.WebApps.Indexing;
using global::PriraTor.WebApps.Indexing.ReadModel;
using global::PriraTor.WebApps.Indexing.ReadModel.Dtos;
using global::PriraTor.WebApps.API.Contracts.Shared.Metadata;
using Metadata;
using Metadata.Serialization.Mapping;
using Metadata.Values;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Models;
using Seedwork.API.Mime;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using global::AutoMapper;
using System.Security.Principal;
using System.Linq;
using System.Collections.Generic;
using System;
using Item = global::PriraTor.WebApps.Indexing.ReadModel.Dtos.ItemDto;
using IFile = FileManagement.IFile;
using HistoryEvent = Models.HistoryEvent;
/// <summary>
/// The injected principal is the user whose page permissions decide which queue types the search
/// can reach.
/// </summary>
class ExecuteSearchHandler : IRequestHandler< ExecuteSearch, SearchResults>
{
  private readonly IFileStorageRepository _fileManagement;

  private readonly IndexingReadContext _indexRepository;

  private readonly ILogger< ExecuteSearchHandler > _logger;

  private readonly IMimeMappingService _mimeMap;

  private readonly IPageManagementService _pageManagement;

  private readonly IPermissionsService _permissionService;

  private readonly IUrlHelper _urlHelper;

  private readonly IPrincipal _user;

  /// <summary>
  /// Built when the handler is constructed, so each handler instance carries its own mapper
  /// configuration.
  /// </summary>
  private readonly IMapper _mapper = createMapper();
  /// <summary>
  /// Couples an index item with the storage file that belongs to it; the file is null when storage
  /// returned no file for the item.
  /// </summary>
  private class ResultPair
  {
    public ResultPair( Item item, IFile file )
    {
      Item = item;
      File = file;
    }

    public Item Item { get; }

    public IFile File { get; }
  }

  public ExecuteSearchHandler(
    IPageManagementService pageManagement,
    IndexingReadContext indexRepository,
    IPermissionsService permissionService,
    IFileStorageRepository fileManagement,
    IUrlHelper urlHelper,
    ILogger< ExecuteSearchHandler > logger,
    IPrincipal user,
    IMimeMappingService mimeMap)
  {
    _pageManagement = pageManagement;
    _indexRepository = indexRepository;
    _permissionService = permissionService;
    _fileManagement = fileManagement;
    _urlHelper = urlHelper;
    _logger = logger;
    _user = user;
    _mimeMap = mimeMap;
  }

  public async Task< SearchResults > Handle( ExecuteSearch message, CancellationToken cancellationToken )
  {
    // Collects the queue type ids the search may touch. Only indexing pages whose id appears among
    // the request's subjects, and for which the user is authorized for the page search operation,
    // contribute, and each contributes all its queue types. The list is materialised before the
    // database query below uses it in its Contains filter.
    var types = _pageManagement.GetPages()
                               .OfType< IIndexingPage >()
                               .Where( p => message.Model.Subjects.Any( s => s.Id == p.Id ) )
                               .Where( p => _permissionService.Authorize( _user, IndexingResource.ForPage( p.Id ), "http://webapps.prirator.com/authorization/operations/indexing/page#search" ) )
                               .SelectMany( p => p.QueueTypes )
                               .Select( t => t.Id )
                               .ToList();
    // Cut-off of half an hour before now, in UTC; used only by the pre-processor branch of the
    // status filter below.
    var started = DateTimeOffset.UtcNow.AddMinutes( -30 );

    // Eagerly loads pre-processors with stages and jobs, ProcesorsV2 with stages, the file
    // reference, queue and Claimed, restricted to the allowed queue types. Because && binds
    // tighter than ||, an item passes when it is queued at a stage, is processing a stage, or has
    // a pre-processor in Processing status while every pre-processor stage belongs to a
    // pre-processor started after the cut-off. Example: an item in neither stage state whose
    // processing pre-processor started 40 minutes ago is excluded.
    var intermediate = _indexRepository.Items
                                       .Include( dto => dto.PreProcessors )
                                       .ThenInclude( processorDto => processorDto.Stages )
                                       .ThenInclude( stageDto => stageDto.Jobs )
                                       .Include( dto => dto.PreProcessors )
                                       .Include( dto => dto.ProcesorsV2 )
                                       .ThenInclude( dto => dto.Stages )
                                       .Include( dto => dto.File )
                                       .Include( q => q.Queue )
                                       .Include( i => i.Claimed )
                                       .Where( q => types.Contains( q.Queue.TypeId ) )
                                       .Where( item => item.Status == Item.State.QueuedAtStage
                                                       || item.Status == Item.State.ProcessingStage
                                                       || item.PreProcessors.OrderBy( processorDto => processorDto.Started )
                                                              .Any( p => p.Status == PreProcessorState.Processing )
                                                       && item.PreProcessors.SelectMany( p => p.Stages )
                                                              .All( stageDto => stageDto.PreProcessor.Started > started ) );

    // Runs the query; the remaining filtering happens in memory because it needs file details from
    // storage.
    var result = await intermediate.ToListAsync( cancellationToken );

    var valueTuples = await search( result, message.Model.Constraints, cancellationToken );

    var model = await buildModel( valueTuples );
    return model;
  }

  /// <summary>
  /// Registers the metadata, thumbnail and indexing list profiles, which supply the maps used for
  /// item details, file information, metadata models and history events.
  /// </summary>
  private static IMapper createMapper() => new MapperConfiguration( cfg =>
                                                                    {
                                                                      cfg.AddProfile< MetadataProfile >();
                                                                      cfg.AddProfile< ThumbnailProfile >();
                                                                      cfg.AddProfile< IndexingListProfile >();
                                                                    } ).CreateMapper();

  /// <summary>
  /// Groups pairs by queue id, then groups those queue groups by the id of the page that owns the
  /// queue's type. The type is read from the first pair of each queue group, since every pair in
  /// that group shares the queue id. One PageResult is produced per page group.
  /// </summary>
  private async Task< SearchResults > buildModel( IEnumerable< ResultPair >      valueTuples )
  {
    var groups = valueTuples.GroupBy( tuple => tuple.Item.Queue.Id )
                            .GroupBy( tuples => pageForType( tuples.First().Item.Queue.TypeId ) );
      return new()
      {
        Pages = groups.Select( getPageResult ).ToArray()
      };
    }

  /// <summary>
  /// Looks the page up again by the group key and passes it on, so that queue names, queue types
  /// and item metadata are resolved against that page.
  /// </summary>
  private PageResult getPageResult( IGrouping< string, IGrouping< Guid, ResultPair > > pageResults )
  {
    var page = _pageManagement.GetPages().OfType<IIndexingPage>().First( p => p.Id == pageResults.Key );

    return new()
    {
      Id = page.Id,
      Name = page.Name,
      Queues = pageResults
               .Select( res => getQueueResult( res, page ) )
               .ToArray()
    };
  }

  /// <summary>
  /// Loads the queue entity by the group key through the context's Find, resolves its name and type
  /// from the page's queue types, and maps every pair of the group into an item model.
  /// </summary>
  private QueueResult getQueueResult( IGrouping< Guid, ResultPair > queueResults, IIndexingPage page )
  {
    var queue = _indexRepository.Queues.Find( queueResults.Key );

    return new()
    {
      Id    = queue.Id.ToString(),
      Name  = queue.ResolveName( page.QueueTypes ),
      Type = page.QueueTypes.FirstOrDefault( qt => qt.Id == queue.TypeId ).ResolveType(),
      Items = queueResults.Select( i => getItemModel( i.Item, i.File, page ) ).ToArray()
    };
  }

  /// <summary>
  /// Returns the id of the first indexing page that declares the given queue type, or null when no
  /// page does.
  /// </summary>
  private string pageForType( Guid typeId )
    => _pageManagement.GetPages()
                      .OfType< IIndexingPage >()
                      .FirstOrDefault( page => page.QueueTypes.Any( t => t.Id == typeId ) )?.Id;

  /// <summary>
  /// Fetches the files of all items from storage in one call with every detail inclusion, then
  /// pairs each item with its file. Only the first constraint is applied. Its Type, and for the
  /// file and history types also its Id, selects the filter, and any other combination yields an
  /// empty result. Matching is a substring test that ignores case, except for the file id.
  /// </summary>
  private async Task<IEnumerable<ResultPair>> search( IReadOnlyCollection<Item> items, IEnumerable<ExecuteConstraint> modelConstraints, CancellationToken cancellationToken )
  {
      var constraint = modelConstraints.First();
      var filesEnum = await _fileManagement.Get( items.Select( dto => dto.File.Id ).ToArray(), FileDetailInclusions.All, cancellationToken );
      // Keys are file ids; if storage returned the same id twice, ToDictionary would throw.
      var files     = filesEnum.ToDictionary( f => f.Id, f => f );
      // An item whose file was not returned by storage is paired with a null file and left out,
      // since it has no file details to match.
      var results   = items.Select( item => new ResultPair( item, getFileForItem( item, files ) ) ).Where( p => p.File != null ).ToList();

      switch ( constraint.Type )
      {
           case "metadata":
               // Takes the file's first metadata entry with the constraint's id. Object and grid
               // items never match, a multiple item matches when any value contains the text, and
               // a single item matches when its value does. A missing entry or null values fail.
               // Example: the value "Inv" matches a single item holding "invoice 7".
               return results.Where( p => p.File.Metadata.FirstOrDefault( m => m.Id == constraint.Id ) switch
                                       {
                                           ObjectMetadataItem        => false,
                                           GridMetadataItem          => false,
                                           MultipleMetadataItem { Values: not null } multipleMetadataItem => multipleMetadataItem.Values.Any(v => v.Value.ToLowerInvariant()
                                                                                                                                                     .Contains( constraint.Value.ToLowerInvariant() ) ),
                                           SingleMetadataItem { Value: not null } singleMetadataItem => singleMetadataItem.Value.ToLowerInvariant()
                                                                                                                          .Contains( constraint.Value.ToLowerInvariant() ),
                                           _ => false
                                       } )
                             .ToList();
           case "file" when constraint.Id == "name":
               return results.Where( p => p.File.Subject.Name
                                            .ToLowerInvariant()
                                            .Contains( constraint.Value.ToLowerInvariant() ) )
                             .ToList();
           case "file" when constraint.Id == "id":
               // Compares against the Guid's default lowercase, hyphenated string form without
               // lowering the constraint value, so "AB12" does not match an id containing "ab12".
               return results.Where( p => p.File.Id
                                            .ToString()
                                            .Contains( constraint.Value ) )
                             .ToList();
           case "history" when constraint.Id == "user":
               // Events without a user fall through the null-conditional chain to false.
               return results.Where( p => p.File.History
                                           .Any( e => e.User?.ToLowerInvariant()
                                                      .Contains( constraint.Value.ToLowerInvariant() ) ?? false ) )
                             .ToList();
           case "history" when constraint.Id == "event":
               return results.Where( p => p.File.History
                                           .Any( e => e.Type
                                                      .ToLowerInvariant()
                                                      .Contains( constraint.Value.ToLowerInvariant() ) ) )
                             .ToList();
           default:
               return Enumerable.Empty<ResultPair>();
      }
    }

  /// <summary>
  /// Returns null when storage did not return the item's file.
  /// </summary>
  private IFile getFileForItem( Item item, IDictionary< Guid, IFile > files )
    => files.TryGetValue( item.File.Id, out var f )
         ? f
         : null;

  /// <summary>
  /// The file is mapped into the existing model.File object, so its values reach the result only if
  /// the item mapping created that object. Metadata and history are then replaced, and the
  /// thumbnail is set.
  /// </summary>
  private ItemDetail getItemModel( Item item, IFile file, IIndexingPage page )
  {
    var model = _mapper.Map<ItemDetail>(item);
    _mapper.Map( file, model.File );

    includeMetadata( page, file, model.File );
    includeHistory( file, model.File );
    model.File.Thumbnail = getThumbnail( item.Id, file );

    return model;
  }

  /// <summary>
  /// Prefers a preview thumbnail when the file bundle has a thumbnail artefact, and otherwise uses
  /// a thumbnail based on the mime type of the file's name.
  /// </summary>
  private Thumbnail getThumbnail( Guid itemId, IFile file )
  {
    if ( hasPreview( file ) )
    {
      _logger.LogTrace( "File {fileId} contains a preview. Returning preview thumbnail", file.Id );
      return getPreviewThumbnail( itemId, file );
    }

    _logger.LogTrace( "File {fileId} does not contain a preview. Returning mime thumbnail", file.Id );
    return getMimeThumbnail( file );
  }

  /// <summary>
  /// The preview is addressed by the item id and carries the mime thumbnail as its fallback.
  /// </summary>
  private PreviewThumbnail getPreviewThumbnail( Guid itemId, IFile file )
    => new( itemId )
    {
      Fallback = getMimeThumbnail( file )
    };

  /// <summary>
  /// True when any artefact's info type equals the thumbnail artefact type string.
  /// </summary>
  private static bool hasPreview( Bundle.IBundle file )
    => file.Artefacts.Any( artefact => artefact.Info.Type == "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail" );

  /// <summary>
  /// When the subject file does not exist, the generic octet-stream type is used instead of a
  /// mapping from the name.
  /// </summary>
  private Thumbnail getMimeThumbnail( IFile file )
  {
    return file.Subject.Exists
             ? new MimeThumbnail( _mimeMap.Map( file.Subject.Name ) )
             : new MimeThumbnail( "application/octet-stream" );
  }

  /// <summary>
  /// Replaces the model's history with the mapped file history; eventFilter keeps every event.
  /// </summary>
  private void includeHistory( IFile file, FileInformation modelFile )
    => modelFile.History = _mapper.Map< HistoryEvent[] >( file.History.Where( eventFilter ).AsEnumerable() );

  private bool eventFilter( IHistoryEvent e ) => true;

  private void includeMetadata( IIndexingPage page, IFile file, FileInformation model )
  {
    model.Metadata = _mapper.Map< IEnumerable< MetadataItemModel > >( file.Metadata.AsEnumerable() ).ToArray();
    usePageMetadata( page, model );
  }

  /// <summary>
  /// Keeps only the metadata items whose id matches a field name of the page, renames each kept
  /// item to that field's display name and preserves the file's order. For example, if the page's
  /// only field is "ref", items "ref" and "notes" reduce to "ref" shown under its display name.
  /// </summary>
  private void usePageMetadata( IIndexingPage page, FileInformation modelFile )
  {
    var fields   = page.Fields;
    var metadata = new List<MetadataItemModel>();

    foreach ( var item in modelFile.Metadata )
    {
      var field = fields.FirstOrDefault( f => f.FieldName == item.Id );

      if ( field != null )
      {
        item.Name = field.DisplayName;
        metadata.Add( item );
      }
    }

    modelFile.Metadata = metadata.ToArray();
  }

  /// <summary>
  /// Uses the raw user and event type strings as both id and name, and takes comments from a
  /// "comments" metadata entry only when that entry is a single item.
  /// </summary>
  private IndexingHistoryEventInstance GetHistoryModel( IHistoryEvent arg )
  {
    var evt = new IndexingHistoryEventInstance();
    evt.Timestamp = arg.Timestamp.ToDateTimeOffset();

    evt.User = new()
    {
      Id   = arg.User,
      Name = arg.User
    };

    evt.Event    = new() { Id = arg.Type, Name = arg.Type };
    evt.Comments = ( arg.Metadata[ "comments" ] as SingleMetadataItem )?.Value;
    return evt;
  }
}
