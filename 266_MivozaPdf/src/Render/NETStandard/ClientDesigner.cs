using System;
using System.IO;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.Core.Fonts;
using Mivoza.Pdf.Services;

namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ClientDesigner : AspectQueue
    {
        private OtfFont managerSet;

        internal ClientDesigner()
        {
            childCaption = RegistryType.captionHandle;
        }

        internal OtfFont ReplaceGroup
        {
            get
            {
                return managerSet;
            }
        }

        internal override OtfEncodingRecordTable[] ShowSolution
        {
            get
            {
                if (managerSet.CmapTable == null)
                {
                    return null;
                }

                return managerSet.CmapTable.EncodingRecords;
            }
        }

        internal static bool IsSfntFontProgram(Stream stream)
        {
            long tag = PdfNumberReader.ReadUInt(stream, new byte[8]);
            if (tag != 65536 && tag != 1953784678 && tag != 1330926671 && tag != 1953658213 && tag != 1954115633)
            {
                return tag == 131072;
            }

            return true;
        }

        private void ReadMetrics()
        {
            IncreaseRegistry = managerSet.MaxpTable.NumGlyphs;
            OtfHeadTable otfHeadTable = managerSet.HeadTable;
            logMap = new BoundingBox((int)otfHeadTable.XMin, (int)otfHeadTable.YMin, (int)otfHeadTable.XMax, (int)otfHeadTable.YMax);
            currentUrl = otfHeadTable.UnitsPerEm;
            OtfHheaTable otfHheaTable = managerSet.HheaTable;
            lineToken = otfHheaTable.Ascender;
            parentOutput = otfHheaTable.Descender;
            CleanRegistry = (short)(lineToken - parentOutput + otfHheaTable.LineGap);
            OtfOS2Table otfOs2Table = managerSet.Os2Table;
            if (lineToken == 0 && parentOutput == 0 && otfOs2Table != null)
            {
                if (otfOs2Table.STypoAscender != 0 || otfOs2Table.STypoDescender != 0)
                {
                    lineToken = otfOs2Table.STypoAscender;
                    parentOutput = otfOs2Table.STypoDescender;
                    currentNode = (short)(lineToken - parentOutput + otfOs2Table.STypoLineGap);
                }
                else
                {
                    lineToken = (short)otfOs2Table.UsWinAscent;
                    parentOutput = (short)(-otfOs2Table.UsWinDescent);
                    currentNode = (short)(lineToken - parentOutput);
                }
            }

            valuesPosition = (short)otfHheaTable.AdvanceWidthMax;
            nextMessage = currentNode;
            OtfPostTable otfPostTable = managerSet.PostTable;
            if (otfPostTable != null)
            {
                userDataHandle = (short)(otfPostTable.UnderlinePosition - otfPostTable.UnderlineThickness / 2);
                nextGenerator = otfPostTable.UnderlineThickness;
            }

            AddAssistant();
        }

        protected override GlyphDefinition OpenStub(int captionHandle)
        {
            DiskConverter converter = new DiskConverter(this);
            if ((DetachGroup.TestContext & 4) != 4 && captionHandle == 0 && !DetachGroup.IncreaseConnection)
            {
                captionHandle = -1;
            }

            return converter.ListStore(captionHandle);
        }

        internal override int CleanWindow(string captionHandle)
        {
            int glyphIndex = 0;
            if (managerSet.PostTable != null)
            {
                glyphIndex = Array.IndexOf(managerSet.PostTable.GlyphNames, captionHandle);
                if (glyphIndex == -1)
                {
                    glyphIndex = 0;
                    int charCode = PdfAdobeGlyphList.LookupGlyphCode(captionHandle);
                    if (charCode != 0)
                    {
                        glyphIndex = (ushort)FormatStream(charCode);
                    }
                }
            }

            return glyphIndex;
        }
    }
}
