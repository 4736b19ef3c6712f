/*
 * Collects flags that describe which font features a document uses and turns them into the set of
 * OpenType table tags to keep. These are the colour tables, KERN, and GSUB when any substitution
 * flag is set.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.Collections.Generic;

namespace Mivoza.Pdf.NetStandard
{
    internal class PathStack
    {
        /// <summary>
        /// Gets or sets value indicating whether font contains CPAL, COLR or SVG, CBDT and CBLC table.
        /// </summary>
        public bool RemoveFunction { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether KERN table is used.
        /// </summary>
        public bool ClearQueue { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool ConnectGroup { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool AttachXmlFile { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool IncreaseControl { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool CloneDevice { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool QuoteOutline { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool DisableEmulator { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        public bool AttachContext { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether a glyph substitution feature is used.
        /// </summary>
        internal bool TestContext { get; set; }

        /// <summary>
        /// Returns array of fonts tables used in the document.
        /// </summary>
        internal OtfTableTag[] ChangeBookmark()
        {
            // A HashSet keeps each tag once. HashSet enumeration order is not defined, so callers
            // should not rely on the order of the returned array.
            HashSet<OtfTableTag> tables = new HashSet<OtfTableTag>();

            // This one flag pulls in all five colour-related tables together: CPAL, COLR, CBLC,
            // CBDT and SVG.
            if (this.RemoveFunction)
            {
                tables.Add(OtfTableTag.Cpal);
                tables.Add(OtfTableTag.Colr);
                tables.Add(OtfTableTag.Cblc);
                tables.Add(OtfTableTag.Cbdt);
                tables.Add(OtfTableTag.Svg);
            }

            if (this.ClearQueue)
            {
                tables.Add(OtfTableTag.Kern);
            }

            // Any one of these eight flags is enough to add GSUB, and GSUB is added only once
            // however many flags are set.
            if (this.ConnectGroup || this.IncreaseControl || this.AttachXmlFile || this.CloneDevice || this.QuoteOutline
                || this.DisableEmulator || this.AttachContext || this.TestContext)
            {
                tables.Add(OtfTableTag.Gsub);
            }

            // With no flags set, the result is an empty array rather than null.
            OtfTableTag[] tablesArray = new OtfTableTag[tables.Count];
            tables.CopyTo(tablesArray, 0);
            return tablesArray;
        }
    }
}
