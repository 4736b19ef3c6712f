// Missing from the shipped part: written for the build from its callers.
// The text extractor (ToolboxFactory.cs) chooses among these encodings by font:
// single-byte tables (WinAnsi/Standard, PDFDoc, MacRoman), two-byte Identity CMaps,
// Shift-JIS (90ms-RKSJ) and ToUnicode maps.
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>Code to text table shared by the encodings below.</summary>
    public class PackageDictionary : PdfEncoding
    {
        internal readonly Dictionary<int, string> map = new Dictionary<int, string>();

        /// <summary>A code page encoding (the code-pages provider is registered on first use).</summary>
        internal static Encoding CodePage(int codePage)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(codePage);
        }

        public PackageDictionary() { }

        internal PackageDictionary(Encoding singleByte)
        {
            byte[] b = new byte[1];
            for (int i = 0; i < 256; i++)
            {
                b[0] = (byte)i;
                string s = singleByte.GetString(b);
                if (s.Length == 1 && s[0] != '\uFFFD' && (i >= 32 || i == 9 || i == 10 || i == 13))
                    map[i] = s;
            }
        }

        internal override void AddMapping(int code, string text) => map[code] = text;

        internal override char[] GetChars(int code) => map.TryGetValue(code, out string s) ? s.ToCharArray() : null;

        internal override int GetCode(char character)
        {
            foreach (var kv in map) if (kv.Value.Length == 1 && kv.Value[0] == character) return kv.Key;
            return -1;
        }

        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count);
            for (int i = offset; i < offset + count; i++) sb.Append(map.TryGetValue(bytes[i], out string s) ? s : ((char)bytes[i]).ToString());
            return sb.ToString();
        }
    }

    /// <summary>WinAnsi / Standard encoding (code page 1252).</summary>
    public class ActivityEventArgs : PackageDictionary
    {
        public ActivityEventArgs() : base(CodePage(1252)) { }
        internal static readonly ActivityEventArgs QuoteOutline = new ActivityEventArgs();
    }

    /// <summary>PDFDocEncoding (Latin-1 with the PDF-specific 0x18-0x1F and 0x80-0xA0 rows).</summary>
    public partial class DomainStream : PackageDictionary
    {
        private static readonly string high = "\u2022\u2020\u2021\u2026\u2014\u2013\u0192\u2044\u2039\u203A\u2212\u2030\u201E\u201C\u201D\u2018\u2019\u201A\u2122\uFB01\uFB02\u0141\u0152\u0160\u0178\u017D\u0131\u0142\u0153\u0161\u017E\uFFFD\u20AC";
        public DomainStream() : base(Encoding.Latin1)
        {
            string low = "\u02D8\u02C7\u02C6\u02D9\u02DD\u02DB\u02DA\u02DC";
            for (int i = 0; i < 8; i++) map[0x18 + i] = low[i].ToString();
            for (int i = 0; i < high.Length; i++) if (high[i] != '\uFFFD') map[0x80 + i] = high[i].ToString(); else map.Remove(0x80 + i);
        }
        internal static readonly DomainStream QuoteOutline = new DomainStream();
    }

    /// <summary>MacRomanEncoding.</summary>
    public partial class EditorTree : PackageDictionary
    {
        public EditorTree() : base(CodePage(10000)) { }
        internal static readonly EditorTree QuoteOutline = new EditorTree();
    }

    /// <summary>Two-byte codes taken as Unicode values (Identity and the Uni*-UCS2/UTF16 CMaps).</summary>
    public class VectorCollection : PdfEncoding
    {
        internal override char[] GetChars(int code) => code >= 0 && code <= 0xFFFF ? new[] { (char)code } : null;
        internal override int GetCode(char character) => character;
        internal override string Decode(byte[] bytes, int offset, int count)
        {
            StringBuilder sb = new StringBuilder(count / 2);
            for (int i = offset; i + 1 < offset + count; i += 2) sb.Append((char)(bytes[i] << 8 | bytes[i + 1]));
            return sb.ToString();
        }
    }

    /// <summary>Shift-JIS (90ms-RKSJ) codes.</summary>
    public class ToolboxSettings : PackageDictionary
    {
        private static readonly Encoding sjis = CodePage(932);
        internal override char[] GetChars(int code)
        {
            char[] c = base.GetChars(code);
            if (c != null) return c;
            byte[] b = code > 0xFF ? new[] { (byte)(code >> 8), (byte)code } : new[] { (byte)code };
            return sjis.GetChars(b);
        }
    }

    /// <summary>A font's ToUnicode map, over the simple encoding it replaces.</summary>
    public partial class QueueEditor : PackageDictionary
    {
        private readonly PackageDictionary baseEncoding;
        private readonly Dictionary<int, int> codeLengths = new Dictionary<int, int>();

        internal QueueEditor(PackageDictionary baseEncoding) { this.baseEncoding = baseEncoding; }

        /// <summary>Records the byte length of a mapped code.</summary>
        internal void SetCodeLength(int code, int length) => codeLengths[code] = length;

        /// <summary>Whether the value is a known two-byte code.</summary>
        internal bool IsTwoByteCode(int code) => codeLengths.TryGetValue(code, out int l) && l == 2;

        internal override char[] GetChars(int code)
        {
            char[] c = base.GetChars(code);
            if (c == null && baseEncoding != null) c = baseEncoding.GetChars(code);
            return c;
        }
    }
}

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>Identity-H/V and the Uni* two-byte CMaps.</summary>
    public partial class ConditionToken : Mivoza.Pdf.NETStandard.VectorCollection
    {
        internal static readonly ConditionToken QuoteOutline = new ConditionToken();
    }
}
