/*
 * Holds four zero-filled integer tables, three of 17 entries and one of 256.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class DeviceDictionary
    {
        internal int[] captionHandle = new int[17];
        internal short[] lastColor = new short[17];
        internal short[] filterSet = new short[17];
        internal int[] userDataCollection = new int[256];
    }
}
