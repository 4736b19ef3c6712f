/*
 * Plain state holder: a 4-element bool array, two 4-element int arrays and five int fields, all
 * false or zero after construction, with no methods.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
namespace Mivoza.Pdf.NETStandard
{
    class ImageSite
    {
        internal bool[] addressPosition = new bool[4];
        internal int[] activeSyncObject = new int[4];
        internal int[] previousValues = new int[4];
        internal int activeWrapper;
        internal int handlerLength;
        internal int outputCache;
        internal int nextColor;
        internal int optionsList;

        public ImageSite()
        {
        }
    }
}
