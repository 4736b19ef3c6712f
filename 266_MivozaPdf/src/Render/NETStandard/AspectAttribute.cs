/*
 * Declares the fields of one part of AspectAttribute, a subclass of AspectQueue, as fourteen
 * static field sets plus a few instance fields. Each set is a string-to-int dictionary, an int
 * array and a jagged byte array, named by font family and style. Static fields are shared by every
 * instance in the process, while glyphIndices, glyphs and encodingRecords belong to each object
 * separately.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Render.NetStandard
{
    internal partial class AspectAttribute : AspectQueue
    { 
        /// <summary>
        /// Every static set follows this shape: a dictionary from string keys to int values, a
        /// widths int array, and a byte[][] whose elements are separate byte arrays that may differ
        /// in length.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> courierGlyphIndices;
        private static int[] courierWidths;
        private static byte[][] courierGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> courierBoldGlyphIndices;
        private static int[] courierBoldWidths;
        private static byte[][] courierBoldGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> courierBoldObliqueGlyphIndices;
        private static int[] courierBoldObliqueWidths;
        private static byte[][] courierBoldObliqueGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> courierObliqueGlyphIndices;
        private static int[] courierObliqueWidths;
        private static byte[][] courierObliqueGlyphs;
        /// <summary>
        /// An array of string arrays held in one static field, so all instances see the same table.
        /// </summary>
        private static string[][] aliases;

        /// <summary>
        /// Instance fields with the same shapes as the static dictionary and glyph arrays, but each
        /// object holds its own values rather than a shared set.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> glyphIndices;
        private byte[][] glyphs;
        /// <summary>
        /// Like every reference field declared here, this starts as null until something assigns
        /// it.
        /// </summary>
        private Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable[] encodingRecords;

        /// <summary>
        /// The same three-field pattern repeats for the remaining families; a family with one style
        /// has a single set.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> helveticaGlyphIndices;
        private static int[] helveticaWidths;
        private static byte[][] helveticaGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> helveticaBoldGlyphIndices;
        private static int[] helveticaBoldWidths;
        private static byte[][] helveticaBoldGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> helveticaBoldObliqueGlyphIndices;
        private static int[] helveticaBoldObliqueWidths;
        private static byte[][] helveticaBoldObliqueGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> helveticaObliqueGlyphIndices;
        private static int[] helveticaObliqueWidths;
        private static byte[][] helveticaObliqueGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> symbolGlyphIndices;
        private static int[] symbolWidths;
        private static byte[][] symbolGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> timesRomanGlyphIndices;
        private static int[] timesRomanWidths;
        private static byte[][] timesRomanGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> timesBoldGlyphIndices;
        private static int[] timesBoldWidths;
        private static byte[][] timesBoldGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> timesBoldItalicGlyphIndices;
        private static int[] timesBoldItalicWidths;
        private static byte[][] timesBoldItalicGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> timesItalicGlyphIndices;
        private static int[] timesItalicWidths;
        private static byte[][] timesItalicGlyphs;
        private static System.Collections.Generic.Dictionary<string, int> zapfDingbatsGlyphIndices;
        private static int[] zapfDingbatsWidths;
        private static byte[][] zapfDingbatsGlyphs;
    }
}
