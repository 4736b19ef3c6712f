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
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Graphics.Text;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.PdfFunctions;
using Mivoza.Pdf.Portfolios;
using Mivoza.Pdf.Spatial;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public partial class PdfFormattedTextBlock
    {
        /// <summary>
        /// Hands startIndex and length straight to CloneRange in the same order and returns its
        /// block unchanged. Range checks, the handling of a zero length, and whether the result
        /// shares data with this block are all decided by CloneRange; this alias adds no checks or
        /// adjustments of its own.
        /// </summary>
        internal PdfFormattedTextBlock DisableEmulator(int startIndex, int length) => CloneRange(startIndex, length);
    }
}
