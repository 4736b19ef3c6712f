/*
 * Sends XML requests to a fixed base address and turns the responses into typed objects with
 * XmlSerializer. Each verb method builds an absolute URI from BaseAddress and a relative path and
 * asks for application/xml. It then sends through SendAsync, which defers to the optional
 * AuthenticationHandler, and calls ThrowErrorIfNotSuccessful before reading the body. A failed
 * response becomes an ApiException that carries the status code and, when the body parses, the
 * server's Error. Body reads go through CancellationWrapper so a token can abandon them. The
 * instance owns its HttpClient and disposes it in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using Task = System.Threading.Tasks.Task;
using Error = PriraTor.Connectors.DocuShare.Flex.Library.Models.Error;


namespace PriraTor.Connectors.DocuShare.Flex.Library
{
   public class XmlHttpClient : IDisposable
   {
      /// <summary>
      /// Owned by this instance and released in Dispose(bool). Every request reaches it, either
      /// directly or through AuthenticationHandler.
      /// </summary>
      private readonly HttpClient _httpClient;

      public Uri BaseAddress { get; }
      public ILogger Logger { get; }
      /// <summary>
      /// Optional. When it is set, SendAsync passes each request and the inner HttpClient to it
      /// instead of sending directly.
      /// </summary>
      public AuthenticationHandler AuthenticationHandler { get; }
      public bool IsDisposed { get; private set; }

      /// <summary>
      /// base_uri and logger are required, and a null for either throws ArgumentNullException. The
      /// authentication handler may be null.
      /// </summary>
      public XmlHttpClient(Uri base_uri, ILogger logger, AuthenticationHandler authentication_handler = null)
      {
         BaseAddress = base_uri ?? throw new ArgumentNullException(nameof(base_uri));
         Logger = logger ?? throw new ArgumentNullException(nameof(logger));
         AuthenticationHandler = authentication_handler;

         // SslProtocols.None lets the operating system choose the TLS version.
         // ValidateSslCertificate decides whether each server certificate is accepted.
         var client_handler = new HttpClientHandler
         {
            SslProtocols = SslProtocols.None,
            ServerCertificateCustomValidationCallback = ValidateSslCertificate
         };

         _httpClient = new HttpClient(client_handler) { BaseAddress = BaseAddress };
      }

      // Catchall method used by all HTTP methods to check for an unsuccessful status code and throw an exception if applicable.
      public async Task ThrowErrorIfNotSuccessful(HttpResponseMessage response, CancellationToken cancellation_token = default)
      {
         // A successful response is returned untouched, and its body is left unread for the
         // caller.
         if (response.IsSuccessStatusCode) return;

         // The API usually returns an error as its response content,
         // so try to parse it out here/
         var error = DeserialiseErrorResponse(
            await CancellationWrapper(
               response.Content.ReadAsStreamAsync(),
               cancellation_token
            ).ConfigureAwait(false)
         );

         // Only the status code is logged. The parsed error details travel in the exception.
         Logger.LogWarning($"{nameof(XmlHttpClient)}: Request was unsuccessful. StatusCode={response.StatusCode}");

         // Throw exception.
         throw new Exceptions.ApiException(response.StatusCode, error?.FriendlyMsg ?? error?.Message, error);
      }

      /// <summary>
      /// Any failure to parse, such as an empty or non-XML body, is swallowed and yields null. The
      /// caller then builds the exception without server details.
      /// </summary>
      private static Error DeserialiseErrorResponse(Stream content)
      {
         try
         {
            return DeserialiseObject<Error>(content);
         }
         catch { }

         return null;
      }

      // Returns the object as a XML string.
      public static string SerializeObject<T>(
         T obj,
         XmlAttributeOverrides overrides = null
      )
      {
         // When writing to a TextWriter, XmlWriter takes the declared encoding from the writer,
         // not from these settings. This is why Utf8StringWriter is used: it makes the declaration
         // say utf-8.
         var xml_settings = new XmlWriterSettings()
         {
            CloseOutput = false,
            Encoding = Encoding.UTF8,
            Indent = false
         };

         var sb = new StringBuilder();
         using (var output_string = new Utf8StringWriter(sb))
         using (var xml_writer = XmlWriter.Create(output_string, xml_settings))
         {
            var namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops the serializer from adding
            // xmlns:xsi and xmlns:xsd declarations to the root element.
            namespaces.Add("", "");
            overrides = overrides ?? new XmlAttributeOverrides();
            var serializer = new XmlSerializer(typeof(T), overrides);
            serializer.Serialize(xml_writer, obj, namespaces);
         }

         // Read after both writers are disposed, which guarantees that all output has been flushed
         // into sb.
         return sb.ToString();
      }

      // Deserialise the object by mapping the content of the stream to the
      // specified type.
      public static T DeserialiseObject<T>(Stream stream)
      {
         // Disposing the StreamReader also closes the stream that was passed in, such as the
         // response body.
         using (var reader = new StreamReader(stream))
            return DeserialiseObject<T>(reader);
      }

      public static T DeserialiseObject<T>(StreamReader stream_reader)
      {
         using (var custom_reader = new CustomXmlTextReader(stream_reader))
         {
            var serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(custom_reader);
         }
      }

      /// <summary>
      /// The reader is not disposed here and remains owned by the caller.
      /// </summary>
      public static T DeserialiseObject<T>(XmlReader xml_reader)
      {
         var serializer = new XmlSerializer(typeof(T));
         return (T)serializer.Deserialize(xml_reader);
      }

      public static T DeserialiseObject<T>(XmlNode xml_node)
      {
         var serializer = new XmlSerializer(typeof(T));

         using (var node_reader = new XmlNodeReader(xml_node))
         {
            // Positions the node reader on the node itself before deserialising it.
            node_reader.Read();
            return (T)serializer.Deserialize(node_reader);
         }
      }

      // ================================================================================================================
      // Async HTTP methods.
      // ================================================================================================================

      // GET
      public async Task<TResponse> GetAsync<TResponse>(string path, CancellationToken cancellation_token = default)
      {
         var request_msg = new HttpRequestMessage
         {
            RequestUri = new Uri(BaseAddress, path),
            Method = HttpMethod.Get
         };

         // Replaces any existing Accept values so that only application/xml is requested.
         request_msg.Headers.Accept.Clear();
         request_msg.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));

         var response = await SendAsync(request_msg, cancellation_token).ConfigureAwait(false);
         // On a non-success status this throws ApiException, and the body is never deserialised as
         // TResponse.
         await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

         return DeserialiseObject<TResponse>(
            await CancellationWrapper(
               response.Content.ReadAsStreamAsync(),
               cancellation_token
            ).ConfigureAwait(false)
         );
      }

      // Async POST request that reads its response as XML.
      public async Task<TResponse> PostAsync<TResponse>(
         string path,
         HttpContent request_content,
         CancellationToken cancellation_token = default
      )
      {
         var request_msg = new HttpRequestMessage
         {
            RequestUri = new Uri(BaseAddress, path),
            Method = HttpMethod.Post,
            Content = request_content
         };

         request_msg.Headers.Accept.Clear();
         request_msg.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));

         var response = await SendAsync(request_msg, cancellation_token).ConfigureAwait(false);
         await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

         // A 204 returns default(TResponse), which is null for reference types, without touching
         // the empty body.
         if (response.StatusCode == HttpStatusCode.NoContent)
         {
            // Some requests return no content (204), no need to deserialise anything.
            return default;
         }

         return DeserialiseObject<TResponse>(
            await CancellationWrapper(
               response.Content.ReadAsStreamAsync(),
               cancellation_token
            ).ConfigureAwait(false)
         );
      }

      // DELETE
      public async Task<TResponse> DeleteAsync<TResponse>(
         string path,
         HttpContent request_content = null,
         CancellationToken cancellation_token = default
      )
      {
         var request_msg = new HttpRequestMessage
         {
            RequestUri = new Uri(BaseAddress, path),
            Method = HttpMethod.Delete,
            Content = request_content
         };

         request_msg.Headers.Accept.Clear();
         request_msg.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));

         var response = await SendAsync(request_msg, cancellation_token).ConfigureAwait(false);
         await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

         if (response.StatusCode == HttpStatusCode.NoContent)
         {
            // Some requests return no content (204), no need to deserialise anything.
            return default;
         }

         return DeserialiseObject<TResponse>(
            await CancellationWrapper(
               response.Content.ReadAsStreamAsync(),
               cancellation_token
            ).ConfigureAwait(false)
         );
      }

      /// <summary>
      /// Serialises the request object, applying any overrides, into a UTF-8 application/xml body,
      /// then posts it through PostAsync&lt;TResponse&gt;.
      /// </summary>
      public Task<TResponse> PostAsync<TRequest, TResponse>(
         string path,
         TRequest request,
         XmlAttributeOverrides overrides = null,
         CancellationToken cancellation_token = default
      )
      {
         var content = new StringContent(SerializeObject(request, overrides), Encoding.UTF8, "application/xml");
         return PostAsync<TResponse>(path, content, cancellation_token);
      }

      public async Task<TResponse> PutAsync<TResponse>(
         string path,
         HttpContent request_content,
         CancellationToken cancellation_token = default
      )
      {
         var request_msg = new HttpRequestMessage
         {
            RequestUri = new Uri(BaseAddress, path),
            Method = HttpMethod.Put,
            Content = request_content
         };

         request_msg.Headers.Accept.Clear();
         request_msg.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/xml"));

         var response = await SendAsync(request_msg, cancellation_token).ConfigureAwait(false);
         await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

         return DeserialiseObject<TResponse>(
            await CancellationWrapper(
               response.Content.ReadAsStreamAsync(),
               cancellation_token
            ).ConfigureAwait(false)
         );
      }

      public Task<TResponse> PutAsync<TRequest, TResponse>(
         string path,
         TRequest request,
         CancellationToken cancellation_token = default
      )
      {
         // Unlike the POST overload, no attribute overrides can be supplied here.
         var content = new StringContent(SerializeObject(request), Encoding.UTF8, "application/xml");
         return PutAsync<TResponse>(path, content, cancellation_token);
      }

      // ================================================================================================================
      // HTTP helper methods.
      // ================================================================================================================
      public async Task<Stream> GetStreamAsync(string path, CancellationToken cancellation_token = default)
      {
         // No Accept header is set, so any content type is returned as a raw stream. The caller
         // reads and disposes the stream.
         var request_msg = new HttpRequestMessage
         {
            RequestUri = new Uri(BaseAddress, path),
            Method = HttpMethod.Get
         };

         var response = await SendAsync(request_msg, cancellation_token).ConfigureAwait(false);
         await ThrowErrorIfNotSuccessful(response, cancellation_token).ConfigureAwait(false);

         return await CancellationWrapper(
            response.Content.ReadAsStreamAsync(),
            cancellation_token
         ).ConfigureAwait(false);
      }

      /// <summary>
      /// This does not check the status code. The callers that need success call
      /// ThrowErrorIfNotSuccessful afterwards.
      /// </summary>
      public Task<HttpResponseMessage> SendAsync(
         HttpRequestMessage request,
         CancellationToken cancellation_token = default
      )
      {
         Logger.LogInformation($"HTTP {request.Method} to: {request.RequestUri}");

         if (AuthenticationHandler != null)
            return AuthenticationHandler.SendAsync(_httpClient, request, cancellation_token);

         return _httpClient.SendAsync(request, cancellation_token);
      }

      // Allows cancellation tokens to be used in situations where the API used does not accept cancellation tokens.
      protected static async Task CancellationWrapper(Task task, CancellationToken cancellation_token)
      {
         // Races the task against a source that the token cancels. If the token fires first,
         // awaiting the winner throws TaskCanceledException while the wrapped task keeps running.
         // With a default token, the result is simply that of the task.
         var task_completion_source = new TaskCompletionSource<bool>();

         cancellation_token.Register(
            () =>
            {
               task_completion_source.TrySetCanceled();
            }
         );

         // The outer await gets the winning task, and the inner await surfaces that task's
         // exception or cancellation.
         await (await Task.WhenAny(task, task_completion_source.Task)).ConfigureAwait(false);
      }

      protected static async Task<TResult> CancellationWrapper<TResult>(
         Task<TResult> task,
         CancellationToken cancellation_token
      )
      {
         var task_completion_source = new TaskCompletionSource<TResult>();

         cancellation_token.Register(
            () =>
            {
               task_completion_source.TrySetCanceled();
            }
         );

         // The inner await returns the winning task's result, or rethrows its exception or
         // cancellation.
         return await (await Task.WhenAny(task, task_completion_source.Task)).ConfigureAwait(false);
      }

      private bool ValidateSslCertificate(
         object sender,
         X509Certificate certificate,
         X509Chain chain,
         SslPolicyErrors ssl_policy_errors
      )
      {
         // A certificate is accepted only when there are no policy errors. In every other case it
         // is logged and rejected, which makes the request fail.
         if (ssl_policy_errors == SslPolicyErrors.None) return true;

         Logger.LogWarning($"SSL certificate validation failed: Error={ssl_policy_errors} Certificate={certificate.ToString(false)}");

         return false;
      }

      protected virtual void Dispose(bool disposing)
      {
         // IsDisposed makes repeated calls do nothing. When disposing is false, the object is only
         // marked as disposed.
         if (!IsDisposed)
         {
            if (disposing)
            {
               _httpClient.Dispose();
            }

            IsDisposed = true;
         }
      }

      public void Dispose()
      {
         Dispose(disposing: true);
      }
   }

}
