/*
 * Sends a POST request that creates a saved form on a page and returns the service's answer as a
 * SavedForm. CreatedSavedForm builds the URL from the configured endpoint and serialises a
 * SavedFormPayload to JSON. It adds the key and impersonation headers when they are set, then
 * sends the request through the base Client's HttpClient. A non-success status is logged and
 * thrown through MapSwaggerException; a success body is deserialised into SavedForm.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Pages.Indexing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;

namespace PriraTor.WebApps.SDK.Pages.Forms
{
    /// <summary>
    /// Client of the forms app (021, api/page/forms): creates a saved form on a page, prefilled with
    /// metadata, whose token lets the form be opened and finished later (app/forms/page/{page}?savedToken=).
    /// The body is the CreateSavedForm payload; the answer is the saved form.
    /// </summary>
    public class FormsClient : Client
    {
        private readonly string _endpoint;
        private readonly string _impersonation;
        private readonly string _key;

        /// <summary>
        /// Key and impersonation are optional, and a null logger becomes NullLogger, so Logger is
        /// never null.
        /// </summary>
        public FormsClient(string endpoint, string key = null, string impersonation = null, ILogger logger = null, HttpMessageHandler handler = null) : base(handler)
        {
            _endpoint = endpoint;
            _key = key;
            _impersonation = impersonation;
            Logger = logger ?? NullLogger.Instance;
        }

        protected override ILogger Logger { get; }

        public async Task<SavedForm> CreatedSavedForm(string pageId, string notificationAddress = null, CancellationToken cancellationToken = default, IMetadataCollection metadata = null, Guid? campaignId = null)
        {
            // The page id is checked before any URL is built, so an empty id fails without a
            // request being sent.
            if (string.IsNullOrEmpty(pageId)) throw new ArgumentException("Page id must not be null or empty", nameof(pageId));

            // A null endpoint is turned into an empty string, which is not an absolute URI, so the
            // Uri constructor throws here.
            var url = new UriBuilder(new Uri(_endpoint ?? ""));
            // TrimEnd avoids a double slash and the page id is escaped, e.g. endpoint path
            // "/base/" and page "a b" give "/base/api/page/forms/a%20b/saved"; any query on the
            // endpoint is kept.
            url.Path = url.Path.TrimEnd('/') + "/api/page/forms/" + Uri.EscapeDataString(pageId) + "/saved";

            var payload = new SavedFormPayload
            {
                Metadata = metadata,
                CampaignId = campaignId,
                NotificationAddress = notificationAddress
            };

            using var request = new HttpRequestMessage(HttpMethod.Post, url.Uri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
            };
            // An empty key is still sent, because only null is skipped, while an empty
            // impersonation value is left out.
            if (_key != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Key", _key);
            if (!string.IsNullOrEmpty(_impersonation))
                request.Headers.Add("X-NORVETRA-Impersonate", _impersonation);

            using var response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            // The body is read before the status check so that an error response's content goes
            // into the thrown exception.
            var content = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                Logger.LogError("Creating a saved form on page {PageId} failed: {Status}", pageId, (int)response.StatusCode);
                throw MapSwaggerException(new API.SwaggerException($"The HTTP status code of the response was not expected ({(int)response.StatusCode}).", (int)response.StatusCode, content, null, null));
            }

            return JsonConvert.DeserializeObject<SavedForm>(content);
        }
    }

    /// <summary>The body of a saved-form creation.</summary>
    public class SavedFormPayload
    {
        /// <summary>
        /// The metadata collection is written by MetadataSerialiserConverter, not by the default
        /// JSON serialisation.
        /// </summary>
        [JsonConverter(typeof(MetadataSerialiserConverter))]
        public IMetadataCollection Metadata { get; set; }

        public Guid? CampaignId { get; set; }

        public string NotificationAddress { get; set; }
    }

    /// <summary>A saved form: its id, page and the token that opens it.</summary>
    public class SavedForm
    {
        public Guid Id { get; set; }

        public string PageId { get; set; }

        public string Token { get; set; }
    }
}
