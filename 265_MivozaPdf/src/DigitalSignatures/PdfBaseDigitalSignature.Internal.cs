// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.DigitalSignatures
{
    partial class PdfBaseDigitalSignature
    {
        /// <summary>
        /// Plain long auto-properties that start at 0 and hold whatever callers assign. No member
        /// shown here reads them.
        /// </summary>
        internal long EnableBookmark { get; set; }
        internal long DisconnectDomain { get; set; }
        internal long OpenMemory { get; set; }
        /// <summary>
        /// Because this property is dynamic, members used on it are bound at run time, so a wrong
        /// member fails then rather than at compile time.
        /// </summary>
        internal dynamic Certificate { get; set; }
        internal byte[] BatchBuildIcon(global::Mivoza.Pdf.NETStandard.SolutionOptions p0) { throw new global::System.NotSupportedException("PdfBaseDigitalSignature.BatchBuildIcon is not available in this build."); }
        /// <summary>
        /// DeployDatabase starts at 0 and SortGroup starts null; both stay that way until a caller
        /// sets them.
        /// </summary>
        internal int DeployDatabase { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary SortGroup { get; set; }
        /// <summary>
        /// ContactInfo, Reason and Location start null and keep exactly the strings assigned to
        /// them.
        /// </summary>
        internal string ContactInfo { get; set; }
        internal string Reason { get; set; }
        internal string Location { get; set; }
        internal int ExtractProcess() { throw new global::System.NotSupportedException("PdfBaseDigitalSignature.ExtractProcess is not available in this build."); }
    }
}
