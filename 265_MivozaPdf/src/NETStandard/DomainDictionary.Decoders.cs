// Missing from the shipped part: written for the build from its callers.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Core.Xml;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.DigitalSignatures.Asn1;
using Mivoza.Pdf.FlowDocument;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class DomainDictionary
    {
        // The reader's number and literal-string decoders: the name is shared with this font table.
        /// <summary>Parses a PDF number (integer or real) from count bytes at start.</summary>
        internal static double ParseNumber(byte[] data, int start, int count)
        {
            string s = System.Text.Encoding.ASCII.GetString(data, start, count);
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value) ? value : 0;
        }
        /// <summary>Decodes the body of a literal string (the bytes between the parentheses) to its text
        /// (the reader hands it to the PdfCosString text constructor, as the other readers do).</summary>
        internal static string DecodeLiteralString(byte[] data, int start, int count)
        {
            var result = new System.Collections.Generic.List<byte>(count);
            int end = start + count;
            for (int i = start; i < end; i++)
            {
                byte b = data[i];
                if (b == '\r')
                {
                    result.Add((byte)'\n');
                    if (i + 1 < end && data[i + 1] == '\n') i++;
                    continue;
                }
                if (b != '\\' || i + 1 >= end) { result.Add(b); continue; }
                byte c = data[++i];
                switch (c)
                {
                    case (byte)'n': result.Add((byte)'\n'); break;
                    case (byte)'r': result.Add((byte)'\r'); break;
                    case (byte)'t': result.Add((byte)'\t'); break;
                    case (byte)'b': result.Add((byte)'\b'); break;
                    case (byte)'f': result.Add((byte)'\f'); break;
                    case (byte)'\r': if (i + 1 < end && data[i + 1] == '\n') i++; break;
                    case (byte)'\n': break;
                    default:
                        if (c >= '0' && c <= '7')
                        {
                            int v = c - '0';
                            for (int k = 0; k < 2 && i + 1 < end && data[i + 1] >= '0' && data[i + 1] <= '7'; k++)
                                v = v * 8 + (data[++i] - '0');
                            result.Add((byte)v);
                        }
                        else
                        {
                            result.Add(c);
                        }
                        break;
                }
            }
            return BuilderAttribute.DecodeTextString(result.ToArray(), 0, result.Count);
        }
    }
}
