/*
 * Init-only record of one import: required import path and file paths, an Edrms flag with optional
 * document references, and the combine action and order.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Desktop.Jobs.Input

{
    internal class ImportFileDetails
    {
        public required string ImportFilePath { get; init; }
        public required string[] FilePaths { get; init; }
        public bool ImportingFromEdrms { get; init; }
        public IIntegrationDocumentReferences? DocumentReferences { get; init; }
        public CombineFileActions CombineFileAction { get; init; }
        public CombineFileOrders CombineOrder { get; init; }
    }
}
