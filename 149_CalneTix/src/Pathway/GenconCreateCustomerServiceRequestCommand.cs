/*
 * Creates a Pathway customer service request through the application's CreateACRRequest call. It
 * waits for the asynchronous result by polling GetResult every 100 ms until it reports ready. An
 * empty key counts as failure: the error text from GetError is logged and null is returned.
 * PathwayConnector uses this command when the connection was made with the Gencon driver flag.
 */
using PriraTor.PluginUtils.Common;
using System.Threading;

namespace CalneTix.Pathway
{
    internal class GenconCreateCustomerServiceRequestCommand : ICreateCustomerServiceRequestCommand
    {
        private readonly PluginLogger _logger;
        private readonly PathwayConnector _pathway;

        public GenconCreateCustomerServiceRequestCommand(PathwayConnector pathway, PluginLogger logger)
        {
            _pathway = pathway;
            _logger = logger;
        }

        public CustomerServiceRequestReference? Create()
        {
            _logger.LogInfoDetail($"Calling CreateACRRequest");
            int resultId = _pathway.Application.CreateACRRequest(true, null, null, null, null, null, null);
            _logger.LogInfoDetail($"Exited CreateACRRequest: ResultId={resultId}");

            // A non-positive id means no result can be fetched, so null is returned without
            // polling.
            if (resultId <= 0)
            {
                return null;
            }

            // Wait for CreateACRRequest to return a reference to the newly created request.
            string pkValue;
            // There is no timeout. The loop ends only when GetResult returns non-zero, and until
            // then it blocks the calling thread.
            while (_pathway.Application.GetResult(ref resultId, out pkValue) == 0)
            {
                _logger.LogInfoDetail($"CreateACRRequest result not ready. Retry in 100ms");
                Thread.Sleep(100);
            }

            if (string.IsNullOrEmpty(pkValue))
            {
                _logger.LogWarnNormal($"Get CreateACRRequest result failed. Id={resultId}");
                string error = _pathway.Application.GetError(ref resultId);
                _logger.LogWarnNormal($"Error = {error}");
                return null;
            }
            _logger.LogInfoNormal($"Pathway Primary Key = {pkValue}");

            return new CustomerServiceRequestReference(pkValue);
        }

    }
}
