/*
 * Renders an HttpRequestMessage or HttpResponseMessage as multi-line text for trace logs.
 * TraceRequest and TraceResponse write the status-line fields, then the headers through
 * WriteHeaders, then the body through WriteContent. WriteContent dispatches to a multipart, string
 * or generic stream writer, and recurses into multipart parts. Values of headers in a fixed
 * case-insensitive set are replaced by a redaction marker. A body is written only when its media
 * type is in the list given to the constructor. All output goes into one StringBuilder held by the
 * instance.
 */
namespace PriraTor.Connectors.IxmeVex.ApiClients.MessageHandlers {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Text;
	using System.Threading.Tasks;
	
	internal class HttpMessageTraceBuilder {
		
		/// <summary>
		/// Compared with OrdinalIgnoreCase, so a header sent as Client-Key or AUTHORIZATION is
		/// redacted too.
		/// </summary>
		private static readonly System.Collections.Generic.HashSet<string> SENSITIVE_HEADERS = new System.Collections.Generic.HashSet<string>(new string[] {
				"client-key",
				"vendor-key",
				"user-key",
				"Authorization"}, System.StringComparer.OrdinalIgnoreCase);
		
		private readonly System.Collections.Generic.IReadOnlyList<string> _allowedMediaTypes;
		
		/// <summary>
		/// Never cleared: each Trace call appends to it and returns the whole buffer, so a second
		/// call on the same instance also returns the first trace. RequestLoggerHandler creates a
		/// new builder for each trace.
		/// </summary>
		private readonly System.Text.StringBuilder _stringBuilder;
		
		public HttpMessageTraceBuilder(System.Collections.Generic.IReadOnlyList<string> allowed_media_types) {
			this._stringBuilder = new System.Text.StringBuilder();
			this._allowedMediaTypes = allowed_media_types;
		}
		
		public async System.Threading.Tasks.Task<string> TraceRequest(System.Net.Http.HttpRequestMessage request) {
			this._stringBuilder.Append("Method: ");
			this._stringBuilder.Append(request.Method);
			this._stringBuilder.AppendLine();
			this._stringBuilder.Append("RequestUri: ");
			this._stringBuilder.Append(request.RequestUri);
			this._stringBuilder.AppendLine();
			this._stringBuilder.AppendLine("Headers: ");
			this.WriteHeaders(request.Headers);
			// WriteHeaders ends a null or empty marker without a line break, so this completes
			// that line. When headers exist, each header line already ends, and this adds a blank
			// line.
			this._stringBuilder.AppendLine();
			this._stringBuilder.AppendLine("Content: ");
			if ((request.Content == null)) {
				this._stringBuilder.AppendLine("<null>");
			}
			else {
				await this.WriteContent(request.Content).ConfigureAwait(false);
			}
			// The body is read through ReadAsStringAsync, which is why RequestLoggerHandler
			// buffers the content before calling this.
			return this._stringBuilder.ToString();
		}
		
		public async System.Threading.Tasks.Task<string> TraceResponse(System.Net.Http.HttpResponseMessage response) {
			this._stringBuilder.Append("StatusCode: ");
			this._stringBuilder.Append(response.StatusCode);
			this._stringBuilder.AppendLine();
			this._stringBuilder.Append("ReasonPhrase: ");
			this._stringBuilder.Append(response.ReasonPhrase);
			this._stringBuilder.AppendLine();
			this._stringBuilder.Append("Version: ");
			this._stringBuilder.Append(response.Version);
			this._stringBuilder.AppendLine();
			this._stringBuilder.AppendLine("Headers: ");
			this.WriteHeaders(response.Headers);
			this._stringBuilder.AppendLine();
			this._stringBuilder.AppendLine("Content: ");
			if ((response.Content == null)) {
				this._stringBuilder.AppendLine("<null>");
			}
			else {
				await this.WriteContent(response.Content).ConfigureAwait(false);
			}
			return this._stringBuilder.ToString();
		}
		
		/// <summary>
		/// Writes one "Name: v1, v2" line per header. A null or empty collection writes only a
		/// marker with no line break, and the caller's AppendLine completes it.
		/// </summary>
		private void WriteHeaders(System.Net.Http.Headers.HttpHeaders headers) {
			if ((headers == null)) {
				this._stringBuilder.Append("<null>");
			}
			else {
				if ((System.Linq.Enumerable.Count(headers) == 0)) {
					this._stringBuilder.Append("<empty>");
				}
				else {
					foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>> kvp in headers) {
						this._stringBuilder.Append(kvp.Key);
						this._stringBuilder.Append(": ");
						if ((kvp.Value == null)) {
							this._stringBuilder.Append("<null>");
						}
						else {
							// Redaction is decided by header name alone, whatever number of values
							// the header has.
							if (SENSITIVE_HEADERS.Contains(kvp.Key)) {
								this._stringBuilder.Append("<redacted>");
							}
							else {
								// Manual enumeration puts the separator only between values.
								// Values a and b give "a, b", a single value a gives "a", and no
								// values leave nothing after the colon.
								using (System.Collections.Generic.IEnumerator<string> enumer = kvp.Value.GetEnumerator()) {
									if (enumer.MoveNext()) {
										this._stringBuilder.Append(enumer.Current);
										while (enumer.MoveNext()) {
											this._stringBuilder.Append(", ");
											this._stringBuilder.Append(enumer.Current);
										}
									}
								}
							}
						}
						this._stringBuilder.AppendLine();
					}
				}
			}
		}
		
		/// <summary>
		/// Picks a writer by content type; multipart is checked first and other types are written
		/// like stream content.
		/// </summary>
		private async System.Threading.Tasks.Task WriteContent(System.Net.Http.HttpContent content) {
			if ((content == null)) {
				this._stringBuilder.Append("<null>");
			}
			else {
				// Only MultipartFormDataContent is matched here; other MultipartContent types fall
				// through to the stream writer.
				if ((content is System.Net.Http.MultipartFormDataContent multi_part_content)) {
					await this.WriteMultiPartContent(multi_part_content).ConfigureAwait(false);
				}
				else {
					if ((content is System.Net.Http.StringContent string_content)) {
						await this.WriteStringContent(string_content).ConfigureAwait(false);
					}
					else {
						await this.WriteStreamContent(content).ConfigureAwait(false);
					}
				}
			}
		}
		
		private async System.Threading.Tasks.Task WriteMultiPartContent(System.Net.Http.MultipartContent multi_part_content) {
			// For multipart content these headers include the outer Content-Type with its boundary
			// parameter, written before any part.
			if ((multi_part_content.Headers != null)) {
				this.WriteHeaders(multi_part_content.Headers);
			}
			// Each part gets a Content-Part line followed by its own headers and body through the
			// same dispatch, so nested multipart content is written recursively.
			foreach (System.Net.Http.HttpContent content in multi_part_content) {
				this._stringBuilder.AppendLine("Content-Part: ");
				await this.WriteContent(content).ConfigureAwait(false);
			}
		}
		
		private async System.Threading.Tasks.Task WriteStringContent(System.Net.Http.StringContent string_content) {
			if ((string_content.Headers != null)) {
				this.WriteHeaders(string_content.Headers);
			}
			// The comparison uses the current culture and ignores case, and it looks only at the
			// media type. So "application/json; charset=utf-8" matches "application/json". A
			// missing Content-Type gives null, which matches no non-null entry, so the ignored
			// marker is written.
			if (System.Linq.Enumerable.Contains(this._allowedMediaTypes, string_content.Headers?.ContentType?.MediaType, System.StringComparer.CurrentCultureIgnoreCase)) {
				string content = await string_content.ReadAsStringAsync().ConfigureAwait(false);
				this._stringBuilder.AppendLine(content);
			}
			else {
				this._stringBuilder.AppendLine("<ignored-media-type>");
			}
		}
		
		private async System.Threading.Tasks.Task WriteStreamContent(System.Net.Http.HttpContent stream_content) {
			if ((stream_content.Headers != null)) {
				this.WriteHeaders(stream_content.Headers);
			}
			// Same filter as the string writer. Any content whose media type is allowed is read as
			// text, whatever its concrete type.
			if (System.Linq.Enumerable.Contains(this._allowedMediaTypes, stream_content.Headers?.ContentType?.MediaType, System.StringComparer.CurrentCultureIgnoreCase)) {
				string content = await stream_content.ReadAsStringAsync().ConfigureAwait(false);
				this._stringBuilder.AppendLine(content);
			}
			else {
				this._stringBuilder.AppendLine("<ignored-media-type>");
			}
		}
	}
}
