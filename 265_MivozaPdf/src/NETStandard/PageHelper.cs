/*
 * Converts between standard PDF page coordinates and visual ones, whose origin is the top-left of
 * the page box with Y pointing down, undoing the page rotation. The box is the CropBox, falling
 * back to the MediaBox, and the rectangle conversions are built on the point conversions.
 * EmbedFonts walks a resources dictionary and its nested form XObjects, writing rebuilt OTF font
 * programs, ToUnicode maps and CIDSets into font dictionaries; a shared visited map and a version
 * stamp keep it from repeating work. MergeResources unions two resources dictionaries category by
 * category, and GetInheritedValue and GetPageBox resolve attributes through the page tree's Parent
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Fonts;
using Mivoza.Pdf.Core.Security;

namespace Mivoza.Pdf.NETStandard
{
    internal class PageHelper
    {
        /// <summary>
        /// The point is copied first, so the in-place conversion below leaves the caller's point
        /// unchanged.
        /// </summary>
        internal static PdfPoint ToVisualPoint(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle pageBox = page.CropBox;

            if (pageBox == null)
            {
                pageBox = page.MediaBox;
            }

            PdfPoint visualPoint = new PdfPoint(point.X, point.Y);

            ToVisualPoint(visualPoint, pageBox.LLX, pageBox.LLY, pageBox.URX, pageBox.URY, page.Rotation);

            return visualPoint;
        }

        /// <summary>
        /// Rewrites point in place. For rotation 0, x = X - llx and y = ury - Y, so with box 0 0
        /// 612 792 the point (100,700) becomes (100,92). Each negative rotation uses the same
        /// formulas as its positive equivalent: -270 as 90, -180 as 180 and -90 as 270. Any other
        /// value, such as 360 or 45, matches no case and sets the point to (0,0).
        /// </summary>
        internal static void ToVisualPoint(PdfPoint point, double llx, double lly, double urx, double ury, int rotation)
        {
            double x = 0;
            double y = 0;

            switch (rotation)
            {
                case -270: // Clockwise 90
                    {
                        x = point.Y - lly;
                        y = point.X - llx;
                        break;
                    }
                case -180: // Clockwise 180
                    {
                        x = urx - point.X;
                        y = point.Y - lly;
                        break;
                    }
                case -90: // Clockwise 270
                    {
                        x = ury - point.Y;
                        y = urx - point.X;
                        break;
                    }
                case 0:
                    {
                        x = point.X - llx;
                        y = ury - point.Y;
                        break;
                    }
                case 90:
                    {
                        // Rotation 90 swaps the axes: with box 0 0 612 792, (100,700) becomes
                        // (700,100).
                        x = point.Y - lly;
                        y = point.X - llx;
                        break;
                    }
                case 180:
                    {
                        x = urx - point.X;
                        y = point.Y - lly;
                        break;
                    }
                case 270:
                    {
                        x = ury - point.Y;
                        y = urx - point.X;
                        break;
                    }
            }

            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Picks the box the same way as ToVisualPoint. The overload below does the work and
        /// returns a new point.
        /// </summary>
        internal static PdfPoint ToStandardPoint(PdfPoint point, PdfPage page)
        {
            PdfStandardRectangle pageBox = page.CropBox;

            if (pageBox == null)
            {
                pageBox = page.MediaBox;
            }

            double llx = pageBox.LLX;
            double lly = pageBox.LLY;
            double urx = pageBox.URX;
            double ury = pageBox.URY;
            int rotation = page.Rotation;

            return ToStandardPoint(point, llx, lly, urx, ury, rotation);
        }

        /// <summary>
        /// Undoes ToVisualPoint for each listed rotation, so feeding its output back gives the
        /// original point; for rotation 0 and box 0 0 612 792, visual (100,92) maps to (100,700).
        /// Rotations not listed return (0,0).
        /// </summary>
        internal static PdfPoint ToStandardPoint(PdfPoint point, double llx, double lly, double urx, double ury, int rotation)
        {
            double x = 0;
            double y = 0;


            switch (rotation)
            {
                case -270: // Clockwise 90
                    {
                        x = llx + point.Y;
                        y = lly + point.X;
                        break;
                    }
                case -180: // Clockwise 180
                    {
                        x = urx - point.X;
                        y = lly + point.Y;
                        break;
                    }
                case -90: // Clockwise 270
                    {
                        x = urx - point.Y;
                        y = ury - point.X;
                        break;
                    }
                case 0:
                    {
                        x = llx + point.X;
                        y = ury - point.Y;
                        break;
                    }
                case 90:
                    {
                        x = llx + point.Y;
                        y = lly + point.X;
                        break;
                    }
                case 180:
                    {
                        x = urx - point.X;
                        y = lly + point.Y;
                        break;
                    }
                case 270:
                    {
                        x = urx - point.Y;
                        y = ury - point.X;
                        break;
                    }
            }

            return new PdfPoint(x, y);
        }

        internal static PdfVisualRectangle ToVisualRectangle(PdfStandardRectangle rectangle, PdfPage page)
        {
            // Each corner is converted on its own. Rotation can put either corner at the visual
            // top-left, so Min and Abs rebuild a rectangle with non-negative size. For example,
            // rotation 180 with box 0 0 612 792 sends LL (0,0) to (612,0) and UR (100,50) to
            // (512,50), which gives left 512, top 0 and size 100x50.
            PdfPoint lowerLeft = ToVisualPoint(rectangle.LL, page);
            PdfPoint upperRight = ToVisualPoint(rectangle.UR, page);

            double left = Math.Min(lowerLeft.X, upperRight.X);

            double top = Math.Min(lowerLeft.Y, upperRight.Y);
            double width = Math.Abs(upperRight.X - lowerLeft.X);
            double height = Math.Abs(upperRight.Y - lowerLeft.Y);

            return new Mivoza.Pdf.Graphics.PdfVisualRectangle(left, top, width,height);
        }

        internal static PdfStandardRectangle ToStandardRectangle(Graphics.PdfVisualRectangle rectangle, PdfPage page)
        {
             // The visual top-left and bottom-right corners go back through ToStandardPoint, and
             // Min/Max then order them into lower-left and upper-right whatever the rotation.
             PdfPoint  topLeft = ToStandardPoint(new PdfPoint(rectangle.Left, rectangle.Top), page);
             PdfPoint  bottomRight = ToStandardPoint(new PdfPoint(rectangle.Left + rectangle.Width, rectangle.Top + rectangle.Height), page);

            return new PdfStandardRectangle(Math.Min(topLeft.X, bottomRight.X), Math.Min(topLeft.Y, bottomRight.Y), Math.Max(topLeft.X, bottomRight.X), Math.Max(topLeft.Y, bottomRight.Y));
        }

        /// <summary>
        /// Acts only on font entries that carry a ConfigConverter under
        /// ServerHelper.activeSyncObject. embedVersion is stamped on each font it rebuilds, under
        /// ServerHelper.previousValues, so a later call with the same number skips that font.
        /// </summary>
        internal static void EmbedFonts(PdfCosDictionary resources, Dictionary<PdfCosDictionary, PdfCosDictionary> processedResources,int embedVersion)
        {
            if (processedResources.ContainsKey(resources))
                return;


            // The dictionary is recorded before any work. A resources dictionary reached again
            // through another form XObject, including one that leads back to itself, therefore
            // returns at the check above instead of recursing without end.
            processedResources[resources] = resources;

            //resources
            PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;

            if (fonts != null)
            {
                // Each key string is matched to its PdfCosName before lookup; entries that are not
                // dictionaries are skipped.
                foreach (string fontKey in fonts.Keys)
                {
                    PdfCosName fontName = PdfNames.GetMatchingName(fontKey);
                    PdfCosDictionary font = fonts[fontName] as PdfCosDictionary;

                    if (font != null)
                    {
                        ConfigConverter fontResource = font[ServerHelper.activeSyncObject] as ConfigConverter;
                        if (fontResource != null)
                        {
                            PdfCosNumber embeddedVersion = font[ServerHelper.previousValues] as PdfCosNumber;
                            if (embeddedVersion != null)
                            {
                                if (embeddedVersion.Value == embedVersion)
                                {
                                    continue;
                                }
                            }

                            var otfFont = fontResource.EnableResource as Graphics.Fonts.Otf.OtfFont;

                            // Identity-H encoded fonts get a fresh ToUnicode CMap built from the
                            // font, so their glyph codes can be mapped back to Unicode.
                            if (font.DeployRegistry("/Encoding", "") == "/Identity-H")
                            {
                                font["/ToUnicode"] = otfFont.CreateToUnicodeCMap();
                            }

                            if (otfFont.IsSubset)
                            {
                                // Only subset fonts are rebuilt. cidSet starts empty, is handed to
                                // BuildFontFile, and is stored as the descriptor's CIDSet further
                                // down only if it ends up non-empty.
                                PdfBlockStream cidSet = new PdfBlockStream();

                                PdfBlockStream fontData = otfFont.BuildFontFile(cidSet);

                                bool isSubset = otfFont.BuildStream;

                                string baseFont = font.DeployRegistry("/BaseFont", "");

                                // When BuildStream is false, the subset tag is removed by dropping
                                // the first eight characters (slash, six-letter tag, '+') and
                                // restoring the slash, so "/AAAAAA+MyFont" becomes "/MyFont". This
                                // happens only if a '+' occurs somewhere in the name.
                                if (!isSubset)
                                {
                                    int subsetTagEnd = baseFont.IndexOf("+");
                                    if (subsetTagEnd != -1)
                                    {
                                        baseFont = "/" + baseFont.Substring(8);
                                        font[PdfNames.BaseFont] = new PdfCosName(baseFont);
                                    }
                                }

                                PdfCosDictionary fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;

                                // A font with no FontDescriptor of its own, such as a Type0 font,
                                // takes the descriptor from its first DescendantFonts entry.
                                if (fontDescriptor == null)
                                {
                                    PdfCosArray descendantFonts = font[PdfNames.DescendantFonts] as PdfCosArray;

                                    if (descendantFonts != null)
                                    {
                                        font = descendantFonts[0] as PdfCosDictionary;

                                        if (font != null)
                                        {
                                            fontDescriptor = font[PdfNames.FontDescriptor] as PdfCosDictionary;
                                        }
                                    }
                                }

                                if (fontDescriptor != null)
                                {
                                    // The descriptor's FontName is set to the possibly shortened
                                    // BaseFont, so the two names agree.
                                    fontDescriptor[PdfNames.FontName] = new PdfCosName(baseFont);

                                    PdfCosStream fontFile = new PdfCosStream();

                                    // The program is stored as FontFile2. Length1 is taken from
                                    // fontData as built, before the data passes through
                                    // Filter.DisconnectDomain.
                                    fontFile.InternalStream = Filter.DisconnectDomain(fontData);

                                    fontFile[PdfNames.Filter] = PdfNames.FlateDecode;
                                    fontFile[PdfNames.Length1] = new PdfCosNumber(fontData.Length);

                                    fontDescriptor[PdfNames.FontFile2] = fontFile;

                                    if (cidSet.Length > 0)
                                    {
                                        PdfCosStream cidSetStream = new PdfCosStream();

                                        cidSetStream.InternalStream = Filter.DisconnectDomain(cidSet);

                                        cidSetStream[PdfNames.Filter] = PdfNames.FlateDecode;

                                        fontDescriptor[PdfNames.CIDSet] = cidSetStream;
                                    }
                                }

                                // The version is stamped last, marking the font as done; the check
                                // at the top of the loop compares against this number.
                                font[ServerHelper.previousValues] = new PdfCosNumber(embedVersion);
                            }
                        }
                    }
                }
            }


            //XObjects
            {
                PdfCosDictionary xObjects = resources[PdfNames.XObject] as PdfCosDictionary;

                if (xObjects != null)
                {
                    // Only entries whose Subtype is /Form are followed, into their Resources, and
                    // each is processed with the same visited map and version.
                    string[] keys = xObjects.Keys;

                    PdfCosName xObjectName = null;

                    for (int i = 0; i < keys.Length; i++)
                    {
                        xObjectName = PdfNames.GetMatchingName(keys[i]);

                        PdfCosDictionary xObject = xObjects[xObjectName] as PdfCosDictionary;

                        if (xObject != null && xObject.DeployRegistry("/Subtype", "") == "/Form")
                        {
                            PdfCosDictionary formResources = xObject[PdfNames.Resources] as PdfCosDictionary;

                            if (formResources != null)
                            {
                                EmbedFonts(formResources, processedResources,embedVersion);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new dictionary from seven categories, taking the first input and then the
        /// second; where a key appears in both within a category, the second input's value is kept.
        /// Any other keys of the inputs are not carried over, and ProcSet is always set to the
        /// fixed four names below. Either argument may be null.
        /// </summary>
        internal static PdfCosDictionary MergeResources(PdfCosDictionary firstResources, PdfCosDictionary secondResources)
        {
            PdfCosDictionary mergedResources = new PdfCosDictionary();

            MergeResources("/Font", mergedResources, firstResources);
            MergeResources("/XObject", mergedResources, firstResources);
            MergeResources("/ExtGState", mergedResources, firstResources);
            MergeResources("/Shading", mergedResources, firstResources);
            MergeResources("/Pattern", mergedResources, firstResources);
            MergeResources("/Properties", mergedResources, firstResources);
            MergeResources("/ColorSpace", mergedResources, firstResources);

            MergeResources("/Font", mergedResources, secondResources);
            MergeResources("/XObject", mergedResources, secondResources);
            MergeResources("/ExtGState", mergedResources, secondResources);
            MergeResources("/Shading", mergedResources, secondResources);
            MergeResources("/Pattern", mergedResources, secondResources);
            MergeResources("/Properties", mergedResources, secondResources);
            MergeResources("/ColorSpace", mergedResources, secondResources);


            PdfCosArray procSet = new PdfCosArray();

            procSet.Add(new PdfCosName("/Pdf"));
            procSet.Add(new PdfCosName("/Text"));
            procSet.Add(new PdfCosName("/ImageB"));
            procSet.Add(new PdfCosName("/ImageC"));
            mergedResources["/ProcSet"] = procSet;

            return mergedResources;
        }

        /// <summary>
        /// Copies every entry of one category from source into target, creating the target's
        /// category dictionary on first use. It returns with no change when source is null or lacks
        /// the category; if the category value is not a dictionary, an empty category is still
        /// created in target.
        /// </summary>
        private static void MergeResources(string category, PdfCosDictionary targetResources, PdfCosDictionary sourceResources)
        {
            if (sourceResources == null || sourceResources[category] == null)
            {
                return;
            }

            PdfCosName categoryName = PdfNames.GetMatchingName(category);

            PdfCosDictionary targetCategory = targetResources[categoryName] as PdfCosDictionary;

            if (targetCategory == null)
            {
                targetCategory = new PdfCosDictionary();
                targetResources[category] = targetCategory;
            }

            // sourceResources is reused from here on to hold the category dictionary itself.
            sourceResources = sourceResources[categoryName] as PdfCosDictionary;

            if (sourceResources != null)
            {

                foreach (string key in sourceResources.Keys)
                {
                    targetCategory[key] = sourceResources[key];
                }
            }
        }

        /// <summary>
        /// Returns the value from node itself or else from the nearest ancestor that has it, or
        /// null if none does. A node whose Parent is itself ends the search with null instead of
        /// looping.
        /// </summary>
        internal static PdfCosObject GetInheritedValue(PdfCosDictionary node, PdfCosName key)
        {
            //   Mediabox and cropbox inheritance.
            // Get Mediabox, Cropbox from partent nodes.
            // http://www.adobe.com/content/dam/Adobe/en/devnet/acrobat/pdfs/PDF32000_2008.pdf#17

            PdfCosDictionary parent = null;

            PdfCosObject value = node[key];

            if (value == null)
            {
                parent = node[PdfNames.Parent] as PdfCosDictionary;

                while (parent != null)
                {
                    value = parent[key];

                    if (value != null)
                    {
                        break;
                    }

                    PdfCosDictionary nextParent = parent[PdfNames.Parent] as PdfCosDictionary;

                    if (nextParent == parent)
                    {
                        value = null;
                        break;
                    }

                    parent = nextParent;
                }


            }

            return value;
        }

        /// <summary>
        /// CropBox takes precedence over MediaBox, and each is looked up with inheritance; the
        /// result is null if neither resolves to an array.
        /// </summary>
        internal static PdfCosArray GetPageBox(PdfCosDictionary page)
        {
            PdfCosArray pageBox = GetInheritedValue(page, PdfNames.CropBox) as PdfCosArray;

            if (pageBox == null)
            {
                pageBox = GetInheritedValue(page, PdfNames.MediaBox) as PdfCosArray;
            }

            return pageBox;
        }
    }
}
