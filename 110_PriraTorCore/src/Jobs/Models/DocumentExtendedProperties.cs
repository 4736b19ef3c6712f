/*
 * Extra per-document data: validation and profiling flags, the output states, and an output
 * manager per Guid, with a Clone that copies the collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Core.Documents.Imaging;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Documents;

namespace PriraTor.Core.Jobs.Models
{
    public class DocumentExtendedProperties : IDocumentExtendedProperties
    {
        public bool Validated { get; set; }

        public List<DocumentOutputState> OutputStates { get; set; }
        public bool ProfilingStarted { get; set; }
        public Dictionary<Guid, IOutputManager> DocumentOutputManagers { get; set; }

        public IDocumentExtendedProperties Clone()
        {
            // MemberwiseClone would share the list and dictionary, so both are replaced with new
            // copies below; the DocumentOutputState and IOutputManager objects inside remain
            // shared.
            var clone = (DocumentExtendedProperties)MemberwiseClone();
            clone.OutputStates = OutputStates?.ToList();
            clone.DocumentOutputManagers = clone.DocumentOutputManagers == null ? null : new Dictionary<Guid, IOutputManager>(clone.DocumentOutputManagers);

            return clone;
        }
    }
}
