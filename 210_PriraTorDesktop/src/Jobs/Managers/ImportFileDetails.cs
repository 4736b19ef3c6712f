/*
 * One import selection: the primary path, every file to import, whether they came from an
 * integration and its references, and the combine action and order.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Desktop.Jobs.Managers
{
    class ImportFileDetails
    {
        public string ImportFilePath { get; set; }
        public string[] FilePaths { get; set; }
        public bool ImportingFromEdrms { get; set; }
        public IIntegrationDocumentReferences DocumentReferences { get; set; }
        public CombineFileActions CombineFileAction { get; set; }
        public CombineFileOrders CombineOrder { get; set; }
    }
}
