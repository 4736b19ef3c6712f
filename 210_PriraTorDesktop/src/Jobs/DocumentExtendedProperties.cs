/*
 * Holds per-document state for the desktop job: validation and profiling flags, output states,
 * output targets keyed by Guid, and an optional overlay image. Clone makes a shallow copy but
 * gives the clone its own list and dictionary, so adding or removing entries on one leaves the
 * other alone; the output targets and the image byte array remain shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs;

internal sealed class DocumentExtendedProperties : IDocumentExtendedProperties {

    public bool Validated { get; set; }

    public List<DocumentOutputState>? OutputStates { get; set; }

    public bool ProfilingStarted { get; set; }

    public Dictionary<Guid, IOutputTarget>? DocumentOutputManagers { get; set; }

    /// <summary>
    /// The scanned image with its header/footer overlay, PNG-encoded; null for pages that were not
    /// scanned with one.
    /// </summary>
    public byte[]? OverlaidImage { get; set; }

    public IDocumentExtendedProperties Clone() {
        var clone = (DocumentExtendedProperties)MemberwiseClone();
        clone.OutputStates = OutputStates?.ToList();
        clone.DocumentOutputManagers = clone.DocumentOutputManagers == null ? null : new Dictionary<Guid, IOutputTarget>(clone.DocumentOutputManagers);
        return clone;
    }

}
