/*
 * Plain holder of five int fields, all zero after construction, with no behavior of its own.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
namespace Mivoza.Pdf.NETStandard
{
    class ReferenceManager
    {
        internal int addressPosition;
        internal int activeWrapper;
        internal int activeSyncObject ;
        internal int previousValues;

        public ReferenceManager()
        {
        }

        internal int handlerLength;
    }
}
