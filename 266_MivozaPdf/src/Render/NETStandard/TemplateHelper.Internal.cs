// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class TemplateHelper
    {
        /// <summary>
        /// InsertStream, CleanBuilder and DisableAspect throw NotSupportedException for any index,
        /// so no range check on the int argument is ever reached.
        /// </summary>
        internal dynamic InsertStream(int p0) { throw new global::System.NotSupportedException("TemplateHelper.InsertStream is not available in this build."); }
        /// <summary>
        /// ReduceRegistry is a plain double and is 0 until set.
        /// </summary>
        internal double ReduceRegistry { get; set; }
        internal byte[] CleanBuilder(int p0) { throw new global::System.NotSupportedException("TemplateHelper.CleanBuilder is not available in this build."); }
        internal dynamic DisableAspect(int p0) { throw new global::System.NotSupportedException("TemplateHelper.DisableAspect is not available in this build."); }
        /// <summary>
        /// BatchBuildStream is static and, like SplitPath, throws NotSupportedException without
        /// touching the stream, so the stream's position and contents are left as they were.
        /// </summary>
        internal static bool BatchBuildStream(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("TemplateHelper.BatchBuildStream is not available in this build."); }
        internal void SplitPath(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("TemplateHelper.SplitPath is not available in this build."); }
    }
}
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class TemplateHelper
    {
        /// <summary>
        /// QuoteSymbol is null until set. Callers get the array instance itself, not a copy.
        /// </summary>
        internal string[] QuoteSymbol { get; set; }
    }
}
