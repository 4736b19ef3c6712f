/*
 * Named integer constants equal to the chunk type values that EditorTable.CloneAssistant compares
 * against as literals.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class RegistryInfo
    {
        internal const int captionHandle = 1229472850;
        internal const int lastColor = 1347179589;
        internal const int filterSet = 1229209940;
        internal const int  userDataCollection = 1229278788;
        internal const int line = 1951551059;
    }
}
