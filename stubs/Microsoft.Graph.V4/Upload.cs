// Stand-in for the Microsoft Graph SDK v4 large-file upload (LargeFileUploadTask, Microsoft.Graph.Core 2.x): PUTs
// the stream in byte-range slices to the upload session's URL (no bearer token, as the session URL carries its own
// rights); the answer to the last slice is the created item.
using System.Net.Http.Headers;
using System.Text.Json;

namespace Microsoft.Graph
{
    public class UploadResult<T>
    {
        /// <summary>
        /// Only a deserialized item counts as success in this stub, whereas the SDK's UploadResult
        /// also reports success when just a Location is returned.
        /// </summary>
        public bool UploadSucceeded => ItemResponse != null;
        public T ItemResponse { get; set; }
        public Uri Location { get; set; }
    }

    public class LargeFileUploadTask<T>
    {
        private const int DEFAULT_MAX_SLICE_SIZE = 5 * 1024 * 1024;
        private readonly UploadSession _session;
        private readonly Stream _uploadStream;
        private readonly int _maxSliceSize;
        private readonly IBaseClient _client;

        /// <summary>
        /// Unlike the SDK, which throws ArgumentException for a stream that cannot read or seek,
        /// this constructor accepts any stream.
        /// </summary>
        public LargeFileUploadTask(UploadSession uploadSession, Stream uploadStream, int maxSliceSize = -1, IBaseClient baseClient = null)
        {
            _session = uploadSession;
            _uploadStream = uploadStream;
            _maxSliceSize = maxSliceSize < 0 ? DEFAULT_MAX_SLICE_SIZE : maxSliceSize;
            _client = baseClient ?? new BaseClient(null, null);
        }

        public async Task<UploadResult<T>> UploadAsync(IProgress<long> progress = null, int maxTries = 3)
        {
            var total = _uploadStream.Length;
            var offset = 0L;
            var buffer = new byte[Math.Max(1, (int)Math.Min(_maxSliceSize, Math.Max(total, 1)))];
            while (offset < total || total == 0)
            {
                _uploadStream.Position = offset;
                var length = total == 0 ? 0 : await _uploadStream.ReadAsync(buffer.AsMemory(0, (int)Math.Min(buffer.Length, total - offset))).ConfigureAwait(false);
                HttpResponseMessage response = null;
                for (var attempt = 1; ; attempt++)
                {
                    try
                    {
                        using var request = new HttpRequestMessage(HttpMethod.Put, _session.UploadUrl) { Content = new ByteArrayContent(buffer, 0, length) };
                        request.Content.Headers.ContentRange = total == 0 ? null : new ContentRangeHeaderValue(offset, offset + length - 1, total);
                        response = await _client.HttpProvider.SendAsync(request, HttpCompletionOption.ResponseContentRead, CancellationToken.None).ConfigureAwait(false);
                        break;
                    }
                    catch (ServiceException) when (attempt < maxTries)
                    {
                    }
                }
                using (response)
                {
                    // The offset moves by the bytes just sent, ignoring the next expected ranges
                    // the service returns, which the SDK follows.
                    offset += length;
                    progress?.Report(offset);
                    if (response.StatusCode is System.Net.HttpStatusCode.Created or System.Net.HttpStatusCode.OK)
                    {
                        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return new UploadResult<T> { ItemResponse = GraphJson.Deserialize<T>(body), Location = response.Headers.Location };
                    }
                }
                if (total == 0) break;
            }
            return new UploadResult<T>();
        }
    }
}
