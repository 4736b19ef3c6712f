/*
 * Scales an upload request timeout with size: 25 seconds per whole megabyte, never below 60
 * seconds. For example, 5,242,880 bytes is 5 MB, giving 125,000 ms, while 2 MB gives 50,000 ms,
 * which is raised to 60,000.
 */
using System;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

static class FileUploadHelper {
	private const int MINIMUM_REQUEST_TIMEOUT = 60000;
	private const int TIMEOUT_PER_MEGABYTE = 25000;

	public static TimeSpan CalculateRequestTimeout(long content_length) {
		return TimeSpan.FromMilliseconds(CalculateRequestTimeoutInternal(content_length));
	}

	private static double CalculateRequestTimeoutInternal(long content_length) {
		if (content_length == 0) {
			return MINIMUM_REQUEST_TIMEOUT;
		}

		var megabytes = (long)(content_length / 1048576.0);
		var estimated_timeout = Math.Max((double)(megabytes * TIMEOUT_PER_MEGABYTE), MINIMUM_REQUEST_TIMEOUT);

		return Math.Round(estimated_timeout / 1000, 0) * 1000;
	}
}
