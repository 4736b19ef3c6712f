// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Operators
{
    partial class PdfContentStreamOperator
    {
        /// <summary>The operator type of a keyword token: its bytes packed big-endian (e.g. "b*" is 0x622A).</summary>
        internal static global::Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType GetOperatorType(byte[] token, int length)
        {
            if (length <= 0 || length > 4) return (PdfContentStreamOperatorType)0;
            int value = 0;
            for (int i = 0; i < length; i++) value = (value << 8) | token[i];
            return (PdfContentStreamOperatorType)value;
        }
        /// <summary>The keyword of an operator type.</summary>
        internal static string GetKeyword(global::Mivoza.Pdf.Graphics.Operators.PdfContentStreamOperatorType type)
        {
            int v = (int)type;
            var sb = new global::System.Text.StringBuilder();
            while (v != 0) { sb.Insert(0, (char)(v & 0xFF)); v >>= 8; }
            return sb.ToString();
        }
    }
}
