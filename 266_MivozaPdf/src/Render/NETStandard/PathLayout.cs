/*
 * Holds version-style string constants; lastColor appends ".1" to filterSet.
 */
namespace Mivoza.Pdf.Render.NetStandard
{
    internal class PathLayout
    {
        const string shortVersion = "11.0.1";
        internal const string lastColor = filterSet + ".1";
        internal const string filterSet = "11.0.1";
    }
}
