/*
 * Creates a customer service request through DOCACRRequest, whose result is XML metadata, and then
 * pulls the primary key out of that XML with GetItemID. Each stage can fail. A non-positive
 * request id returns null at once, while an empty XML result or a non-positive item id makes the
 * method log GetError's text and return null. Polling for the XML waits 100 ms between tries and
 * has no timeout.
 */
using PriraTor.PluginUtils.Common;
using System.Threading;

namespace CalneTix.Pathway
{
    internal sealed class TrimcoCreateCustomerServiceRequestCommand : ICreateCustomerServiceRequestCommand
    {
        private readonly PluginLogger _logger;
        private readonly PathwayConnector _pathway;

        public TrimcoCreateCustomerServiceRequestCommand(PathwayConnector pathway, PluginLogger logger)
        {
            _pathway = pathway;
            _logger = logger;
        }

        public CustomerServiceRequestReference? Create()
        {
            int result_id = 0;

            const string data_template = "";
            const string action = "";

            _logger.LogInfoDetail($"Calling DOCACRRequest");
            // The return value, not the result_id passed by ref, is the id used for polling.
            int resultId = _pathway.Application.DOCACRRequest(null, ref result_id, data_template, action);
            _logger.LogInfoDetail($"Exited DOCACRRequest: ResultId={resultId}");

            if (resultId <= 0)
            {
                return null;
            }

            _logger.LogInfoDetail($"Getting DOCACRRequest result: Id={resultId}");
            string xmlString;
            while (_pathway.Application.GetResult(ref resultId, out xmlString) == 0)
            {
                _logger.LogInfoDetail($"DOCACRRequest not ready. Retry in 100ms");
                Thread.Sleep(100);
            }

            // An empty result is taken as failure, and resultId is passed to GetError to fetch the
            // reason.
            if (string.IsNullOrEmpty(xmlString))
            {
                _logger.LogWarnNormal($"Get DOCACRRequest result failed. Id={resultId}");
                string error = _pathway.Application.GetError(ref resultId);
                _logger.LogWarnNormal($"Error = {error}");
                return null;
            }
            _logger.LogInfoDetail($"Customer Service Request Metadata: {xmlString}");

            _logger.LogInfoNormal("Getting Pathway Primary Key");
            // resultId now holds GetItemID's return value, so the failure branch below passes that
            // value to GetError.
            resultId = _pathway.Application.GetItemID(out string pkValue, xmlString, "Pathway Primary Key");

            if(resultId <= 0)
            {
                _logger.LogWarnNormal($"Get primary key failed. ItemID={resultId} Value={pkValue}");
                string error = _pathway.Application.GetError(ref resultId);
                _logger.LogWarnNormal($"Error = {error}");
                return null;
            }

            _logger.LogInfoNormal($"Pathway Primary Key = {pkValue}. ItemID={resultId}");

            return new CustomerServiceRequestReference(pkValue);
        }

    }
}
