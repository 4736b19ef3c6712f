// Missing from the shipped part: the base of the image pixel providers, written for the build from
// its callers and its subclasses (Render/NETStandard: GroupTree, AssistantStack, DialogManager,
// Server, QueueSet, PaneSerializer, ViewProvider). A provider reads the decoded samples of a
// PdfVisualImage row by row; a colour image gives its components (in the image's colour space,
// widened to 8 bits) followed by an opacity byte, a mask gives one coverage byte per pixel.
// The subclasses override the pixel/span readers under one of two pairs of names
// (GetPixel/GetSpan or ReadPixel/ReadSpan); the first pair hands on
// to the second, so both kinds are reached through the names ImageRenderingSurface calls.
#pragma warning disable
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Rendering.Core.PixelProviders
{
    partial class PixelProvider
    {
        /// <summary>The image whose samples are read.</summary>
        protected internal PdfVisualImage image;

        /// <summary>True when the samples are read as a mask (one byte per pixel, no opacity).</summary>
        protected internal bool isMask;

        internal PixelProvider(PdfVisualImage p0)
        {
            image = p0;
        }

        internal PdfVisualImage Image
        {
            get => image;
            set => image = value;
        }

        /// <summary>True for a mask provider (the flag a copy of the surface is made with).</summary>
        internal bool IsMask
        {
            get => isMask;
            set => isMask = value;
        }

        /// <summary>Picks the provider for the image's colour space and bit depth.</summary>
        internal static PixelProvider Create(PdfVisualImage p0, bool p1)
        {
            PixelProvider provider;
            PdfColorSpace colorSpace = p0.ColorSpace;
            if (colorSpace != null && (colorSpace.Type == PdfColorSpaceType.Icc || colorSpace.Type == PdfColorSpaceType.IccBased))
                colorSpace = (colorSpace as PdfIccColorSpace).AlternateColorSpace;
            if (p1 || p0.IsImageMask || colorSpace == null)
            {
                provider = new global::Mivoza.Pdf.Render.NetStandard.GroupTree(p0, p1 || p0.IsImageMask);
            }
            else
            {
                switch (colorSpace.Type)
                {
                    case PdfColorSpaceType.Gray:
                    case PdfColorSpaceType.CalGray:
                        provider = p0.ChromaKeyMask != null && p0.BitsPerComponent == 8
                            ? new global::Mivoza.Pdf.Render.NetStandard.DialogManager(p0)
                            : new global::Mivoza.Pdf.Render.NetStandard.GroupTree(p0, false);
                        break;
                    case PdfColorSpaceType.Indexed:
                        provider = new global::Mivoza.Pdf.Render.NetStandard.DialogManager(p0);
                        break;
                    case PdfColorSpaceType.Rgb:
                    case PdfColorSpaceType.CalRgb:
                        provider = new global::Mivoza.Pdf.Render.NetStandard.Server(p0);
                        break;
                    case PdfColorSpaceType.Cmyk:
                        provider = new global::Mivoza.Pdf.Render.NETStandard.QueueSet(p0);
                        break;
                    case PdfColorSpaceType.Separation:
                        provider = new global::Mivoza.Pdf.Render.NetStandard.PaneSerializer(p0);
                        break;
                    default:
                        provider = new global::Mivoza.Pdf.Render.NETStandard.ViewProvider(p0);
                        break;
                }
            }
            provider.isMask = p1 || p0.IsImageMask;
            return provider;
        }

        /// <summary>Reads one pixel.</summary>
        internal virtual void GetPixel(int p0, int p1, byte[] p2, int p3) => ReadPixel(p0, p1, p2, p3);

        /// <summary>Reads a span of pixels of one row.</summary>
        internal virtual void GetSpan(int p0, int p1, int p2, byte[] p3, int p4) => ReadSpan(p0, p1, p2, p3, p4);

        internal virtual void ReadPixel(int @x, int @y, byte[] @result, int @offset) { }
        internal virtual void ReadSpan(int @x, int @y, int @width, byte[] @result, int @offset) { }
    }
}
