/*
 * Holds three 17-element arrays and one 256-element int array, all allocated zero-filled at
 * construction; the class has no behavior of its own.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
namespace Mivoza.Pdf.NETStandard
{
    class AssemblyLayout
    {
        internal int[] addressPosition = new int[17];
        internal short[] activeWrapper = new short[17];
        internal short[] activeSyncObject = new short[17];
        internal int[] previousValues = new int[256];

        public AssemblyLayout()
        {
        }
    }
}
