/*
 * Wraps a font that is built on demand from a name and forwards glyph lookups, encoding tables and
 * glyph names to it. SplitPath must run first, since every forwarding member reads nextNode, which
 * stays null until then. Glyph outlines are made per request by handing that same font to a new
 * AssemblyStack.
 */
using System;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core.Fonts;

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ActivitySettings : AspectQueue
    {
        AspectAttribute nextNode;

        public ActivitySettings()
        {
        }

        internal override OtfEncodingRecordTable[] ShowSolution => nextNode.ShowSolution;

        internal override string[] QuoteSymbol { get => nextNode.QuoteSymbol; set => nextNode.QuoteSymbol = value; }

        internal void SplitPath(string fontName)
        {
            // Each call replaces the wrapped font, so earlier glyph-name and encoding state is
            // discarded.
            nextNode = new AspectAttribute();
            // Only this one name is mapped to "/Courier"; every other name is passed through
            // unchanged.
            if (fontName == "/Lucida Console")
            {
                nextNode.SelectFamily("/Courier");
            }
            else
            {
                nextNode.SelectFamily(fontName);
            }

            // Starts with 256 empty slots, one per single-byte code.
            nextNode.QuoteSymbol = new string[256];
            // Metrics are copied once here, so they do not follow later changes to nextNode.
            UnitsPerEm = nextNode.ReduceRegistry;
            FontBBox = nextNode.DeleteDockingPane;
        }

        /// <summary>
        /// Always reports the same registry type, whatever font was selected.
        /// </summary>
        internal RegistryType CloneSelection
        {
            get
            {
                return RegistryType.lastColor;
            }
        }

        internal override int CleanWindow(string glyphName)
        {
            return nextNode.CleanWindow(glyphName);
        }

        internal override int NavigateOptions(int charCode)
        {
            return nextNode.NavigateOptions(charCode);
        }

        protected override GlyphDefinition OpenStub(int charCode)
        {
            // A new builder is created for each glyph and reads the shared nextNode.
            AssemblyStack builder = new AssemblyStack(nextNode);
            return builder.GetGlyph(charCode);
        }
    }
}
