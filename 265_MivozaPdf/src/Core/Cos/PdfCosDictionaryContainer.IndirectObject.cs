// Missing from the shipped part: members its callers use, written for the build.
using System.Collections.Generic;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
    // Indirect dictionaries are the objects the writer numbers and streams (GroupToken).
    partial class PdfCosDictionaryContainer : GroupToken, Mivoza.Pdf.NetStandard.ProjectScope
    {
        /// <summary>Objects reachable from a page (see ActivatorSettings.OpenFunction).</summary>
        internal Dictionary<GroupToken, bool> OpenFunction(PdfCosDictionary page) => new ActivatorSettings().OpenFunction(page);
    }
}
