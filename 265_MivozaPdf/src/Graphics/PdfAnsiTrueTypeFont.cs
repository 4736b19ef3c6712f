using System;
using System.IO;

using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// PdfAnsiTrueTypeFont represents a PdfTrueTypeFont embedded into Pdf document. 
    /// This class does not support Unicode encoded text and is provided to ensure backward compatibility with older versions of Mivoza.Pdf™.
    /// PdfAnsiTrueTypeFont is similar to PdfFont but allow to set additional font properties like font name, font metrics and font encoding.
    /// PdfAnsiTrueTypeFont supports text with ANSI encoding (Windows-1252).
    /// </summary>
    public class PdfAnsiTrueTypeFont : PdfTrueTypeFont
    {
        /// <summary>
        /// For internal usage.
        /// </summary>
        /// <param name="font">For internal usage.</param>
        /// <param name="embed">For internal usage.</param>
        internal PdfAnsiTrueTypeFont( PdfCosDictionary font, bool embed )
            : base( font, embed )
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfAnsiTrueTypeFont class.
        /// </summary>
        /// <param name="path">Path to pfm, pfb, otf, ttf files</param>
        /// <param name="size">Font size</param>
        /// <param name="embed">Shows whether to embed full font.</param>
        public PdfAnsiTrueTypeFont( string path, double size, bool embed )
            : this( path, 0, size, embed )
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfAnsiTrueTypeFont class.
        /// </summary>
        /// <param name="path">Path to pfm, pfb, otf, ttf files</param>
        /// <param name="index">Index of a font within TrueType collection file (ttc).</param>
        /// <param name="size">Font size</param>
        /// <param name="embed">Shows whether to embed full font.</param>
        public PdfAnsiTrueTypeFont( string path, int index, double size, bool embed )
            : base( path, index, size, embed, false, new ViewLoader() )
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfAnsiTrueTypeFont class.
        /// </summary>
        /// <param name="stream">A Stream that contains the data for pfm, pfb, otf, ttf.</param>
        /// <param name="size">Font size</param>
        /// <param name="embed">Shows whether to embed full font.</param>
        public PdfAnsiTrueTypeFont( Stream stream, double size, bool embed )
            : this( stream, 0, size, embed )
        {
        }

        /// <summary>
        /// Initializes a new instance of the PdfAnsiTrueTypeFont class.
        /// </summary>
        /// <param name="stream">A Stream that contains the data for pfm, pfb, otf, ttf.</param>
        /// <param name="index">Index of a font within TrueType collection file (ttc).</param>
        /// <param name="size">Font size</param>
        /// <param name="embed">Shows whether to embed full font.</param>
        public PdfAnsiTrueTypeFont( Stream stream, int index, double size, bool embed )
            : base( stream, index, size, embed, false, new ViewLoader() )
        {
        }

        /// <summary>
        /// For internal usage.
        /// </summary>
        /// <param name="font">For internal usage.</param>
        public PdfAnsiTrueTypeFont( PdfAnsiTrueTypeFont font )
            : base( font )
        {
        }

        /// <summary>
        /// For internal usage.
        /// </summary>
        /// <param name="font">For internal usage.</param>
        /// <param name="size">For internal usage.</param>
        public PdfAnsiTrueTypeFont( PdfAnsiTrueTypeFont font, double size )
            : this( font )
        {
            // The size is applied after the copy constructor has run, so the copy's own size
            // replaces the one taken from the source font.
            this.Size = size;
        }
    }
}
