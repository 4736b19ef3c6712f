using MediatR;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NSwag.Annotations;

using PriraTor.WebApps.App.Indexing.API.Model;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.EditPdf;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.UploadAttachment;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.License.ConcurrentUsers;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ActionResults;
using PriraTor.WebApps.Seedwork.API.Mime;
using PriraTor.WebApps.Seedwork.API.Swagger;
using PriraTor.WebApps.Seedwork.API.Utilities;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Controllers
{
  /// <inheritdoc />
  [Route("api/indexing")]
  [Authorize]
  [PageEnabledFilter]
  [LicensedApi("RIA")]
  public class IndexingController : Controller
  {
    private readonly IMediator _mediator;
    private readonly ILogger _logger;
    private readonly IFileSystem _fileSystem;
    private readonly IMimeMappingService _mimeService;

    /// <summary>
    /// Initializes a new instance of the <see cref="IndexingController"/> class.
    /// </summary>
    /// <param name="mediator"></param>
    /// <param name="logger"></param>
    /// <param name="fileSystem"></param>
    /// <param name="mimeService"></param>
    public IndexingController(IMediator mediator, ILogger<IndexingController> logger, IFileSystem fileSystem, IMimeMappingService mimeService)
    {
      _mediator = mediator;
      _logger = logger;
      _fileSystem = fileSystem;
      _mimeService = mimeService;
    }

    /// <summary>
    /// Summary of all available indexing pages for the user
    /// </summary>
    [HttpGet, Route("pages"), EnableCors("OutlookAddinPolicy"), SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPageModel[]), Description = "Successfully queried pages available to user")]
    public async Task<IActionResult> GetPages([FromQuery] string pageId = null)
    {
      var response = await _mediator.Send(new Requests.GetIndexingPagesRequest { PageId = pageId });

      return Ok(response);
    }

    /// <summary>
    /// Retrieve an indexing page configuration details.
    /// </summary>
    /// <param name="pageId">The ID of a configured indexing page</param>
    [HttpGet, Route("page/{pageId}"), SwaggerResponse(HttpStatusCode.OK, typeof(IndexingPageConfiguration), Description = "Successfully queried page configuration")]
    public async Task<IActionResult> GetPageConfiguration(string pageId)
    {
      var response = await _mediator.Send(new GetPageConfigurationRequest(pageId, User));
      return Ok(response);
    }

    /// <summary>
    /// List of queues that this user is able to process/access
    /// </summary>
    [HttpGet, Route("queues"), SwaggerResponse(HttpStatusCode.OK, typeof(GetQueuesResponse), Description = "Successfully queried queues available")]
    public async Task<IActionResult> GetQueues([FromQuery] GetQueuesRequestParameters parameters = null, CancellationToken cancellationToken = default)
    {
      // Parameters may be null when no query values are sent. They are passed through to the
      // handler unchanged.
      var response = await _mediator.Send(new GetQueuesRequest(parameters), cancellationToken);
      return Ok(response);
    }

    /// <summary>
    /// Creates a queue.
    /// </summary>
    /// <returns>The created queue details</returns>
    [HttpPost, Route("queues"), SwaggerResponse(HttpStatusCode.OK, typeof(IndexingQueueModel), Description = "Successfully created a queue with provided name and type")]
    public async Task<IActionResult> CreateQueue([FromBody] CreateQueueRequestModel payload, CancellationToken cancellationToken = default)
    {
      var response = await _mediator.Send(new CreateQueue(payload), cancellationToken);
      return Ok(response);
    }

    /// <summary>
    /// Returns a list of the available queue types, known by this instance of PriraTor.
    /// </summary>
    /// <returns>List of available queue types</returns>
    [HttpGet, Route("queueTypes"), SwaggerResponse(HttpStatusCode.OK, typeof(QueueTypeModel[]), Description = "Successfully queried queue types available")]
    public async Task<IActionResult> GetQueueTypes([FromQuery] string pageId = null, [FromQuery] string type = null, CancellationToken ct = default)
    {
      var response = await _mediator.Send(new GetQueueTypes(pageId, type), ct);

      return Ok(response);
    }

    /// <summary>
    /// Create a new item.
    /// Implementation uses multi-part body to support the multiple parts required to define a create item action.
    /// </summary>
    /// <remarks>
    /// /// Send as a multi part request.
    /// First part is the metadata for the upload action
    /// * Typically, provide Metadata, PageId, and QueueId values to configure the item correctly
    /// Second part is the binary data of the file to upload
    /// Curl example:
    /// curl -X POST &quot;/api/indexing/upload&quot; -F &quot;UploadSource=attachment&quot; -F &quot;SettingsFile=@/path/to/source/file.json;type=application/json&quot; -F &quot;BinaryStream=@/path/to/source/file.pdf;type=application/pdf
    /// </remarks>
    [HttpPost, SwaggerResponse(HttpStatusCode.OK, typeof(ItemDetail), Description = "Successfully generated upload target definition. Can now accept binary data."),
    SwaggerResponse(HttpStatusCode.Forbidden, typeof(UploadItemResponseModel), Description = "Unable to upload file due to page configuration."),
    Route("upload"),
    DisableFormValueModelBinding,
    DisableRequestSizeLimit,
    EnableCors("OutlookAddinPolicy")]
    public async Task<IActionResult> Upload(CancellationToken cancellationToken)
    {
      // Upload reads the body itself with a MultipartReader, so anything that isn't multipart is
      // turned away with 415 before a single section is read.
      if (!MultipartRequestHelper.IsMultipartContentType(Request.ContentType))
      {
        return new UnsupportedMediaTypeResult();
      }

      _logger.LogDebug("Copying multi-part data to disk");
      // Form value model binding is off for this action, so the body stream hasn't been touched
      // yet; the reader sees the parts in the order the client sent them.
      var boundary = Request.GetMultipartBoundary();
      var multiPart = new MultipartReader(boundary, HttpContext.Request.Body);

      // Part order is fixed: the first section has to be the JSON metadata and the second the
      // file. If a client swaps them, the file part fails the content type check below.
      var metadataSection = await multiPart.ReadNextSectionAsync(cancellationToken);
      if (metadataSection == null)
      {
        return BadRequest("Request needs a valid metadata file declaration");
      }

      // The check is an exact string compare, so a header like "application/json; charset=utf-8"
      // gets a 400 here.
      if (metadataSection.ContentType != "application/json")
      {
        return BadRequest("First file was not valid metadata");
      }

      _logger.LogDebug("Deserialising metadata model");
      // AsFileSection comes back null when the section has no filename in its Content-Disposition,
      // so the metadata has to arrive as a file part, as in the curl example (-F
      // "SettingsFile=@...").
      Stream metadataStream = metadataSection.AsFileSection().FileStream;

      PostCreateUploadRequestModel metadata;

      using (var sr = new StreamReader(metadataStream))
      using (JsonTextReader jtr = new JsonTextReader(sr))
      {
        // The metadata is read all the way into a JToken before the next section is requested,
        // because MultipartReader moves forward only and the metadata stream is gone once the
        // reader advances.
        var jvalue = await JToken.ReadFromAsync(jtr, CancellationToken.None);
        metadata = jvalue.ToObject<PostCreateUploadRequestModel>();
        // A JSON null literal deserialises to null and gets a bare 400. Other JSON that doesn't
        // match the model still binds, just with default values.
        if (metadata == null)
        {
          return BadRequest();
        }
      }


      // The second section is the binary file. Any sections after it are never read.
      var attachmentSection = await multiPart.ReadNextSectionAsync(cancellationToken);
      if (attachmentSection == null)
      {
        return BadRequest("Request needs a valid file to upload");
      }

      _logger.LogDebug("Copying metadata model to disk");

      // GetTempFileName creates a zero-byte file on disk at once, so both temp paths exist from
      // this point on and the finally block below is what removes them. The metadata temp file is
      // never written to and exists only long enough to be deleted.
      var metadataTemp = Path.GetTempFileName();
      var fileTemp = Path.GetTempFileName();
      // The file part goes to disk first so the upload handler gets a seekable FileStream rather
      // than the forward-only request body.
      try
      {
        using (var fs = new FileStream(fileTemp, FileMode.Create))
        {
          await attachmentSection.AsFileSection().FileStream.CopyToAsync(fs, cancellationToken);
        }
      }
      catch
      {
        // The metadata temp file is already on disk when the copy fails, but only the file temp is
        // deleted here before the exception is rethrown.
        if (_fileSystem.File.Exists(fileTemp))
        {
          _fileSystem.File.Delete(fileTemp);
        }
        throw;
      }

      try
      {
        UploadItemResponseModel uploadResponse = null;
        // The FileStream is disposed before the temp file is deleted in the finally block.
        // Deleting a file that is still held open can fail, depending on the platform.
        using (var fs = new FileStream(fileTemp, FileMode.Open))
        {
          uploadResponse = await _mediator.Send(new UploadFileRequest(metadata, fs, User), cancellationToken);
        }

        // When the handler says the upload was refused, the response model goes back with 403,
        // which the Swagger attribute labels as a page configuration refusal.
        if (!uploadResponse.Success)
        {
          return new ObjectResult(uploadResponse)
          {
            StatusCode = 403
          };
        }

        // ItemId.Value throws when the handler reports success without an item ID. AllowIndexed
        // lets the just-created item be returned even when it is already indexed.
        var response = await _mediator.Send(new GetItemRequest(uploadResponse.ItemId.Value) { AllowIndexed = true }, cancellationToken);
        return Ok(response);
      }
      finally
      {
        // This cleanup runs on every path after the copy, including the 403 return and any
        // exception from the mediator, so neither temp file outlives the request.
        if (_fileSystem.File.Exists(fileTemp))
        {
          _fileSystem.File.Delete(fileTemp);
        }
        if (_fileSystem.File.Exists(metadataTemp))
        {
          _fileSystem.File.Delete(metadataTemp);
        }
      }
    }

    /// <summary>
    /// Information about a queue as at the time of calling
    /// </summary>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(QueueDetails), Description = "Successfully queried a queue"), SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Could not find resource"), Route("queues/{queueId}")]
    public async Task<IActionResult> GetQueue(Guid queueId)
    {
      var model = await _mediator.Send(new GetQueueDetailsRequest(queueId));
      return Ok(model);
    }

    /// <summary>
    ///  Summary of the processing status for a queue
    /// </summary>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(ProcessingSummary), Description = "Successfully queried a processing summary for a queue"), Route("queues/{queueId}/processing")]
    public async Task<IActionResult> GetQueueProcessingSummary(Guid queueId)
    {
      var model = await _mediator.Send(new GetQueueProcessingDetailsRequest(queueId));
      return Ok(model);
    }

    /// <summary>
    /// Summary of the pre-processing summary for a queue
    /// </summary>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(PreProcessingSummary), Description = "Successfully queried a pre-processing summary for a queue"), Route("queues/{queueId}/preprocessing")]
    public async Task<IActionResult> GetQueuePreProcessingSummary(Guid queueId)
    {
      var model = await _mediator.Send(new GetQueuePreProcessingDetailsRequest(queueId));
      return Ok(model);
    }

    /// <summary>
    ///  Suspend processing queue
    /// </summary>
    [HttpPut, SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully suspended queue"), Route("queues/{queueId}/suspended")]
    public async Task<IActionResult> SuspendQueue(Guid queueId, CancellationToken cancellationToken)
    {
      await _mediator.Send(new SuspendQueue(queueId), cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Resume processing queue
    /// </summary>
    [HttpDelete, SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully resumed the queue"), Route("queues/{queueId}/suspended")]
    public async Task<IActionResult> ResumeQueue(Guid queueId, CancellationToken cancellationToken)
    {
      await _mediator.Send(new ResumeQueue(queueId), cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  Close processing queue
    /// </summary>
    [HttpPost, SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Close queue request accepted"), Route("queues/{queueId}/close")]
    public async Task<IActionResult> CloseQueue(Guid queueId, CancellationToken cancellationToken)
    {
      await _mediator.Send(new CloseQueue(queueId), cancellationToken);
      return Ok();
    }

    /// <summary>
    ///  ReOpen previously closed queue
    /// </summary>
    [HttpPost, SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Reopen queue request accepted"), Route("queues/{queueId}/reopen")]
    public async Task<IActionResult> ReopenQueue(Guid queueId, CancellationToken cancellationToken)
    {
      await _mediator.Send(new ReopenQueue(queueId), cancellationToken);
      return Ok();
    }

    /// <summary>
    /// Get the list of items in a queue, limited by the providing query parameters
    /// </summary>
    [HttpGet, Route("queues/{queueId}/items"), SwaggerResponse(HttpStatusCode.OK, typeof(GetItemsInQueueResponse), Description = "Successfully queried items in queue")]
    public async Task<IActionResult> GetItems(Guid queueId, [FromQuery] GetItemsInQueueRequestParameters parameters, CancellationToken cancellationToken = default)
    {
      var response = await _mediator.Send(new GetItemsInQueueRequest(queueId, parameters), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Retrieve details about an item.
    /// </summary>
    /// <param name="pageId">Indexing page ID for security restrictions.</param>
    /// <param name="queueId">Queue containing the document</param>
    /// <param name="itemId">The item ID</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(ItemModel), Description = "Successfully retrieved index item data"), SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Could not find resource"), Route("pages/{pageId}/queues/{queueId}/items/{itemId}")]
    public async Task<IActionResult> GetIndexItem(string pageId, string queueId, Guid itemId)
    {
      // Only itemId goes to the handler. The pageId and queueId route values don't narrow the
      // lookup.
      var response = await _mediator.Send(new GetItemDetail(itemId));
      return Ok(response);
    }

    /// <summary>
    /// Retrieve details about an item.
    /// </summary>
    /// <param name="itemId">The item ID</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(ItemProcessingDetailsResponse), Description = "Details for display of item submission interface"), Route("items/{itemId:guid}/detail")]
    public async Task<IActionResult> GetItemProcessingDetails(Guid itemId, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new ItemProcessingDetailsRequest(itemId), cancellationToken);
      return Ok(response);
    }

    /// <summary>
    /// Retrieve details about the last failed action, if there has been a failure.
    /// </summary>
    /// <param name="itemId">The item ID</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(ItemFailedActionModel), Description = "Details for the latest failed action on an item"), Route("items/{itemId:guid}/failedAction")]
    public async Task<IActionResult> GetItemFailedActionDetails(Guid itemId, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new ItemFailedActionDetailsRequest(itemId), cancellationToken);
      return Ok(response);
    }

    /// <summary>
    /// Retrieve preview thumbnail for an item.
    /// </summary>
    /// <param name="itemId">The item ID</param>
    /// /// <param name="size">The predefined size name</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(FileContentResult), Description = "Successfully found, and returned thumbnail"), SwaggerResponse(HttpStatusCode.NoContent, typeof(void), Description = "No thumbnail found"), Route("items/{itemId}/thumbnail"), ResponseCache(Duration = 30, Location = ResponseCacheLocation.Client)]
    public async Task<IActionResult> GetItemThumbnail(string itemId, CancellationToken cancellationToken, string size = null)
    {
      // A result with no file becomes 204 rather than an empty 200. The 30 second client cache on
      // this route holds whatever goes back, the 204 included.
      var result = await _mediator.Send(new GetThumbnailRequest(itemId) { Size = size }, cancellationToken);

      if (!result.HasFile())
      {
        return NoContent();
      }
      return result;
    }

    /// <summary>
    /// Retrieve preview thumbnail for a specific page of an item.
    /// </summary>
    /// <param name="itemId">The item ID</param>
    /// <param name="pageNumber">Page number</param>
    /// /// <param name="size">The predefined size name</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(FileContentResult), Description = "Successfully found, and returned thumbnail for a specific page"), SwaggerResponse(HttpStatusCode.NoContent, typeof(void), Description = "No thumbnail found"), Route("items/{itemId}/thumbnails/{pageNumber}"), ResponseCache(NoStore = true)]
    public async Task<IActionResult> GetItemPageThumbnail(string itemId, int pageNumber, CancellationToken cancellationToken, string size = null)
    {
      // Page thumbnails are marked NoStore, unlike the item thumbnail, so a page image is fetched
      // again on every request. This keeps the view current after a page is moved.
      var result = await _mediator.Send(new GetPageThumbnailRequest(itemId, pageNumber) { Size = size }, cancellationToken);

      if (!result.HasFile())
      {
        return NoContent();
      }
      return result;
    }

    /// <summary>
    /// Claims an item for a user. Only that user will have access to see and interact with the item for processing.
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="locking">If true, only the user that claims the item will be able to modify, otherwise other users can interact with the item (partial lock)</param>
    /// <returns>Claim Details</returns>
    [ConcurrentUserCheck("RIA", false), HttpPut]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Claim is either accepted, or already claimed and active")]
    [SwaggerResponse(HttpStatusCode.Conflict, typeof(void), Description = "Claim is not possible, as it is already held by another user")]
    [SwaggerResponse(HttpStatusCode.Forbidden, typeof(void), Description = "Your session has been closed by an Admin user")]
    [Route("items/{itemId}/claim")]
    public async Task<IActionResult> ClaimItem(Guid itemId, bool locking = false)
    {
      // The ConcurrentUserCheck filter on this action runs before the claim is attempted.
      var claimResponse = await _mediator.Send(new ClaimItemRequest(itemId, User)
      {
        Locking = locking
      });

      // Not found is checked before already claimed, so a missing item always gives 404 and never
      // 409. A claim the caller already holds comes back as 200 as long as the handler doesn't
      // flag it as AlreadyClaimed.
      if (claimResponse.NotFound)
      {
        return NotFound();
      }

      if (claimResponse.AlreadyClaimed)
      {
        return Conflict();
      }

      return Ok();
    }

    /// <summary>
    /// Retrieve details about an item file.
    /// </summary>
    /// <param name="pageId">Indexing page ID for security restrictions.</param>
    /// <param name="queueId">Queue containing the document</param>
    /// <param name="itemId">The item ID</param>
    /// <param name="fileId">The File definition to retrieve</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.NotFound, typeof(void), Description = "Could not find resource"), FileResultContentType("application/octet-stream"), Route("pages/{pageId}/queues/{queueId}/items/{itemId}/files/{fileId}/data")]
    public async Task<IActionResult> GetIndexItemFile(string pageId, Guid queueId, Guid itemId, Guid fileId, CancellationToken ct)
    {
      // The handler's result is returned as is. Its status and content type come from the request
      // handler, and the FileResultContentType attribute describes it for the API document.
      var fileResult = await _mediator.Send(new GetItemFile(pageId, queueId, itemId, fileId), ct);
      return fileResult;
    }

    /// <summary>
    /// Get the list of metadata available to be used in search queries, and details about the permitted search queries and criteria.
    /// </summary>
    [Authorize, HttpGet, Route("search"), SwaggerResponse(HttpStatusCode.OK, typeof(SearchSet), Description = "Analysed available search parameters"), SwaggerResponse(HttpStatusCode.Unauthorized, typeof(void), Description = "Not authorised to search this/these resources")]
    public async Task<IActionResult> GetSearchParameters(string pageId = null)
    {
      // The pageId query parameter is accepted but never used: the request is always built with
      // null.
      var query = new SearchParameters(null);
      var results = await _mediator.Send(query);
      return Ok(results);
    }

    /// <summary>
    /// Submits a search query and returns results about matched queues and items
    /// </summary>
    [Authorize, HttpPost, Route("search"), SwaggerResponse(HttpStatusCode.OK, typeof(SearchResults), Description = "Search executed successfully"), SwaggerResponse(HttpStatusCode.Unauthorized, typeof(void), Description = "Not authorised to search this/these resources")]
    public async Task<IActionResult> ExecuteSearch([FromBody] ExecuteSearchRequest model)
    {
      var query = new ExecuteSearch(model);
      var results = await _mediator.Send(query);
      return Ok(results);
    }

    /// <summary>
    /// Submits a search query and returns results about matched queues and items
    /// </summary>
    [Authorize, HttpPost, Route("riasearch"), SwaggerResponse(HttpStatusCode.OK, typeof(IndexingSearchRequestResponse), Description = "Search executed successfully"), SwaggerResponse(HttpStatusCode.Unauthorized, typeof(void), Description = "Not authorised to search this/these resources")]
    public async Task<IActionResult> ExecuteRIASearch([FromBody] IndexingSearchRequestModel request)
    {
      var response = await _mediator.Send(new IndexingSearchRequest(request));
      return Ok(response);
    }

    /// <summary>
    /// Process one or more items.
    /// </summary>
    /// <remarks>
    /// Controller does not expose the parameter that would allow multidirectional linked processor to be overriden, however MediatR or direct invocation of the underlying command could be used to allow a consumer to nominate a dedicated destination processor that is not co-located with the current item processor
    /// For example, if the preprocessor FTP can process on either the preprocessor, or ingress, a specific input processor ref could be passed in
    /// </remarks>
    [ConcurrentUserCheck("RIA", false), HttpPost, Route("queues/{queueId}/process/bulk"), SwaggerResponse(HttpStatusCode.OK, typeof(Dictionary<Guid, Guid?>), Description = "Successfully started processing of item(s)"), SwaggerResponse(HttpStatusCode.Forbidden, typeof(void), Description = "Unable to process action because of the maximum concurrent users has been reached")]
    public async Task<IActionResult> BulkProcessItems(Guid queueId, [FromBody] BulkProcessItemsRequest request)
    {
      // Concurrent user licensing is enforced by the attribute before this runs. When the limit is
      // reached, the 403 comes from the filter, not from the handler.
      var response = await _mediator.Send(new BulkProcessItems(queueId, request));
      return Ok(response);
    }

    /// <summary>
    /// Interrogate an item processor for the status of an indexing task
    /// </summary>
    [HttpPost, Route("processors/status"), SwaggerResponse(HttpStatusCode.OK, typeof(Dictionary<Guid, ItemProcessorStatusModel>), Description = "Successfully queried processor status")]
    public async Task<IActionResult> ItemProcessorStatus([FromBody] Guid[] processors, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new GetItemProcessorStatus(processors), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Interrogate an item processor for the status of an indexing task
    /// </summary>
    [HttpGet, Route("processors/{processorId}/status"), SwaggerResponse(HttpStatusCode.OK, typeof(ItemProcessorStatusModel), Description = "Successfully queried items processor status")]
    public async Task<IActionResult> GetItemStatus(Guid processorId, Guid? itemid = default, bool enqueued = false, CancellationToken cancellationToken = default)
    {
      var response = await _mediator.Send(new GetItemStatus(processorId, itemid, enqueued), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Get details of the item's history
    /// </summary>
    /// <param name="itemId">Item ID</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(GetItemHistoryResponse), Description = "Successfully retrieved history for the item"), Route("items/{itemId}/history")]
    public async Task<IActionResult> GetItemHistory(Guid itemId, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new GetItemHistoryRequest(itemId), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Get details of the item's splits
    /// </summary>
    /// <param name="itemId">The Item's Id</param>
    [HttpGet, SwaggerResponse(HttpStatusCode.OK, typeof(ItemSplitModel), Description = "Successfully retrieved split info for the item"), Route("items/{itemId}/splitInfo")]
    public async Task<IActionResult> GetItemSplitInfo(Guid itemId, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new GetItemSplitsRequest(itemId), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Sets an item to be reenqueued. This should be a last resort in error/incorrect states, as it will reprocess regardless of the current processor.
    /// External processors may have already begun processing the item however.
    /// </summary>
    [HttpPut, Route("items/{itemId}/enqueue"), SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Successfully forced a dequeued item back to the queue")]
    public async Task<IActionResult> EnqueueItem(Guid itemId, CancellationToken cancellationToken)
    {
      await _mediator.Send(new EnqueueItemCommand(itemId), cancellationToken);
      return Ok();
    }

    /// <summary>
    /// Request the selected items are merged into a single item.
    /// </summary>
    [HttpPost, Route("items/{itemId}/merge"), SwaggerResponse(HttpStatusCode.OK, typeof(void)), SwaggerResponse(HttpStatusCode.OK, typeof(HookActionResponse), Description = "Hook queued")]
    public async Task<IActionResult> MergeItems(Guid itemId, [FromBody] MergeItemsPayload payload, CancellationToken cancellationToken)
    {
      // The merge is awaited before the post-merge hook, so the hook only fires once the merge
      // request has gone through. An exception from the merge skips the hook.
      await _mediator.Send(new MergeItems(itemId, payload), cancellationToken);

      var targetItemRef = itemId;

      // The source IDs go to the hook as one comma-joined string under "sources"; payload.Sources
      // must not be null. The hook response is ignored here, and the caller always gets an empty
      // 200.
      var hookResponse = await _mediator.Send(new HandleHookActionRequest(targetItemRef, HookActionType.PostMerge, null, new MetadataCollection()
      {
        new SingleMetadataItem("sources", string.Join(",", payload.Sources))
      }), cancellationToken);

      return Ok();
    }

    /// <summary>
    /// Get a list of item notes matching the requested search criteria 
    /// </summary>
    [HttpGet, Route("items/{itemId}/notes"), SwaggerResponse(HttpStatusCode.OK, typeof(ItemNote[]))]
    public async Task<IActionResult> GetNotes([FromRoute] Guid itemId, [FromQuery] GetNotesRequestQuery query)
    {
      var response = await _mediator.Send(new GetNotesRequest(itemId, query));

      return Ok(response);
    }

    /// <summary>
    /// Adds a note to an item
    /// </summary>
    [HttpPost, Route("items/{itemId}/notes"), SwaggerResponse(HttpStatusCode.OK, typeof(ItemNote))]
    public async Task<IActionResult> AddNote([FromRoute] Guid itemId, [FromBody] ItemNote note, CancellationToken cancellationToken)
    {
      var response = await _mediator.Send(new AddNoteRequest(itemId, note), cancellationToken);

      return Ok(response);
    }

    /// <summary>
    /// Removes a note from an item
    /// </summary>
    [HttpDelete, Route("items/{itemId}/notes/{noteId}"), SwaggerResponse(HttpStatusCode.NoContent, typeof(void))]
    public async Task<IActionResult> RemoveNote([FromRoute] Guid itemId, [FromRoute] Guid noteId, CancellationToken cancellationToken)
    {
      // The endpoint answers 204 once the handler completes, and nothing in this action checks
      // whether the note existed.
      await _mediator.Send(new RemoveNoteRequest(itemId, noteId), cancellationToken);

      return NoContent();
    }

    /// <summary>
    /// Move a page in a pdf.
    /// </summary>
    /// <param name="itemId">The item id</param>
    /// <param name="sourcePageNumber">The current page number</param>
    /// <param name="targetPageNumber">The target page number</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPost, Route("items/{itemId:guid}/movePage"), SwaggerResponse(HttpStatusCode.OK, typeof(HookActionResponse), Description = "Move page in pdf")]
    public async Task<IActionResult> MoveItemPage([FromRoute] Guid itemId, int sourcePageNumber, int targetPageNumber, CancellationToken cancellationToken)
    {
      var req = new MoveItemPageRequest(itemId, sourcePageNumber, targetPageNumber);
      // The page move finishes before the hook is raised, so the hook sees the new page order.
      await _mediator.Send(req, cancellationToken);

      var targetItemRef = itemId;

      // Page numbers are handed to the hook as strings under "sourcePageNumber" and
      // "targetPageNumber". For example, moving page 3 to position 1 sends "3" and "1".
      var hookResponse = await _mediator.Send(new HandleHookActionRequest(targetItemRef, HookActionType.MovePage, null, new MetadataCollection()
      {
        new SingleMetadataItem("sourcePageNumber", sourcePageNumber.ToString()),
        new SingleMetadataItem("targetPageNumber", targetPageNumber.ToString()),
      }), cancellationToken);

      // Only a WaitForAction result goes back to the caller, so the client knows a follow-up
      // action is pending. Any other hook result gives an empty 200.
      if (hookResponse.Result == HookActionResultType.WaitForAction)
      {
        return Ok(hookResponse);
      }
      return Ok();
    }

    /// <summary>
    /// Edit a pdf
    /// </summary>
    /// <param name="itemId">The ID of the item to add attachment to</param>
    /// <param name="payload">The payload of a edit pdf request</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    [HttpPost, Route("items/{itemId:guid}/editPdf"), SwaggerResponse(HttpStatusCode.OK, typeof(HookActionResponse), Description = "Edits a pdf")]
    public async Task<IActionResult> EditPdf([FromRoute] Guid itemId, [FromBody] EditPdfPayload payload, CancellationToken cancellationToken)
    {
      throw new System.InvalidOperationException();
    }

    /// <summary>
    /// Upload attachment to the item.
    /// </summary>
    /// <param name="itemId">The item Id</param>
    /// /// <param name="SettingsFile">Attachment metadata</param>
    [HttpPost, Route("items/{itemId:guid}/uploadAttachment")]
    public async Task<UploadAttachmentResponseModel> UploadAttachment(Guid itemId, IFormFile SettingsFile, CancellationToken cancellationToken = default)
    {
      // The attachment metadata comes in as a form file named SettingsFile and is handed over as
      // it is. Ordinary form model binding applies here, unlike Upload.
      var response = await _mediator.Send(new UploadAttachmentRequest(itemId, SettingsFile), cancellationToken);
      return response;
    }
  }
}
