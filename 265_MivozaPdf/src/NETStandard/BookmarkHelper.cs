// Missing from the shipped part: written for the build from its callers. Writes the tokens of a
// content or file stream: numbers (each followed by a space, in invariant culture with at most
// six decimals), integers, raw command text, and device color operators.
using System.Globalization;
using System.IO;
using System.Text;

namespace Mivoza.Pdf.NETStandard
{
    internal static class BookmarkHelper
    {
        /// <summary>Writes the text as single bytes (PDF content is 8-bit).</summary>
        internal static void WriteText(Stream stream, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            byte[] bytes = Encoding.Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        internal static string FormatNumber(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                value = 0;
            string s = value.ToString("0.######", CultureInfo.InvariantCulture);
            return s == "-0" ? "0" : s;
        }

        /// <summary>Writes each number followed by a space.</summary>
        internal static void WriteNumbers(Stream stream, params double[] values)
        {
            WriteNumbers(stream, values, 0, values.Length);
        }

        internal static void WriteNumbers(Stream stream, double value)
        {
            WriteText(stream, FormatNumber(value) + " ");
        }

        internal static void WriteNumbers(Stream stream, double[] values, int count)
        {
            WriteNumbers(stream, values, 0, count);
        }

        internal static void WriteNumbers(Stream stream, double[] values, int offset, int count)
        {
            var sb = new StringBuilder();
            for (int i = offset; i < offset + count; i++)
                sb.Append(FormatNumber(values[i])).Append(' ');
            WriteText(stream, sb.ToString());
        }

        /// <summary>Writes each integer followed by a space.</summary>
        internal static void WriteIntegers(Stream stream, long[] values)
        {
            var sb = new StringBuilder();
            foreach (long v in values)
                sb.Append(v.ToString(CultureInfo.InvariantCulture)).Append(' ');
            WriteText(stream, sb.ToString());
        }

        internal static void WriteIntegers(Stream stream, int value)
        {
            WriteIntegers(stream, new long[] { value });
        }

        /// <summary>
        /// Writes color components and the device color operator that fits their count: G, RG or K
        /// for stroking, g, rg or k for filling.
        /// </summary>
        internal static void WriteDeviceColor(Stream stream, double[] values, int offset, int count, bool stroke)
        {
            WriteNumbers(stream, values, offset, count);
            string op;
            switch (count)
            {
                case 1: op = "g"; break;
                case 3: op = "rg"; break;
                case 4: op = "k"; break;
                default: op = "sc"; break;
            }
            WriteText(stream, (stroke ? op.ToUpperInvariant() : op) + "\n");
        }
    }
}
