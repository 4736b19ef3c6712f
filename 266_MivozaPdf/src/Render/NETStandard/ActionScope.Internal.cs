// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ActionScope
    {
        /// <summary>
        /// Declared dynamic, so member access and calls on this value are bound at run time: a
        /// misspelled member or a mismatched argument compiles and then fails with
        /// RuntimeBinderException when that line runs.
        /// </summary>
        internal dynamic FontProgram { get; set; }
        /// <summary>
        /// These auto-properties carry no checks of their own; until a caller sets them, the
        /// numeric ones read 0 and IsEmbedded reads false.
        /// </summary>
        internal int Flags { get; set; }
        internal double ItalicAngle { get; set; }
        internal double Ascent { get; set; }
        internal double Descent { get; set; }
        internal double CapHeight { get; set; }
        internal double XHeight { get; set; }
        internal double MissingWidth { get; set; }
        internal bool IsEmbedded { get; set; }
        /// <summary>
        /// Array properties return the stored array itself, so a caller that changes an element
        /// changes it for every other reader; until set, they are null.
        /// </summary>
        internal ushort[] CodeToGlyphIndex { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute EncodingCMap { get; set; }
        internal int[] DefaultWidth { get; set; }
        internal int[] Widths { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.NetworkAttribute UnicodeCMap { get; set; }
        /// <summary>
        /// Also dynamic, so it is bound at run time in the same way as FontProgram.
        /// </summary>
        internal dynamic Horizontal { get; set; }
        internal int[] VerticalMetrics { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ActionScope
    {
        internal int UnregisterOutline(int p0) { throw new global::System.NotSupportedException("ActionScope.UnregisterOutline is not available in this build."); }
        internal void ViewBookmark(int p0, double[] p1) { throw new global::System.NotSupportedException("ActionScope.ViewBookmark is not available in this build."); }
        internal void CloneDeployment(int p0, double[] p1) { throw new global::System.NotSupportedException("ActionScope.CloneDeployment is not available in this build."); }
    }
}
