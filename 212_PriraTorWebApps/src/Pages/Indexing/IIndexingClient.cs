/*
 * Wraps an indexing web API. Page, queue, queue type and page configuration lookups each build a
 * fresh generated API client, turn its SwaggerException into whatever MapSwaggerException returns,
 * and map the results into the local Queue, QueueType and IndexingPage types. File upload instead
 * builds its own multipart HTTP POST that pairs a JSON payload (metadata, file name, target,
 * notes) with the raw stream, and returns the Guid the server reports. Target chooses where an
 * upload goes and Note carries attached notes. A write-only converter and static AutoMapper
 * instances turn metadata collections into API models for JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using ApiMetadata = PriraTor.WebApps.API.Contracts.Shared.Metadata;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using PriraTor.WebApps.API;
using System.Net.Http;
using System.Net.Http.Headers;
using AutoMapper;
using AutoMapper.Configuration;

namespace PriraTor.WebApps.Pages.Indexing
{
    /// <summary>
    /// Covers the operations callers use through the abstraction; GetPageConfiguration exists only
    /// on the concrete class.
    /// </summary>
    public interface IIndexingClient
    {
        Task<IEnumerable<IndexingPage>> GetPages(string pageId = null, CancellationToken cancellationToken = default);

        Task<IEnumerable<Queue>> GetQueues(string pageId = null, Guid? typeId = null, string name = null, CancellationToken cancellationToken = default);

        Task<Queue> CreateQueue(Guid typeId, string name, CancellationToken cancellationToken = default);

        Task<IEnumerable<QueueType>> GetQueueTypes(string pageId = null, string subType = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Resolves to the id the server assigns to the uploaded file; metadata and notes are
        /// optional extras sent in the JSON payload.
        /// </summary>
        Task<Guid> UploadFile(Target target, string name, Stream file, CancellationToken cancellationToken = default, IMetadataCollection metadata = null, IHistory history = null, IEnumerable<Note> notes = null);
    }

    /// <summary>
    /// Combines two transports: the generated client from createClient for lookups and queue
    /// creation, and the inherited HttpClient directly for uploads.
    /// </summary>
    public class IndexingClient : Client, IIndexingClient
    {
        private readonly string _endpoint;
        /// <summary>
        /// Passed as Impersonate to each generated client built by createClient.
        /// </summary>
        private readonly string _impersonation;
        /// <summary>
        /// Given to the generated client as its Key and, when not null, sent on uploads as an
        /// Authorization header with scheme Key.
        /// </summary>
        private readonly string _key;

        public IndexingClient(string endpoint, string key = null, string impersonation = null, ILogger logger = null, HttpMessageHandler handler = null) : base(handler)
        {
            _endpoint = endpoint;
            _key = key;
            _impersonation = impersonation;
            // Falling back to NullLogger lets every method log without checking for a missing
            // logger.
            Logger = logger ?? NullLogger.Instance;
        }

        protected override ILogger Logger { get; }

        // The add-in (001) asks for every page with only a token.
        public Task<IEnumerable<IndexingPage>> GetPages(CancellationToken cancellationToken) => GetPages(null, cancellationToken);

        public async Task<IEnumerable<IndexingPage>> GetPages(string pageId = null, CancellationToken CancellationToken = default)
        {
            SwaggerResponse<ObservableCollection<IndexingPageModel>> response;
            try
            {
                Logger.LogDebug("Issuing request to API using generated client");
                // A new generated client is built for each call, but all of them share the
                // inherited HttpClient.
                response = await createClient(_endpoint, _key).GetPagesAsync(pageId, CancellationToken).ConfigureAwait(false);
                Logger.LogDebug("Response successful. Marshaling response");
            }
            catch (SwaggerException e)
            {
                throw MapSwaggerException(e);
            }

            // Both this Select and each page's Queues are lazy, so mapping (and any exception from
            // it) happens when the caller enumerates, not when the task completes, and enumerating
            // twice maps twice.
            return response.Result.Select(page => new IndexingPage
            {
                Id = page.Id,
                Name = page.Name,
                Queues = page.Queues.Select(mapQueue)
            });
        }

        public async Task<IEnumerable<Queue>> GetQueues(string pageId = null,
            Guid? typeId = null,
            string name = null,
            CancellationToken cancellationToken = default)
        {
            SwaggerResponse<GetQueuesResponse2> response;

            try
            {
                Logger.LogDebug("Issuing request to API using generated client");
                response = await createClient(_endpoint, _key).GetQueuesAsync(typeId, pageId, null, null, name).ConfigureAwait(false);
                Logger.LogDebug("Response successful. Marshaling response");
            }
            catch (SwaggerException e)
            {
                throw MapSwaggerException(e);
            }

            // The queues sit inside a response wrapper, unlike the other lookups whose result is
            // the collection itself.
            return response.Result.Queues.Select(mapQueue);
        }

        public async Task<Queue> CreateQueue(Guid typeId, string name, CancellationToken cancellationToken = default)
        {
            var request = new CreateQueueRequestModel
            {
                TypeId = typeId,
                Name = name
            };

            SwaggerResponse<IndexingQueueModel> response;
            try
            {
                Logger.LogDebug("Issuing request to API using generated client");
                response = await createClient(_endpoint, _key).CreateQueueAsync(request, cancellationToken).ConfigureAwait(false);
                Logger.LogDebug("Response successful. Marshaling response");
            }
            catch (SwaggerException e)
            {
                throw MapSwaggerException(e);
            }

            // The created queue comes back as the same model the lookups return, so it goes
            // through the same mapQueue mapping.
            return mapQueue(response.Result);
        }

        public async Task<IEnumerable<QueueType>> GetQueueTypes(string pageId = null,
            string subType = null,
            CancellationToken cancellationToken = default)
        {
            SwaggerResponse<ObservableCollection<QueueTypeModel2>> response;
            try
            {
                Logger.LogDebug("Issuing request to API using generated client");
                response = await createClient(_endpoint, _key).GetQueueTypesAsync(pageId, subType, cancellationToken).ConfigureAwait(false);
                Logger.LogDebug("Response successful. Marshaling response");
            }
            catch (SwaggerException e)
            {
                throw MapSwaggerException(e);
            }

            return response.Result.Select(mapQueueType);
        }

        public async Task<Guid> UploadFile(Target target, string name, Stream file, CancellationToken cancellationToken = default, IMetadataCollection metadata = null, IHistory history = null, IEnumerable<Note> notes = null)
        {
            // Validation happens before any request is built, so bad input never reaches the
            // server.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Name must not be null or empty", nameof(name));
            if (!file.CanRead) throw new ArgumentException("File stream must be readable", nameof(file));

            // Target and notes are always present as JSON objects or arrays; metadata is whatever
            // getMetadata returns, which is null when no metadata is given.
            var payload = new JObject
            {
                ["metadata"] = getMetadata(metadata),
                ["filename"] = name,
                ["target"] = getTarget(target),
                ["notes"] = getNotes(notes)
            };

            var url = new UriBuilder(new Uri(_endpoint ?? ""));
            url.Path = url.Path.TrimEnd('/') + "/api/indexing/upload";

            using var request = new HttpRequestMessage(HttpMethod.Post, url.Uri);
            // Without a key the request goes out with no Authorization header at all.
            if (_key != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Key", _key);

            // Two parts in order: the JSON payload named "payload" with file name "blob", then the
            // stream named "file" carrying the caller's file name.
            request.Content = new MultipartContent
            {
                new StringContent(payload.ToString())
                {
                    Headers =
                    {
                        ContentType = new MediaTypeHeaderValue("application/json"),
                        ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "payload",
                            FileName = "blob"
                        }
                    }
                },
                new StreamContent(file)
                {
                    Headers =
                    {
                        ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "file",
                            FileName = name
                        }
                    }
                }
            };

            HttpResponseMessage response;

            try
            {
                Logger.LogDebug("Issuing upload request");

                response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);

                // A non-2xx status throws here, so it is handled by the same catch as transport
                // errors.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception e)
            {
                Logger.LogError("Upload request failed");
                // Every failure inside the try, including cancellation and a non-success status,
                // reaches the caller as PriraTorApiException wrapping the original exception.
                throw new PriraTorApiException(e);
            }
            finally
            {
                // The content wraps the caller's stream, so it is detached before the request is
                // disposed and the stream stays open for the caller.
                request.Content = null;
            }

            // This parse runs outside the try, so a body that is not a JSON object fails with
            // Newtonsoft's own exception rather than PriraTorApiException.
            var token = JObject.Parse(await response.Content.ReadAsStringAsync());
            var returnedId = token["id"]?.Value<string>();
            Logger.LogDebug("Returned Id: {0}", returnedId);

            // A missing "id" property yields null, which TryParse rejects the same way as a
            // malformed value.
            if (!Guid.TryParse(returnedId, out var id))
                throw new PriraTorApiException(new ArgumentException($"Failed to parse returned ID: \"{returnedId}\" from API"));

            return id;

        }

        private JArray getNotes(IEnumerable<Note> notes)
        {
            // A null notes argument becomes an empty array; each note goes through
            // JToken.FromObject, which honours Note's converter attributes.
            return notes == null
                ? new JArray()
                : new JArray(notes.Select(JToken.FromObject));
        }

        /// <summary>
        /// Returns the generated client's result as is, without mapping into a local type.
        /// </summary>
        public async Task<IndexingPageConfiguration> GetPageConfiguration(string pageId, CancellationToken ct)
        {
            SwaggerResponse<IndexingPageConfiguration> response;
            try
            {
                Logger.LogDebug("Issuing request to API using generated client");
                response = await createClient(_endpoint, _key).GetPageConfigurationAsync(pageId, ct).ConfigureAwait(false);
                Logger.LogDebug("Response successful. Marshaling response");
            }
            catch (SwaggerException e)
            {
                throw MapSwaggerException(e);
            }

            return response.Result;
        }

        /// <summary>
        /// Configuration carries the endpoint, key and impersonation, so every generated call is
        /// authenticated the same way.
        /// </summary>
        private PriraTor.WebApps.API.IndexingClient createClient(string endpoint, string key)
        {
            return new PriraTor.WebApps.API.IndexingClient(new ApiConfiguration(endpoint)
            {
                Key = key,
                Impersonate = _impersonation
            }, HttpClient);
        }

        /// <summary>
        /// Copies fields one to one; the nested type goes through mapQueueType.
        /// </summary>
        private static Queue mapQueue(IndexingQueueModel q)
        {
            return new Queue
            {
                Id = q.Id,
                Name = q.Name,
                Type = mapQueueType(q.Type),
                Count = q.Count,
                Status = q.Status,
            };
        }

        private static QueueType mapQueueType(QueueTypeModel2 type)
        {
            return new QueueType
            {
                Id = type.Id,
                Name = type.Name,
                Type = type.Type,
                Default = type.Default
            };
        }

        /// <summary>
        /// Only properties that have a value are written, each Guid in "D" form; for example
        /// Target.Reactivate(id) produces just {"itemId": "&lt;id with hyphens&gt;"}, and a blank
        /// page id is left out entirely.
        /// </summary>
        private JObject getTarget(Target target)
        {
            var jObject = new JObject();
            if (target.ItemId.HasValue)
                jObject["itemId"] = target.ItemId.Value.ToString("D");
            if (target.StageId.HasValue)
                jObject["stageId"] = target.StageId.Value.ToString("D");
            if (target.QueueId.HasValue)
                jObject["queueId"] = target.QueueId.Value.ToString("D");
            if (target.QueueTypeId.HasValue)
                jObject["queueTypeId"] = target.QueueTypeId.Value.ToString("D");
            if (!string.IsNullOrWhiteSpace(target.PageId))
                jObject["pageId"] = target.PageId;
            return jObject;
        }

        /// <summary>
        /// Metadata items are converted through MetadataProfile into API item models before
        /// serialisation.
        /// </summary>
        private JToken getMetadata(IEnumerable<IMetaDataItem> metadata)
        {
            return metadata == null
                ? null
                : JToken.FromObject(Mapper.Map<ApiMetadata.MetadataItemModel[]>(metadata.ToArray()));
        }

        /// <summary>
        /// Built once per type at initialisation and shared by all instances.
        /// </summary>
        private static readonly IMapper Mapper =
            new MapperConfiguration(expression => expression.AddProfile<MetadataProfile>()).CreateMapper();
    }

    /// <summary>
    /// Holds queue type strings as constants, so the struct itself is never needed as a value.
    /// </summary>
    public struct QueueTypeNames
    {
        public const string Shared = "shared";
        public const string Personal = "personal";
    }

    public sealed class IndexingPage : Page
    {
        /// <summary>
        /// Type always reports this constant, and assigning Type throws NotSupportedException.
        /// </summary>
        private const string PageType = "RIA";

        /// <summary>
        /// Only code in this assembly can create pages, as GetPages does.
        /// </summary>
        internal IndexingPage() { }

        public IEnumerable<Queue> Queues { get; internal set; }
        public override string Type
        {
            get => PageType;
            set => throw new NotSupportedException("Indexing page always set to RIA");
        }
    }

    public class Target
    {
        /// <summary>
        /// Used only by the factory methods below, which set a single property and skip the
        /// at-least-one check of the public constructor.
        /// </summary>
        private Target()
        {

        }

        public Target(Guid? stage = null, Guid? queue = null, Guid? queueType = null, string page = null, Guid? item = null)
        {
            // Calling new Target() with no arguments, or with only a whitespace page id, throws
            // here.
            if (!stage.HasValue && !queue.HasValue && !queueType.HasValue && string.IsNullOrWhiteSpace(page) && !item.HasValue)
                throw new InvalidOperationException("Must specify at minimum one target");

            StageId = stage;
            QueueTypeId = queueType;
            QueueId = queue;
            PageId = page;
            ItemId = item;
        }

        /// <summary>
        /// Unlike the other ids, ItemId can be changed after construction.
        /// </summary>
        public Guid? ItemId { get; set; }

        public Guid? StageId { get; private set; }
        public Guid? QueueId { get; private set; }
        public Guid? QueueTypeId { get; private set; }
        public string PageId { get; private set; }

        /// <summary>
        /// Each factory sets exactly one destination.
        /// </summary>
        public static Target ToStage(Guid id) => new Target { StageId = id };
        public static Target ToQueue(Guid id) => new Target { QueueId = id };

        public static Target Reactivate(Guid itemId) => new Target { ItemId = itemId };

        public static Target ToPage(string id) => new Target { PageId = id };

        public static Target ToQueueType(Guid id) => new Target { QueueTypeId = id };
    }

    public class Queue
    {
        /// <summary>
        /// Internal setters mean only this assembly's mapping fills queues.
        /// </summary>
        public Guid? Id { get; internal set; }

        public int? Count { get; internal set; }
        
        public string Name { get; internal set; }
        
        public QueueType Type { get; internal set; }
        public QueueStatus Status { get; internal set; }
    }

    public class QueueType
    {
        public Guid? Id { get; internal set; }
        public string Type { get; internal set; }
        public string Name { get; internal set; }
        public bool? Default { get; internal set; }
    }

    /// <summary>
    /// StringEnumConverter writes member names, so Warning is sent as "Warning" rather than 2.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Priority
    {
        Information,
        Success,
        Warning,
        Danger,
    }

    public class Note
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Message { get; set; }

        [JsonConverter(typeof(MetadataSerialiserConverter))]
        public IMetadataCollection Metadata { get; set; }

        public Priority Priority { get; set; }

        /// <summary>
        /// Notes are sticky unless the caller sets Sticky to false.
        /// </summary>
        public bool Sticky { get; set; } = true;
    }

    /// <summary>
    /// Serialises a metadata collection with the same MetadataProfile mapping used for upload
    /// metadata, writing JSON null for a null collection.
    /// </summary>
    public class MetadataSerialiserConverter : JsonConverter<IMetadataCollection>
    {
        /// <summary>
        /// With CanRead false the serializer never calls ReadJson when deserialising.
        /// </summary>
        public override bool CanRead => false;

        public override void WriteJson(JsonWriter writer, IMetadataCollection value, JsonSerializer serializer)
        {
            var token = value == null
                ? JValue.CreateNull()
                : JToken.FromObject(Mapper.Map<ApiMetadata.MetadataItemModel[]>(value.ToArray()));

            token.WriteTo(writer);
        }

        public override IMetadataCollection ReadJson(JsonReader reader, Type objectType,
            IMetadataCollection existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Reached only if ReadJson is called directly, since the converter is write-only.
            throw new InvalidOperationException();
        }

        private static readonly IMapper Mapper =
            new MapperConfiguration(expression => expression.AddProfile<MetadataProfile>()).CreateMapper();
    }
}
