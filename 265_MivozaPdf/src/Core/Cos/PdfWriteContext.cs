// Missing from the shipped part: written for the build from its callers. The state of one save:
// the output stream, the security handler that encrypts strings and streams, the byte offset of
// each object (for the cross-reference table), whether only changed objects are written (an
// incremental save), and an id that tells objects whether they were already written in this
// save. The library reaches it under two sets of member names; both are here.
using System.IO;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Standards;

namespace Mivoza.Pdf.Core.Cos
{
    public class PdfWriteContext
    {
        private static int lastId;
        private long[] xrefs = new long[16];

        internal PdfWriteContext(PdfVersion version, Stream stream, PdfSecurityHandler securityHandler, bool xref)
        {
            Version = version;
            OutputStream = stream as PdfOutputStream ?? new PdfOutputStream(stream);
            SecurityHandler = securityHandler ?? new XmlFile();
            Xref = xref;
            IdNumber = System.Threading.Interlocked.Increment(ref lastId);
        }

        internal PdfVersion Version { get; }

        internal PdfOutputStream OutputStream { get; }

        internal PdfOutputStream Stream => OutputStream;

        internal PdfOutputStream DisconnectDomain => OutputStream;

        internal PdfOutputStream RemoveFunction => OutputStream;

        internal PdfSecurityHandler SecurityHandler { get; set; }

        internal PdfSecurityHandler OpenMemory => SecurityHandler;

        /// <summary>When set, objects that were loaded and not changed are not written again.</summary>
        internal bool Xref { get; set; }

        internal bool NavigateWindow => Xref;

        /// <summary>Identifies this save; objects remember it once written.</summary>
        internal int IdNumber { get; }

        internal int EnableBookmark => IdNumber;

        /// <summary>Byte offset of each written object, by object number.</summary>
        internal long[] Xrefs
        {
            get => xrefs;
            set => xrefs = value;
        }

        internal long[] RemovePlugin
        {
            get => xrefs;
            set => xrefs = value;
        }

        /// <summary>The next object number that is free in this save.</summary>
        internal long NextObjectNumber { get; set; } = 1;

        /// <summary>Makes room in the offset table for objects up to the given number.</summary>
        internal void EnsureXrefCapacity(long highestObjectNumber)
        {
            if (highestObjectNumber >= xrefs.Length)
                System.Array.Resize(ref xrefs, (int)System.Math.Max(highestObjectNumber + 1, xrefs.Length * 2));
        }

        /// <summary>The formatter (PDF/A and the like) that adds and checks objects during the save.</summary>
        internal PdfStandardFormatter StandardFormatter { get; set; }
    }
}
