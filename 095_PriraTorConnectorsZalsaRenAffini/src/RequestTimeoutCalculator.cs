/*
 * Scales a timeout with content length at 25 seconds per mebibyte, and never returns less than the
 * given minimum.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    internal class RequestTimeoutCalculator
    {
        private const int TIMEOUT_PER_MEGABYTE = 25000;
        private readonly TimeSpan _minimumTimeout;
        private readonly long _contentLength;

        public RequestTimeoutCalculator(TimeSpan minimum_timeout, long content_length)
        {
            // Negative lengths are rejected here, so Calculate only ever sees zero or more.
            if (content_length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(content_length));
            }

            _minimumTimeout = minimum_timeout;
            _contentLength = content_length;
        }

        public TimeSpan Calculate()
        {
            if (_contentLength == 0)
            {
                return _minimumTimeout;
            }

            //Calculate the timeout based on the assumption the site will transfer at 1MB per 25 seconds
            TimeSpan timeout = TimeSpan.FromMilliseconds((Convert.ToInt64(_contentLength / 1048576.0)) * TIMEOUT_PER_MEGABYTE);

            // The mebibyte count is rounded to a whole number first, so 3 MiB gives 75 s, while
            // 0.4 MiB rounds to 0 and the minimum is returned.
            return timeout > _minimumTimeout ? timeout : _minimumTimeout;
        }
    }
}
