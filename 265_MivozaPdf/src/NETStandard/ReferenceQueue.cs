// Missing from the shipped part: written for the build from its callers. An OpenType coverage
// table (format 1 or 2), read by EmulatorStack; SaveControl gives a glyph's coverage index or -1.
using System.IO;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.NETStandard
{
    internal sealed class ReferenceQueue
    {
        private readonly EmulatorStack coverage;

        private ReferenceQueue(EmulatorStack coverage)
        {
            this.coverage = coverage;
        }

        internal static ReferenceQueue Read(Stream stream) => new ReferenceQueue(EmulatorStack.Read(stream));

        internal int SaveControl(int glyph) => coverage?.InsertToolbox(glyph) ?? -1;
    }
}
