/*
 * Holds five integer fields and three four-element arrays, one of bools and two of integers, all
 * starting as zero or false.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class NetworkProvider
    {
        internal int lastColor;
        internal int line;
        internal int childWindow;
        internal int lineDisposed;
        internal int syncObjectMap;
        internal bool[] captionHandle = new bool[4];
        internal int[] filterSet = new int[4];
        internal int[] userDataCollection = new int[4];
    }
}
