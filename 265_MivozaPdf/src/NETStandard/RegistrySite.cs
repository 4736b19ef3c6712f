/*
 * Converts points and rectangles between a page's standard PDF coordinates and a visual system
 * that accounts for the visible box and the page rotation, and prepares resource dictionaries for
 * output. Point conversions use the page's CropBox, or MediaBox when no CropBox is set, and each
 * rotation case of ToStandardPoint inverts the matching case of ToVisualPoint. The rectangle
 * methods convert two corners and then reorder them. WriteFontPrograms walks a resource dictionary
 * and the Form XObjects under it to embed OpenType font programs, MergeResources combines two
 * resource dictionaries, and GetInheritedValue and GetVisibleBox read values inherited through a
 * page tree's Parent chain.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;
    using System.Collections.Generic;
    using Mivoza.Pdf;
    using Mivoza.Pdf.Core;
    using Mivoza.Pdf.Core.Cos;
    using Mivoza.Pdf.Core.Filters;
    using Mivoza.Pdf.Graphics;
    using Mivoza.Pdf.Graphics.Fonts.Otf;

    internal class RegistrySite
    {
        #region  Internal Methods

        internal static PdfPoint ToVisualPoint(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle rect = page.CropBox;

            if (rect == null)
            {
                rect = page.MediaBox;
            }

            // A new point is built from the input's captionHandle and lastColor. The void overload
            // overwrites those two fields on it, and that new point is returned.
            PdfPoint panelHandle = new PdfPoint(point.captionHandle, point.lastColor);

            ToVisualPoint(panelHandle, rect.LLX, rect.LLY, rect.URX, rect.URY, page.Rotation);

            return panelHandle;
        }

        internal static void ToVisualPoint(PdfPoint point, double left, double bottom, double right, double top, int rotation)
        {
            double temp_a = 0;
            double temp_b = 0;

            // Rotation 0 measures x from the box's left edge and y down from its top, and the 90
            // and 270 cases swap the axes; for example, at 90 in box 0,0,612,792 the point
            // (100,700) becomes (700,100). Any rotation not listed, such as 45 or 360, sets both
            // coordinates to 0.
            switch (rotation)
            {
                case 0:
                    temp_a = point.captionHandle - left;
                    temp_b = top - point.lastColor;
                    break;

                case 90:
                case -270:
                    temp_a = point.lastColor - bottom;
                    temp_b = point.captionHandle - left;
                    break;

                case 180:
                case -180:
                    temp_a = right - point.captionHandle;
                    temp_b = point.lastColor - bottom;
                    break;

                case 270:
                case -90:
                    temp_a = top - point.lastColor;
                    temp_b = right - point.captionHandle;
                    break;
            }

            point.captionHandle = temp_a;
            point.lastColor = temp_b;
        }

        internal static PdfPoint ToStandardPoint(PdfPoint point, PdfPage page)
        {
            // This makes the same CropBox-then-MediaBox choice as the visual conversion, which
            // keeps the two directions consistent.
            PdfStandardRectangle rect = page.CropBox;

            if (rect == null)
            {
                rect = page.MediaBox;
            }

            double minX = rect.LLX;
            double minY = rect.LLY;
            double maxX = rect.URX;
            double maxY = rect.URY;
            int rotate = page.Rotation;

            return ToStandardPoint(point, minX, minY, maxX, maxY, rotate);
        }

        /// <summary>
        /// Exact inverse of the void ToVisualPoint for each rotation. At rotation 0, (100,92) in
        /// box 0,0,612,792 maps back to (100,700). Unlisted rotations return (0,0).
        /// </summary>
        internal static PdfPoint ToStandardPoint(PdfPoint point, double left, double bottom, double right, double top, int rotation)
        {
            double dx = 0;
            double dy = 0;

            switch (rotation)
            {
                case 0:
                    dx = left + point.X;
                    dy = top - point.Y;
                    break;

                case 90:
                case -270:
                    dx = left + point.Y;
                    dy = bottom + point.X;
                    break;

                case 180:
                case -180:
                    dx = right - point.X;
                    dy = bottom + point.Y;
                    break;

                case 270:
                case -90:
                    dx = right - point.Y;
                    dy = top - point.X;
                    break;
            }

            return new PdfPoint(dx, dy);
        }

        internal static PdfVisualRectangle ToVisualRectangle(PdfStandardRectangle rectangle, PdfPage page)
        {
            PdfPoint ll = ToVisualPoint(rectangle.LL, page);
            PdfPoint ur = ToVisualPoint(rectangle.UR, page);

            // Rotation can put the converted LL corner on any side of UR, so the top-left is taken
            // with Min and the size with Abs. Example: rotation 0, box 0,0,612,792 and corners
            // (100,100) and (200,300) give x 100, y 492, width 100 and height 200.
            double x = Math.Min(ll.X, ur.X);
            double y = Math.Min(ll.Y, ur.Y);

            double width = Math.Abs(ur.X - ll.X);
            double height = Math.Abs(ur.Y - ll.Y);

            return new PdfVisualRectangle(x, y, width, height);
        }

        internal static PdfStandardRectangle ToStandardRectangle(PdfVisualRectangle rectangle, PdfPage page)
        {
            PdfPoint ll = ToStandardPoint(new PdfPoint(rectangle.Left, rectangle.Top), page);
            PdfPoint ur = ToStandardPoint(new PdfPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height), page);

            // Min and Max restore lower-left and upper-right order; the visual rectangle from the
            // example above converts back to 100,100,200,300.
            return new PdfStandardRectangle(Math.Min(ll.X, ur.X), Math.Min(ll.Y, ur.Y), Math.Max(ll.X, ur.X), Math.Max(ll.Y, ur.Y));
        }

        internal static void WriteFontPrograms(PdfCosDictionary resources, Dictionary<PdfCosDictionary, PdfCosDictionary> visited)
        {
            // The dictionary is recorded before any work, so resources reached again through
            // nested forms are not processed twice and the recursion ends.
            if (visited.ContainsKey(resources))
            {
                return;
            }

            visited[resources] = resources; // нужно сначала внести в список

            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;

            if (fonts != null)
            {
                foreach (string s in fonts.Keys)
                {
                    PdfCosName fontName = PdfNames.GetMatchingName(s);
                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;

                    if (font != null)
                    {
                        // Only fonts carrying a StoreSet under ConfigDesigner.filterSet are
                        // rewritten, and their OtfFont is taken from its FindDisk.
                        StoreSet rev = font[ConfigDesigner.filterSet] as StoreSet;

                        if (rev != null)
                        {
                            OtfFont otfF = rev.FindDisk as OtfFont;
                            string encoding = font.EnableReference("/Encoding", "");

                            if (encoding == "/Identity-H")
                            {
                                // Identity-H fonts get a /ToUnicode entry built by the font's
                                // BuildView.
                                font["/ToUnicode"] = otfF.BuildView();
                            }

                            if (otfF.CloneDevice == true)
                            {
                                PdfBlockStream meta_stream = new PdfBlockStream();

                                // meta_stream is passed to OpenDirectory and, if it comes back
                                // non-empty, is stored below as the CIDSet.
                                PdfBlockStream fontStream = otfF.OpenDirectory(meta_stream);
                                bool isSubset = otfF.ChangeBookmark;
                                string baseFont = font.EnableReference("/BaseFont", "");

                                if (isSubset == false)
                                {
                                    // For a font that is not a subset, Substring(8) drops the
                                    // leading slash, a six-letter subset tag and the plus, so
                                    // "/ABCDEF+Arial" becomes "/Arial".
                                    if (baseFont.IndexOf("+") != -1)
                                    {
                                        baseFont = "/" + baseFont.Substring(8);
                                        font[PdfNames.BaseFont] = new PdfCosName(baseFont);
                                    }
                                }

                                PdfCosDictionary fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;

                                // Type0 fonts keep the descriptor on their first descendant. The
                                // descriptor is read from that descendant dictionary.
                                if (fontDescriptor == null)
                                {
                                    PdfCosArray fonts2 = font[PdfNames.DescendantFonts] as PdfCosArray;

                                    if (fonts2 != null)
                                    {
                                        PdfCosDictionary descendant = fonts2[0] as PdfCosDictionary;

                                        if (descendant != null)
                                        {
                                            fontDescriptor = descendant[PdfNames.FontDescriptor] as PdfCosDictionary;
                                        }
                                    }
                                }

                                if (fontDescriptor != null)
                                {
                                    // FontName receives the same, possibly shortened, name as the
                                    // font's BaseFont, so the descriptor and the font dictionary
                                    // agree.
                                    fontDescriptor[PdfNames.FontName] = new PdfCosName(baseFont);

                                    PdfCosStream FontFileCosStream = new PdfCosStream();
                                    // The program is stored as FontFile2 with a FlateDecode
                                    // filter. Length1 records the length of fontStream itself,
                                    // since PDF uses Length1 for the decoded size of a TrueType
                                    // program.
                                    FontFileCosStream.InternalStream = Filter.RemoveFunction(fontStream);
                                    FontFileCosStream[PdfNames.Filter] = PdfNames.FlateDecode;
                                    FontFileCosStream[PdfNames.Length1] = new PdfCosNumber(fontStream.Length);

                                    fontDescriptor[PdfNames.FontFile2] = FontFileCosStream;

                                    if (meta_stream.Length > 0)
                                    {
                                        PdfCosStream cidset_stream = new PdfCosStream();
                                        cidset_stream.InternalStream = Filter.RemoveFunction(meta_stream);
                                        cidset_stream[PdfNames.Filter] = PdfNames.FlateDecode;
                                        fontDescriptor[PdfNames.CIDSet] = cidset_stream;
                                    }
                                }

                                // The filterSet entry is set to null only after the program has
                                // been written, and only for fonts where CloneDevice is true.
                                font[ConfigDesigner.filterSet] = null;
                            }
                        }
                    }
                }
            }

            // Fonts used inside Form XObjects live in each form's own Resources, so those are
            // processed recursively; image XObjects and forms without Resources are skipped.
            PdfCosDictionary subLevel = resources[PdfNames.XObject] as PdfCosDictionary;

            if (subLevel != null)
            {
                string[] keys = subLevel.Keys;
                PdfCosName resName = null;

                for (int i = 0; i < keys.Length; i++)
                {
                    resName = PdfNames.GetMatchingName(keys[i]);
                    PdfCosDictionary streamDictionary = subLevel[resName] as PdfCosDictionary;

                    if (streamDictionary != null)
                    {
                        if (streamDictionary.EnableReference("/Subtype", "") == "/Form")
                        {
                            PdfCosDictionary fontLevel = streamDictionary[PdfNames.Resources] as PdfCosDictionary;

                            if (fontLevel != null)
                            {
                                WriteFontPrograms(fontLevel, visited);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary in which each of the seven categories is filled from first and
        /// then from second, so a name present in both ends up with second's value. Either argument
        /// may be null. ProcSet is always set to the fixed four-name array.
        /// </summary>
        internal static PdfCosDictionary MergeResources(PdfCosDictionary first, PdfCosDictionary second)
        {
            PdfCosDictionary resources = new PdfCosDictionary();

            MergeResources("/Font", resources, first);
            MergeResources("/XObject", resources, first);
            MergeResources("/ExtGState", resources, first);
            MergeResources("/Shading", resources, first);
            MergeResources("/Pattern", resources, first);
            MergeResources("/Properties", resources, first);
            MergeResources("/ColorSpace", resources, first);

            MergeResources("/Font", resources, second);
            MergeResources("/XObject", resources, second);
            MergeResources("/ExtGState", resources, second);
            MergeResources("/Shading", resources, second);
            MergeResources("/Pattern", resources, second);
            MergeResources("/Properties", resources, second);
            MergeResources("/ColorSpace", resources, second);

            PdfCosArray procset = new PdfCosArray();
            procset.Add(new PdfCosName("/Pdf"));
            procset.Add(new PdfCosName("/Text"));
            procset.Add(new PdfCosName("/ImageB"));
            procset.Add(new PdfCosName("/ImageC"));
            resources["/ProcSet"] = procset;

            return resources;
        }

        #endregion  Internal Methods

        #region Private Methods

        private static void MergeResources(string key, PdfCosDictionary target, PdfCosDictionary source)
        {
            // Nothing is created in target when source is null or lacks the category.
            if ((source == null) || (source[key] == null))
            {
                return;
            }

            PdfCosName mname = PdfNames.GetMatchingName(key);
            PdfCosDictionary mdict = target[mname] as PdfCosDictionary;
            // The category dictionary is created on first use and reused by later calls, which is
            // how the second source adds to the first instead of replacing it. If source's entry
            // is not a dictionary, an empty category is still left in target.
            if (mdict == null)
            {
                mdict = new PdfCosDictionary();
                target[key] = mdict;
            }

            source = source[mname] as PdfCosDictionary;

            if (source != null)
            {
                foreach (string s in source.Keys)
                {
                    mdict[s] = source[s];
                }
            }
        }

        /// <summary>
        /// Returns node's own value for key, otherwise the first value found while walking up
        /// Parent links, or null. A dictionary that is its own Parent ends the walk with null.
        /// </summary>
        internal static PdfCosObject GetInheritedValue(PdfCosDictionary node, PdfCosName key)
        {
            PdfCosDictionary dict = null;
            PdfCosObject obj = node[key];

            if (obj == null)
            {
                dict = node[PdfNames.Parent] as PdfCosDictionary;

                while (dict != null)
                {
                    obj = dict[key];

                    if (obj != null)
                    {
                        break;
                    }

                    // это в случае коряво построенной иерархии страниц, то что присылается, в такую иерархию может не попасть и выходить не будет
                    PdfCosDictionary dict2 = dict[PdfNames.Parent] as PdfCosDictionary;

                    if (dict2 == dict)
                    {
                        obj = null;
                        break;
                    }

                    dict = dict2;
                }
            }

            return obj;
        }

        internal static PdfCosArray GetVisibleBox(PdfCosDictionary page)
        {
            // CropBox is preferred and MediaBox is the fallback, and either may be inherited from
            // an ancestor; the result is null when neither is an array.
            PdfCosArray visibleBoxCosArray = GetInheritedValue(page, PdfNames.CropBox) as PdfCosArray;

            if (visibleBoxCosArray == null)
            {
                visibleBoxCosArray = GetInheritedValue(page, PdfNames.MediaBox) as PdfCosArray;
            }

            return visibleBoxCosArray;
        }

        #endregion Private Methods
    }
}
