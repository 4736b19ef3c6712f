// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AspectQueue
    {
        /// <summary>
        /// LoadMenuItem and SelectActivity are plain auto-properties: each keeps the last value
        /// assigned, with no checks or conversion.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NetStandard.RegistryType LoadMenuItem { get; set; }
        internal global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable SelectActivity { get; set; }
        /// <summary>
        /// Virtual, so a derived class may change how the string array is stored or produced; the
        /// base version just keeps what is assigned.
        /// </summary>
        internal virtual string[] QuoteSymbol { get; set; }
        /// <summary>
        /// Always throws NotSupportedException with a message naming the member, and its int
        /// argument is never read.
        /// </summary>
        internal dynamic FormatStream(int p0) { throw new global::System.NotSupportedException("AspectQueue.FormatStream is not available in this build."); }
        internal void AddAssistant() { throw new global::System.NotSupportedException("AspectQueue.AddAssistant is not available in this build."); }
        /// <summary>
        /// Read-only and virtual. The base getter always throws NotSupportedException, so a table
        /// array can come only from an override.
        /// </summary>
        internal virtual global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable[] ShowSolution { get { throw new global::System.NotSupportedException(); } }
        /// <summary>
        /// NavigateOptions, OpenStub and CleanWindow throw NotSupportedException in this class.
        /// Because they are virtual, a caller gets a result only when a derived class overrides
        /// them.
        /// </summary>
        internal virtual int NavigateOptions(int charCode) { throw new global::System.NotSupportedException("AspectQueue.NavigateOptions is not available in this build."); }
        protected virtual global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDefinition OpenStub(int charCode) { throw new global::System.NotSupportedException("AspectQueue.OpenStub is not available in this build."); }
        internal virtual int CleanWindow(string glyphName) { throw new global::System.NotSupportedException("AspectQueue.CleanWindow is not available in this build."); }
    }
}
