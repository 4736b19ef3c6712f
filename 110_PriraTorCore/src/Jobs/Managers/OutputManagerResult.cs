/*
 * Result of outputting one document: the outcome, the written file's path, page count and size,
 * integration document references, the KfiConfiguration reference, an error message, and a
 * deleted-or-redirected flag.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;

namespace PriraTor.Core.Jobs.Managers
{
    public class OutputManagerResult
    {
        public OutputManagerOutcome Outcome { get; set; }

        public OutputFileInfo OutputFile { get; set; }

        public IIntegrationDocumentReferences DocumentReferences { get; set; }

        public NamedObjectReference<KfiConfiguration> KfiReference { get; set; }

        public bool DeletedOrRedirected { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class OutputFileInfo
    {
        public string Path { get; set; }

        public int PageCount { get; set; }

        public long FileSize { get; set; }
    }
}
