/*
 * Creates InvoiceTotalValueFromOtherFields retrievers that are all bound to one field context. The
 * factory holds the logger, context, field and regex helper given at construction. Every call to
 * Create returns a new retriever that shares those same objects.
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery;
using PriraTor.Discovery.Abstractions;
using PriraTor.Kfis.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery
{
    internal sealed class InvoiceTotalValueFromOtherFieldsFactory : IAssociatedInvoiceTotalValueRetrieverFactory
    {
        private readonly ILogger _logger;
        private readonly IKfiContext _kfiContext;
        private readonly KfiFieldConfiguration _currentField;
        private readonly RegexUtil _regexUtil;

        public InvoiceTotalValueFromOtherFieldsFactory(ILogger logger, IKfiContext kfi_context, KfiFieldConfiguration field, RegexUtil regex_util)
        {
            _logger = logger;
            _kfiContext = kfi_context;
            _currentField = field;
            _regexUtil = regex_util;
        }
        public IAssociatedInvoiceTotalValueRetriever Create()
        {
            return new InvoiceTotalValueFromOtherFields(_logger, _kfiContext, _currentField, _regexUtil);
        }
    }
}
