/*
 * Wraps an MfwsClient so that each public method writes one information log entry, builds a
 * relative path with its query string and makes a single Get, Post, Put or Delete call, returning
 * the deserialized result. List responses come back in a Results wrapper and only its Items are
 * returned, which may be null. The overloads ending in Latest pass the literal version segment
 * "latest" to their general counterparts. UploadTemporaryFile returns an UploadInfo with Title and
 * Extension set, the same type UpdateFileInfo sends. Disposing the wrapper disposes the client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PriraTor.CyviRel.WebApi;
using Microsoft.Extensions.Logging;
using CyviRel.WebApi.Models;
using System.Linq;

namespace PriraTor.Connectors.CyviRel.Lib
{
    internal sealed class ClientWrapper : IDisposable
    {
        /// <summary>
        /// Each public method except the Latest shortcuts writes one information entry here before
        /// its request.
        /// </summary>
        private readonly ILogger _logger;

        public MfwsClient Client { get; }

        public ClientSession Session { get; }

        /// <summary>
        /// Values are stored as given, with no null checks; Dispose later disposes client, but
        /// session is never disposed by this class.
        /// </summary>
        public ClientWrapper(ILogger logger, MfwsClient client, ClientSession session)
        {
            _logger = logger;

            Client = client;
            Session = session;
        }

        public IEnumerable<Vault> GetVaults()
        {
            _logger.LogInformation("Getting vaults list");
            // The "online" flag is sent as a bare query key with no value.
            return Client.Get<Vault[]>("server/vaults?online");
        }

        public IEnumerable<ObjectClass> GetObjectClasses()
        {
            _logger.LogInformation("Getting object classes");
            return Client.Get<ObjectClass[]>("structure/classes");
        }

        public IEnumerable<ObjectClass> GetObjectClasses(int object_type_id)
        {
            _logger.LogInformation($"Getting object classes: ObjectTypeId={object_type_id}");
            // The type id becomes the objtype query value, narrowing the unfiltered list that the
            // parameterless overload fetches from the same path.
            return Client.Get<ObjectClass[]>($"structure/classes?objtype={object_type_id}");
        }

        public ExtendedObjectClass GetObjectClassById(int class_id)
        {
            _logger.LogInformation($"Getting class details: Id={class_id}");
            return Client.Get<ExtendedObjectClass>($"structure/classes/{class_id}");
        }

        public IEnumerable<PropertyDef> GetPropertyDefinitions()
        {
            _logger.LogInformation("Getting property definitions");
            return Client.Get<PropertyDef[]>("structure/properties");
        }

        public IEnumerable<ObjType> GetObjectTypes()
        {
            _logger.LogInformation("Getting object types list");
            return Client.Get<ObjType[]>("structure/objecttypes");
        }

        public IEnumerable<ObjectVersion> GetObjects(int object_type_id)
        {
            _logger.LogInformation($"Fetching objects: ObjectTypeId={object_type_id}");
            // Items may be null; the count then logs as 0 and null is still handed back to the
            // caller.
            var response = Client.Get<Results<ObjectVersion>>($"objects/{object_type_id}");
            _logger.LogInformation($"Items count = {response.Items?.Count() ?? 0}");
            return response.Items;
        }

        /// <summary>
        /// The query is built in a fixed order: o, then limit, then the raw search_condition text,
        /// which is appended without escaping, so callers must pass an already formed query
        /// fragment. Example: type 0, limit 10, condition "q=abc" gives
        /// "objects.aspx?o=0&amp;limit=10&amp;q=abc"; with every argument null or empty the path is
        /// "objects.aspx?".
        /// </summary>
        public IEnumerable<ObjectVersion> SearchObjects(int? object_type_id, string search_condition, int? max_results = null)
        {
            _logger.LogInformation($"Fetching objects: ObjectTypeId={object_type_id}, SearchText='{search_condition}'");

            var parameters = string.Empty;

            if (object_type_id != null)
            {
                // The length check adds "&" only between parameters, never before the first one.
                if (parameters.Length > 0) parameters += "&";
                parameters += $"o={object_type_id}";
            }

            if (max_results != null)
            {
                if (parameters.Length > 0) parameters += "&";
                parameters += $"limit={max_results}";
            }

            if (!string.IsNullOrEmpty(search_condition))
            {
                if (parameters.Length > 0) parameters += "&";
                parameters += search_condition;
            }

            var path = "objects.aspx?" + parameters;

            var response = Client.Get<Results<ObjectVersion>>(path);
            _logger.LogInformation($"Items count = {response.Items?.Count() ?? 0}");
            return response.Items;
        }


        /// <summary>
        /// Posts the whole list in one request and returns the server's list unchanged. An empty
        /// input list still makes the request and logs an empty id string.
        /// </summary>
        public IReadOnlyList<PropertyValue[]> GetPropertiesOfObjects(IReadOnlyList<ObjVer> objects)
        {
            // Each object is logged as Type/ID/Version, for example "0/15/3", and these are joined
            // with "; ".
            var objectIds = objects.Select(x => $"{x.Type}/{x.ID}/{x.Version}").ToArray();
            var objectsIdsStr = string.Join("; ", objectIds);
            // This entry uses a structured logging template, while the other entries here use
            // interpolated strings.
            _logger.LogInformation("Fetching properties of objects: {ObjectIds}", objectsIdsStr);

            var result = Client.Post<List<PropertyValue[]>>("objects/properties", objects);
            _logger.LogInformation($"Object count = {result.Count()}");

            return result;
        }

        public IEnumerable<ObjectVersion> GetObjects(int object_type_id, QuickSearchCondition search_condition)
        {
            _logger.LogInformation($"Fetching objects: ObjectTypeId={object_type_id}, SearchText='{search_condition.Value}', SearchOperator={search_condition.Operator}");

            // ToQueryParameter escapes the value and throws ArgumentException for an unsupported
            // operator, which happens before any request is sent.
            var response = Client.Get<Results<ObjectVersion>>($"objects/{object_type_id}?{search_condition.ToQueryParameter()}");
            _logger.LogInformation($"Items count = {response.Items?.Count() ?? 0}");
            return response.Items;
        }

        public IEnumerable<ValueListItem> GetValueListItems(int object_type_id, int max_results)
        {
            _logger.LogInformation($"Fetching value list items: ObjectTypeId={object_type_id}, MaxResults={max_results}");

            // max_results becomes the pagesize, so only one page of at most that many items is
            // requested.
            var response = Client.Get<Results<ValueListItem>>($"valuelists/{object_type_id}/items?pagesize={max_results}");
            _logger.LogInformation($"Items count = {response.Items?.Count() ?? 0}");
            return response.Items;
        }

        public IEnumerable<ValueListItem> GetValueListItems(int object_type_id, NameFilterCondition name_filter, int max_results)
        {
            _logger.LogInformation($"Fetching value list items: ObjectTypeId={object_type_id}, FilterText='{name_filter.Value}', FilterOperator={name_filter.Operator}, MaxResults={max_results}");

            // The name filter comes first, then pagesize is appended after "&".
            var response = Client.Get<Results<ValueListItem>>($"valuelists/{object_type_id}/items?{name_filter.ToQueryParameter()}&pagesize={max_results}");
            _logger.LogInformation($"Items count = {response.Items?.Count() ?? 0}");
            return response.Items;
        }

        public ObjectVersion CreateObject(int object_type_id, ObjectCreationInfo creation_info)
        {
            _logger.LogInformation($"Creating new object: ObjectTypeId={object_type_id}");
            // The creation info is sent as the POST body to the object type's collection path.
            return Client.Post<ObjectVersion>($"objects/{object_type_id}", creation_info);
        }

        public ObjectVersion GetLatestVersion(int object_type_id, int object_id)
        {
            _logger.LogInformation($"Getting latest version: ObjectTypeId={object_type_id}, ObjectId={object_id}");
            return Client.Get<ObjectVersion>($"objects/{object_type_id}/{object_id}/latest");
        }

        public ObjectVersion CheckOutLatest(int object_type_id, int object_id)
        {
            return CheckOut(object_type_id, object_id, "latest");
        }

        public ObjectVersion CheckOut(int object_type_id, int object_id, string version)
        {
            _logger.LogInformation($"Checking-out: ObjectTypeId={object_type_id}, ObjectId={object_id}, Version={version}");

            // Check-out and check-in PUT to the same checkedout path and differ only in the status
            // value in the body.
            return Client.Put<ObjectVersion>(
                $"objects/{object_type_id}/{object_id}/{version}/checkedout",
                new PrimitiveType<MFCheckOutStatus> { Value = MFCheckOutStatus.CheckedOutToMe });
        }

        public ObjectVersion CheckInLatest(int object_type_id, int object_id)
        {
            return CheckIn(object_type_id, object_id, "latest");
        }

        public ObjectVersion CheckIn(int object_type_id, int object_id, string version)
        {
            _logger.LogInformation($"Checking-in: ObjectTypeId={object_type_id}, ObjectId={object_id}, Version={version}");

            return Client.Put<ObjectVersion>(
                $"objects/{object_type_id}/{object_id}/{version}/checkedout",
                new PrimitiveType<MFCheckOutStatus> { Value = MFCheckOutStatus.CheckedIn });
        }

        public ObjectVersion UpdateFileInfoLatest(int object_type_id, int object_id, int file_id, UploadInfo file_info)
        {
            return UpdateFileInfo(object_type_id, object_id, "latest", file_id, file_info);
        }

        public ObjectVersion UpdateFileInfo(int object_type_id, int object_id, string version, int file_id, UploadInfo file_info)
        {
            _logger.LogInformation($"Updating file info: ObjectTypeId={object_type_id}, ObjectId={object_id}, Version={version}, FileId={file_id}");
            // This is sent as a POST carrying the query override _method=PUT rather than as an
            // HTTP PUT.
            return Client.Post<ObjectVersion>($"objects/{object_type_id}/{object_id}/{version}/files/{file_id}/upload.aspx?_method=PUT", file_info);
        }

        public ObjectVersion UploadFileContentLatest(int object_type_id, int object_id, int file_id, Stream stream)
        {
            return UploadFileContent(object_type_id, object_id, "latest", file_id, stream);
        }

        public ObjectVersion UploadFileContent(int object_type_id, int object_id, string version, int file_id, Stream stream)
        {
            // Reading stream.Length for the log needs a stream that supports it; otherwise the
            // .NET stream throws before the upload starts.
            _logger.LogInformation($"Uploading file content: ObjectTypeId={object_type_id}, ObjectId={object_id}, Version={version}, FileId={file_id}, StreamLength={stream.Length}");
            return Client.Put<ObjectVersion>($"objects/{object_type_id}/{object_id}/{version}/files/{file_id}/content", stream);
        }

        /// <summary>
        /// Uploads the content first, then fills in Title and Extension on the returned info.
        /// Example: stream.Name "C:\docs\report.pdf" with no title gives Title "report" and
        /// Extension "pdf".
        /// </summary>
        public UploadInfo UploadTemporaryFile(FileStream stream, string title = null)
        {
            if (string.IsNullOrEmpty(title))
                title = Path.GetFileNameWithoutExtension(stream.Name);

            _logger.LogInformation($"Uploading temporary file: Title={title}");
            var file_info = Client.Post<UploadInfo>("files", stream);
            file_info.Title = title;
            // TrimStart removes the leading dot; a name with no extension yields an empty
            // Extension.
            file_info.Extension = Path.GetExtension(stream.Name).TrimStart('.');
            return file_info;
        }

        public Stream DownloadFileContentLatest(int object_type_id, int object_id, int file_id)
        {
            return DownloadFileContent(object_type_id, object_id, "latest", file_id);
        }

        public Stream DownloadFileContent(int object_type_id, int object_id, string version, int file_id)
        {
            _logger.LogInformation($"Downloading file content: ObjectTypeId={object_type_id}, ObjectId={object_id}, Version={version} FileId={file_id}");

            return Client.Get<Stream>($"objects/{object_type_id}/{object_id}/{version}/files/{file_id}/content");
        }

        public void DestroyObject(int object_type_id, int object_id)
        {
            _logger.LogInformation($"Destorying object: ObjectTypeId={object_type_id}, ObjectId={object_id}");
            // allVersions=true asks for every version of the object to be deleted, not just the
            // latest.
            Client.Delete($"objects/{object_type_id}/{object_id}/latest?allVersions=true");
        }

        public void Dispose()
        {
            Client.Dispose();
        }
    }
}
