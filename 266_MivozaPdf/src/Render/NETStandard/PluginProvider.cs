/*
 * Declares a partial class holding five internal double fields and no logic.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class PluginProvider
    {
        internal double captionHandle;

        internal double lastColor;

        internal double filterSet;

        internal double userDataCollection;
        internal double line;
    }
}
