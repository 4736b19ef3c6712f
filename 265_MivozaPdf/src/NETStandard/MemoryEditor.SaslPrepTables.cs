// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class MemoryEditor
    {
        internal static global::Mivoza.Pdf.NETStandard.MemoryEditor SelectNode(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("MemoryEditor.SelectNode is not available in this build."); }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    // SASLprep (RFC 4013 / RFC 3454) tables used for AES-256 passwords. Entries of one char are a
    // code point, two chars an inclusive range.
    partial class MemoryEditor
    {
        private static char[] R(char a, char b) => new[] { a, b };
        private static char[] C(char a) => new[] { a };
        /// <summary>A.1 unassigned code points (not enforced: the Unicode 3.2 table is not shipped).</summary>
        internal static char[][] captionHandle = new char[0][];
        /// <summary>B.1 characters mapped to nothing.</summary>
        internal static char[][] lastColor = { C('\u00AD'), C('\u034F'), C('\u1806'), R('\u180B', '\u180D'), R('\u200B', '\u200D'), C('\u2060'), R('\uFE00', '\uFE0F'), C('\uFEFF') };
        /// <summary>C.1.2 non-ASCII spaces, mapped to U+0020.</summary>
        internal static char[] syncObjectMap = { '\u00A0', '\u1680', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006', '\u2007', '\u2008', '\u2009', '\u200A', '\u200B', '\u202F', '\u205F', '\u3000' };
        /// <summary>C.2.1 ASCII controls.</summary>
        internal static char[][] childFilter = { R('\u0000', '\u001F'), C('\u007F') };
        /// <summary>C.2.2 non-ASCII controls.</summary>
        internal static char[][] windowSet = { R('\u0080', '\u009F'), C('\u06DD'), C('\u070F'), C('\u180E'), C('\u200C'), C('\u200D'), C('\u2028'), C('\u2029'), R('\u2060', '\u2063'), R('\u206A', '\u206F'), C('\uFEFF'), R('\uFFF9', '\uFFFC') };
        /// <summary>C.3 private use.</summary>
        internal static char[][] firstFilter = { R('\uE000', '\uF8FF') };
        /// <summary>C.4 non-characters.</summary>
        internal static char[][] currentCategory = { R('\uFDD0', '\uFDEF'), R('\uFFFE', '\uFFFF') };
        /// <summary>C.5 surrogate codes.</summary>
        internal static char[][] filterLength = { R('\uD800', '\uDFFF') };
        /// <summary>C.6 inappropriate for plain text.</summary>
        internal static char[][] firstManager = { R('\uFFF9', '\uFFFD') };
        /// <summary>C.7 inappropriate for canonical representation.</summary>
        internal static char[][] idList = { R('\u2FF0', '\u2FFB') };
        /// <summary>C.8 change display properties / deprecated.</summary>
        internal static char[][] previousLock = { C('\u0340'), C('\u0341'), C('\u200E'), C('\u200F'), R('\u202A', '\u202E'), R('\u206A', '\u206F') };
        /// <summary>D.1 characters with bidirectional property R or AL.</summary>
        internal static char[][] generatorID = { C('\u05BE'), C('\u05C0'), C('\u05C3'), R('\u05D0', '\u05EA'), R('\u05F0', '\u05F4'), C('\u061B'), C('\u061F'), R('\u0621', '\u063A'), R('\u0640', '\u064A'), R('\u066D', '\u066F'), R('\u0671', '\u06D5'), C('\u06DD'), R('\u06E5', '\u06E6'), R('\u06FA', '\u06FE'), R('\u0700', '\u070D'), C('\u0710'), R('\u0712', '\u072C'), R('\u0780', '\u07A5'), C('\u07B1'), C('\u200F'), C('\uFB1D'), R('\uFB1F', '\uFB28'), R('\uFB2A', '\uFB4F'), R('\uFB50', '\uFDFF'), R('\uFE70', '\uFEFC') };
        /// <summary>D.2 characters with bidirectional property L (main blocks).</summary>
        internal static char[][] nextUserData = { R('A', 'Z'), R('a', 'z'), C('\u00AA'), C('\u00B5'), C('\u00BA'), R('\u00C0', '\u00D6'), R('\u00D8', '\u00F6'), R('\u00F8', '\u0220'), R('\u0222', '\u02B8'), R('\u0386', '\u03FF'), R('\u0400', '\u0482'), R('\u048A', '\u0587'), R('\u0905', '\u0939'), R('\u0E01', '\u0E30'), R('\u1E00', '\u1FFF'), R('\u3041', '\u3096'), R('\u30A1', '\u30FA'), R('\u4E00', '\u9FA5'), R('\uAC00', '\uD7A3') };
    }
}
