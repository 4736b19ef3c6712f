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

        internal void SplitPath(string captionHandle)
        {
            nextNode = new AspectAttribute();
            if (captionHandle == "/Lucida Console")
            {
                nextNode.SelectFamily("/Courier");
            }
            else
            {
                nextNode.SelectFamily(captionHandle);
            }

            nextNode.QuoteSymbol = new string[256];
            UnitsPerEm = nextNode.ReduceRegistry;
            FontBBox = nextNode.DeleteDockingPane;
        }

        internal RegistryType CloneSelection
        {
            get
            {
                return RegistryType.lastColor;
            }
        }

        internal override int CleanWindow(string captionHandle)
        {
            return nextNode.CleanWindow(captionHandle);
        }

        internal override int NavigateOptions(int captionHandle)
        {
            return nextNode.NavigateOptions(captionHandle);
        }

        protected override GlyphDefinition OpenStub(int captionHandle)
        {
            AssemblyStack builder = new AssemblyStack(nextNode);
            return builder.GetGlyph(captionHandle);
        }
    }
}
