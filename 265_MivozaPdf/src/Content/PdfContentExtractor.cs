/*
 * Pulls content out of one PDF page: plain text, text fragments, lines, words, search hits,
 * images, visual objects, color spaces, content operators and an optional content group. Most
 * methods read the page's /Contents array, decode each stream and pass the bytes to a parser
 * object, either one stream at a time or joined into a single buffer with a newline between
 * streams. The coordinates the parser produces are then passed through ViewTable conversions,
 * using either the page itself or its crop box and rotation. All text methods build on
 * ExtractTextFragmentsCore. ExtractText, ExtractTextLines and SearchText share one line-break test
 * and one word-gap test, both scaled by the fragment's transformed font size, and ExtractWords is
 * a regex search run through SearchText.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;
using Mivoza.Pdf.Core.Filters;
using System.Text.RegularExpressions;
using Mivoza.Pdf.Transforms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Content
{
    /// <summary>
    /// Represents a PDF content extractor.
    /// </summary>
    public class PdfContentExtractor
    {
        /// <summary>
        /// The page every extraction method reads; its ContentStreamContainer supplies /Contents,
        /// /Resources and the page boxes.
        /// </summary>
        private PdfPage extent;

        /// <summary>
        /// Initializes an new instance of the PdfContentExtractor class.
        /// </summary>
        /// <param name="page">The page to extract content.</param>
        public PdfContentExtractor(PdfPage page)
        {
            extent = page;
            // The collection is created here and handed to the text parsers as SortAspect, so
            // encodings registered through Encodings before an extraction call apply to that call.
            activeEncodings = new PdfEncodingCollection();
        }

        /// <summary>
        /// Gets the collection of registered encodings that can be used to decode results of the extraction.
        /// </summary>
        public PdfEncodingCollection Encodings
        {
            get { return activeEncodings; }
        }

        /// <summary>
        /// Multiplied by a fragment's TransformedFontSize to give the vertical offset that counts
        /// as a new line. At font size 10 the threshold is 3 units.
        /// </summary>
        private double lineBreakFactor = 0.3;
        /// <summary>
        /// Multiplied by a fragment's TransformedFontSize to give the horizontal gap that counts as
        /// a word break. At font size 10 the threshold is 1.28 units.
        /// </summary>
        private double wordSpacingFactor = 0.128;
        private PdfEncodingCollection activeEncodings;

        /// <summary>
        /// Parses the content streams of the page.
        /// </summary>
        internal void ParseContentStreams()
        {
            // Only an array-valued /Contents is handled. When /Contents is absent or is a single
            // stream, no parsing takes place here or in the other extraction methods, and they
            // return their empty default results.
            PdfCosArray array = extent.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (array != null)
            {
                // A single parser is shared by all streams so that state carried from one stream
                // continues into the next. HandleEndParsing is called once, after the last stream.
                PdfContentParser search = new PdfContentParser(extent as PdfContentStreamContainer);

                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosStream cosStream = array[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        search.ParseContent(cosStream.DecodedStream, false, false);
                    }
                }
                search.HandleEndParsing();
            }
        }

        /// <summary>
        /// Extracts the color spaces of the page.
        /// </summary>
        public PdfColorSpaceCollection ExtractColorSpaces()
        {
            List<PdfColorSpace> list = new List<PdfColorSpace>();
            // Reads only the page-level /Resources /ColorSpace dictionary. Array items that are
            // not streams, and color spaces used only inside XObjects, are not visited.
            PdfCosDictionary resDict = extent.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resDict != null)
            {
                PdfCosDictionary colorSpaceDict = resDict[PdfNames.ColorSpace] as PdfCosDictionary;
                if (colorSpaceDict != null)
                {
                    foreach (string colorSpaceName in colorSpaceDict.Keys)
                    {
                        // Each entry is converted in the key order of the dictionary, so the
                        // returned collection follows that order and holds one color space per
                        // key.
                        PdfColorSpace colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceDict[colorSpaceName]);
                        list.Add(colorSpace);
                    }
                }
            }

            return new PdfColorSpaceCollection(list);
        }

        /// <summary>
        /// Extracts the visual objects from the PDF page.
        /// </summary>
        /// <param name="includeImageData">Specifies whether the resulted image data will be included for image visual objects.</param>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData)
        {
            return ExtractVisualObjects(includeImageData, false);
        }

        /// <summary>
        /// Extracts the visual objects from the PDF page.
        /// </summary>
        /// <param name="includeImageData">Specifies whether the resulted image data will be included for image visual objects.</param>
        /// <param name="keepGraphicContainers">Specifies whether to keep objects inside graphic containers, like Tiling patterns, Type 1 charcode fonts.</param>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers)
        {
            // A fresh context is created for each call, so settings made during one extraction do
            // not carry into the next.
            return ExtractVisualObjects(includeImageData, keepGraphicContainers, new PdfContentExtractionContext());
        }


        /// <summary>
        /// Extracts the visual objects from the PDF page.
        /// </summary>
        /// <param name="includeImageData">Specifies whether the resulted image data will be included for image visual objects.</param>
        /// <param name="keepGraphicContainers">Specifies whether to keep objects inside graphic containers, like Tiling patterns, Type 1 charcode fonts.</param>
        /// <param name="context">The content extraction context.</param>
        public PdfVisualObjectCollection ExtractVisualObjects(bool includeImageData, bool keepGraphicContainers, PdfContentExtractionContext context)
        {
            // A null context is rejected up front because its ExtractProcess is written to before
            // parsing starts.
            if (context == null) throw new ArgumentNullException("context");

            PdfVisualObjectCollection collection = new PdfVisualObjectCollection(new List<PdfVisualObject>());

            PdfCosArray array = extent.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (array != null)
            {
                // The page is passed as the content container. The -1 argument is kept exactly as
                // given.
                ActivityProvider hash = new ActivityProvider(extent as PdfContentStreamContainer, -1);

                // These assignments go into the shared ExtractProcess object before it is attached
                // to the parser, so the parser sees the page resources, the registered encodings
                // and both flags from its first operator.
                context.ExtractProcess.Resources = extent.ContentStreamContainer;
                context.ExtractProcess.SortAspect = activeEncodings;
                context.ExtractProcess.KeepImageData = includeImageData;
                context.ExtractProcess.ConnectProcess = keepGraphicContainers;

                hash.Context = context.ExtractProcess;

                // All content streams are joined into one buffer. An operator whose operands sit
                // at the end of one stream therefore still parses with the next stream. The
                // newline written after each stream keeps the last token of one stream from
                // merging with the first token of the next.
                PdfBlockStream blockStream = new PdfBlockStream();
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosStream cosStream = array[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        // The internal stream position is saved and restored around reading
                        // DecodedStream, so the stream object is left at the position it had
                        // before this call.
                        long position = cosStream.InternalStream.Position;
                        cosStream.DecodedStream.WriteTo(blockStream);
                        cosStream.InternalStream.Position = position;
                        blockStream.WriteByte((byte)'\n');
                    }
                }

                // The buffer is rewound because the writes above leave its position at the end.
                blockStream.Position = 0;

                hash.ParseContent(blockStream, true, true);

                // Coordinates are converted in place on the parser's list. The same list is then
                // wrapped, so the caller receives converted coordinates.
                TransformVisualObjects(hash.BatchBuildClient);
                collection = new PdfVisualObjectCollection(hash.BatchBuildClient);
            }

            return collection;
        }

        /// <summary>
        /// Recursively converts the coordinates of every parsed object using the page. It
        /// dispatches on the Type tag and casts with as, so each tag must belong to the matching
        /// subclass. Object types not listed here pass through unchanged.
        /// </summary>
        private void TransformVisualObjects(IList<PdfVisualObject> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Type == PdfVisualObjectType.Image)
                {
                    PdfImageVisualObject imgContainer = items[i] as PdfImageVisualObject;
                    for (int j = 0; j < imgContainer.Image.ImageCorners.Length; j++)
                    {
                        imgContainer.Image.ImageCorners[j] = ViewTable.ToVisualPoint(imgContainer.Image.ImageCorners[j], this.extent);
                    }
                }
                else if (items[i].Type == PdfVisualObjectType.FormXObject)
                {
                    PdfFormXObjectVisualObject container = items[i] as PdfFormXObjectVisualObject;
                    for (int j = 0; j < container.FormXObjectCorners.Length; j++)
                    {
                        container.FormXObjectCorners[j] = ViewTable.ToVisualPoint(container.FormXObjectCorners[j], this.extent);
                    }
                    // Objects nested inside a form XObject are converted by recursing into its
                    // VisualObjects, to any depth of nesting.
                    TransformVisualObjects(container.VisualObjects);
                }
                else if (items[i].Type == PdfVisualObjectType.Text)
                {
                    PdfTextFragment txtFragment = (items[i] as PdfTextVisualObject).TextFragment;
                    for (int j = 0; j < txtFragment.Glyphs.Count; j++)
                    {
                        PdfTextGlyph glyph = txtFragment.Glyphs[j];
                        for (int k = 0; k < glyph.GlyphCorners.Length; k++)
                        {
                            glyph.GlyphCorners[k] = ViewTable.ToVisualPoint(glyph.GlyphCorners[k], this.extent);
                        }
                    }

                    // The fragment's box is rebuilt from its converted glyphs. Corners 0 and 3
                    // come from the first glyph, and corners 1 and 2 from the last glyph. A
                    // fragment with no glyphs keeps its existing corners.
                    if (txtFragment.Glyphs.Count > 0)
                    {
                        txtFragment.FragmentCorners[0] = txtFragment.Glyphs[0].GlyphCorners[0];
                        txtFragment.FragmentCorners[1] = txtFragment.Glyphs[txtFragment.Glyphs.Count - 1].GlyphCorners[1];
                        txtFragment.FragmentCorners[2] = txtFragment.Glyphs[txtFragment.Glyphs.Count - 1].GlyphCorners[2];
                        txtFragment.FragmentCorners[3] = txtFragment.Glyphs[0].GlyphCorners[3];
                    }
                }
                else if (items[i].Type == PdfVisualObjectType.Path)
                {
                    PdfPathVisualObject path = items[i] as PdfPathVisualObject;
                    for (int j = 0; j < path.PathItems.Count; j++)
                    {
                        // Path items without points, such as a close-path item, are skipped by the
                        // conversion loop.
                        if (path.PathItems[j].Points != null)
                        {
                            for (int k = 0; k < path.PathItems[j].Points.Length; k++)
                            {
                                path.PathItems[j].Points[k] = ViewTable.ToVisualPoint(path.PathItems[j].Points[k], this.extent);
                            }
                        }
                        // A rectangle is stored as two opposite points. After conversion they are
                        // reordered so point 0 holds the smaller X and Y and point 1 the larger.
                        // For example, (100,50) and (20,80) become (20,50) and (100,80).
                        if (path.PathItems[j].Type == PdfPathItemType.Rectangle)
                        {
                            PdfPoint min = new PdfPoint(Math.Min(path.PathItems[j].Points[0].X, path.PathItems[j].Points[1].X), Math.Min(path.PathItems[j].Points[0].Y, path.PathItems[j].Points[1].Y));
                            PdfPoint max = new PdfPoint(Math.Max(path.PathItems[j].Points[0].X, path.PathItems[j].Points[1].X), Math.Max(path.PathItems[j].Points[0].Y, path.PathItems[j].Points[1].Y));
                            path.PathItems[j].Points[0] = min;
                            path.PathItems[j].Points[1] = max;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extracts the images from the PDF page.
        /// </summary>
        /// <param name="includeImageData">Specifies whether the resulted PdfImage objects will be included image data.</param>
        public PdfVisualImageCollection ExtractImages(bool includeImageData)
        {
            PdfVisualImageCollection collection = new PdfVisualImageCollection(new List<PdfVisualImage>());

            PdfCosArray array = extent.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (array != null)
            {
                // Unlike ExtractVisualObjects, each stream is parsed on its own with one shared
                // parser, and HandleEndParsing closes the run once all streams are done.
                ContextInfo blockSize = new ContextInfo(extent as PdfContentStreamContainer);
                // When DecodeImages is false, images are still reported with their corners but
                // without decoded data.
                blockSize.DecodeImages = includeImageData;
                blockSize.Context = extent.ContentStreamContainer;

                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosStream cosStream = array[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        blockSize.ParseContent(cosStream.DecodedStream, false, false);
                        cosStream.InternalStream.Position = position;
                    }
                }

                blockSize.HandleEndParsing();

                // Image corners are converted in place on the parser's Images list before that
                // list is wrapped for the caller.
                for (int i = 0; i < blockSize.Images.Count; i++)
                {
                    for (int j = 0; j < blockSize.Images[i].ImageCorners.Length; j++)
                    {
                        blockSize.Images[i].ImageCorners[j] = ViewTable.ToVisualPoint(blockSize.Images[i].ImageCorners[j], extent);
                    }
                }

                collection = new PdfVisualImageCollection(blockSize.Images);
            }

            return collection;
        }

        /// <summary>
        /// Extracts the optional content group content stream from the PDF page.
        /// </summary>
        /// <param name="ocgName">The optional content name to extract.</param>
        public PdfPageOptionalContent ExtractOptionalContentGroup(string ocgName)
        {
            // The method returns null when /Contents is not an array or when nothing was collected
            // for the requested name.
            PdfPageOptionalContent ocg = null;

            PdfCosArray array = extent.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (array != null)
            {
                FileService crawler = new FileService(extent as PdfContentStreamContainer);
                // The requested optional content name is given to the parser before any stream is
                // parsed.
                crawler.AddMemory = ocgName;
                crawler.Context = extent.ContentStreamContainer;

                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosStream cosStream = array[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        crawler.ParseContent(cosStream.DecodedStream, false, false);
                        cosStream.InternalStream.Position = position;
                    }
                }

                crawler.HandleEndParsing();

                // An empty CheckMenu buffer means no content was collected, and no page-like
                // object is built in that case.
                if (crawler.CheckMenu.Length > 0)
                {
                    // The buffer is rewound before it goes to Filter.DisconnectDomain. Its output
                    // becomes the stream data, and /Filter is set to FlateDecode to describe that
                    // data.
                    crawler.CheckMenu.Position = 0;
                    PdfCosStream pageContentsStream = new PdfCosStream();
                    pageContentsStream.InternalStream = Filter.DisconnectDomain(crawler.CheckMenu);
                    pageContentsStream[PdfNames.Filter] = PdfNames.FlateDecode;

                    // The new dictionary borrows MediaBox, CropBox and Rotate from the page, so
                    // the extracted content keeps the page geometry. Its resources come from the
                    // parser's PublishToolbar.
                    ocg = new PdfPageOptionalContent(new PdfCosDictionary()
                    {
                        [PdfNames.Contents] = pageContentsStream,
                        [PdfNames.Resources] = crawler.PublishToolbar,
                        [PdfNames.MediaBox] = extent.ContentStreamContainer[PdfNames.MediaBox],
                        [PdfNames.CropBox] = extent.ContentStreamContainer[PdfNames.CropBox],
                        [PdfNames.Rotate] = extent.ContentStreamContainer[PdfNames.Rotate],
                    });
                }
            }

            return ocg;
        }

        /// <summary>
        /// Extracts the text fragments from the PDF page.
        /// </summary>
        public PdfTextFragmentCollection ExtractTextFragments()
        {
            return ExtractTextFragments(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the text fragments from the PDF page.
        /// </summary>
        /// <param name="context">The content extraction context.</param>
        public PdfTextFragmentCollection ExtractTextFragments(PdfContentExtractionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            // The public overload parses with a TemplateService. ExtractText and ExtractTextLines
            // use a FormQueue instead.
            return ExtractTextFragmentsCore<TemplateService>(context);
        }

        /// <summary>
        /// T is built with new() and then cast through object to both FormQueue and
        /// PdfContentParser. A type argument that is not both at runtime throws
        /// InvalidCastException at the first cast. A page with no /Contents array returns an empty
        /// collection before T is created.
        /// </summary>
        private PdfTextFragmentCollection ExtractTextFragmentsCore<T>(PdfContentExtractionContext context) where T : new()
        {
            PdfTextFragmentCollection collection = new PdfTextFragmentCollection(new List<PdfTextFragment>());

            PdfCosArray array = extent.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            if (array != null)
            {
                // Visual-space bounds given by the caller are converted to a standard-space
                // rectangle and stored in ExtractProcess before parsing, so the parser can filter
                // glyphs in the same space it produces them.
                if (context.BatchBuildIcon.TextExtractionOptions != null)
                {
                    if (context.BatchBuildIcon.TextExtractionOptions.VisualExtractionBounds != null)
                    {
                        context.BatchBuildIcon.TextExtractionOptions.ExtractProcess = ViewTable.ToStandardRectangle(context.BatchBuildIcon.TextExtractionOptions.VisualExtractionBounds, this.extent);
                    }
                }

                T executor = new T();
                ((FormQueue)(object)executor).SearchTextFile(this.extent);

                // Resources and encodings are set on the context's BatchBuildIcon, which is then
                // attached to the parser, so they are in place before ParseContent runs.
                context.BatchBuildIcon.Resources = extent.ContentStreamContainer;
                context.BatchBuildIcon.SortAspect = activeEncodings;

                ((PdfContentParser)(object)executor).Context = context.BatchBuildIcon;

                // The same stream-joining scheme as ExtractVisualObjects: decoded streams are
                // concatenated with a newline after each, and each source stream's position is
                // restored.
                PdfBlockStream blockStream = new PdfBlockStream();
                for (int i = 0; i < array.Length; i++)
                {
                    PdfCosStream cosStream = array[i] as PdfCosStream;
                    if (cosStream != null)
                    {
                        long position = cosStream.InternalStream.Position;
                        cosStream.DecodedStream.WriteTo(blockStream);
                        cosStream.InternalStream.Position = position;
                        blockStream.WriteByte((byte)'\n');
                    }
                }

                blockStream.Position = 0;

                ((PdfContentParser)(object)executor).ParseContent(blockStream, true, true);

                // With bounds set, fragments whose glyphs were all filtered out are left empty and
                // are removed here. The loop runs backwards so RemoveAt does not shift entries
                // that have not been checked yet.
                if (context.BatchBuildIcon.TextExtractionOptions != null)
                {
                    if (context.BatchBuildIcon.TextExtractionOptions.VisualExtractionBounds != null)
                    {
                        for (int i = ((FormQueue)(object)executor).ToggleCommand.Count - 1; i >= 0; i--)
                        {
                            if (((FormQueue)(object)executor).ToggleCommand[i].Glyphs.Count == 0)
                            {
                                ((FormQueue)(object)executor).ToggleCommand.RemoveAt(i);
                            }
                        }
                    }
                }

                collection = new PdfTextFragmentCollection(((FormQueue)(object)executor).ToggleCommand);

                // The crop box is used when present; otherwise the media box supplies the bounds
                // that are passed with the page rotation to every corner conversion below.
                PdfStandardRectangle cropBox = extent.CropBox;
                if (cropBox == null)
                {
                    cropBox = extent.MediaBox;
                }

                int rotation = extent.Rotation;

                double minX = cropBox.LLX;
                double minY = cropBox.LLY;
                double maxX = cropBox.URX;
                double maxY = cropBox.URY;

                for (int i = 0; i < collection.Count; i++)
                {
                    PdfTextFragment fragment = collection[i];
                    for (int j = 0; j < fragment.Glyphs.Count; j++)
                    {
                        PdfTextGlyph glyph = fragment.Glyphs[j];
                        for (int k = 0; k < glyph.GlyphCorners.Length; k++)
                        {
                            // Both the glyph corners and the typographic glyph corners go through
                            // the same conversion with the page bounds and rotation.
                            // UpdateFragmentCorners then runs after all of the fragment's glyphs
                            // have been handled.
                            ViewTable.ToVisualPoint(glyph.GlyphCorners[k], minX, minY, maxX, maxY, rotation);
                            ViewTable.ToVisualPoint(glyph.TypographicGlyphCorners[k], minX, minY, maxX, maxY, rotation);
                        }
                    }

                    fragment.UpdateFragmentCorners();
                }
            }

            return collection;
        }

        /// <summary>
        /// Extracts the text from the PDF page.
        /// </summary>
        public string ExtractText()
        {
            return ExtractText(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the text from the PDF page.
        /// </summary>
        /// <param name="context">The content extraction context.</param>
        public string ExtractText(PdfContentExtractionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            StringBuilder builder = new StringBuilder();
            // Fragments come from a FormQueue parser and are joined in the order the parser
            // produced them. No sorting by position is done.
            PdfTextFragmentCollection textFragments = ExtractTextFragmentsCore<FormQueue>(context);

            for (int i = 0; i < textFragments.Count; i++)
            {
                if (i > 0)
                {
                    bool newLine = false;
                    // A line break needs both corner 0 and corner 3 to shift vertically by more
                    // than the threshold. With font size 10, a shift of 12 on both corners gives
                    // "\r\n", while a shift of 2 gives none.
                    if (Math.Abs(textFragments[i - 1].FragmentCorners[0].Y - textFragments[i].FragmentCorners[0].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                    {
                        if (Math.Abs(textFragments[i - 1].FragmentCorners[3].Y - textFragments[i].FragmentCorners[3].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                        {
                            builder.Append("\r\n");
                            newLine = true;
                        }
                    }

                    // For fragments on the same line, a gap between the previous fragment's corner
                    // 2 and this fragment's corner 0 larger than the word threshold adds one
                    // space. The absolute value means an overlap that large counts too. No space
                    // is added when the fragment already begins with one.
                    if (!newLine && Math.Abs(textFragments[i].FragmentCorners[0].X - textFragments[i - 1].FragmentCorners[2].X) > textFragments[i].TransformedFontSize * wordSpacingFactor)
                    {
                        if (textFragments[i].Text.Length == 0 || textFragments[i].Text[0] != ' ')
                        {
                            builder.Append(" ");
                        }
                    }
                }

                builder.Append(textFragments[i].Text);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Extracts the text lines from the PDF page.
        /// </summary>
        public PdfTextLineCollection ExtractTextLines()
        {
            return ExtractTextLines(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the text lines from the PDF page.
        /// </summary>
        /// <param name="context">The content extraction context.</param>
        public PdfTextLineCollection ExtractTextLines(PdfContentExtractionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            List<PdfTextLine> lines = new List<PdfTextLine>();
            List<PdfTextFragment> textFragmentsLine = new List<PdfTextFragment>();
            // The first fragment always opens a line, so an empty page gives an empty collection
            // and a page with fragments gives at least one line.
            PdfTextFragmentCollection textFragments = ExtractTextFragmentsCore<FormQueue>(context);

            for (int i = 0; i < textFragments.Count; i++)
            {
                if (i > 0)
                {
                    // This is the same two-corner vertical test as in ExtractText. When it passes,
                    // the fragments gathered so far are closed into a line before the current
                    // fragment starts a new group.
                    if (Math.Abs(textFragments[i - 1].FragmentCorners[0].Y - textFragments[i].FragmentCorners[0].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                    {
                        if (Math.Abs(textFragments[i - 1].FragmentCorners[3].Y - textFragments[i].FragmentCorners[3].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                        {
                            PdfTextLine textLine = new PdfTextLine();
                            textLine.TextFragments = new PdfTextFragmentCollection(textFragmentsLine);

                            // Each finished line gets the same word-spacing factor that
                            // ExtractText uses for its gaps.
                            textLine.DeleteBuilder(wordSpacingFactor);

                            lines.Add(textLine);

                            textFragmentsLine = new List<PdfTextFragment>();
                        }
                    }
                }
                textFragmentsLine.Add(textFragments[i]);
            }

            // The last group is never closed inside the loop, so it is flushed here.
            if (textFragmentsLine.Count > 0)
            {
                PdfTextLine textLine = new PdfTextLine();
                textLine.TextFragments = new PdfTextFragmentCollection(textFragmentsLine);

                textLine.DeleteBuilder(wordSpacingFactor);

                lines.Add(textLine);
            }

            return new PdfTextLineCollection(lines);
        }

        /// <summary>
        /// Extracts the words from the PDF page.
        /// </summary>
        public PdfTextWordCollection ExtractWords()
        {
            return ExtractWords(new PdfContentExtractionContext());
        }

        /// <summary>
        /// Extracts the words from the PDF page.
        /// </summary>
        /// <param name="context">The content extraction context.</param>
        public PdfTextWordCollection ExtractWords(PdfContentExtractionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            // Bounds filtering is turned off for the search so the whole page is searched and
            // every glyph is kept. The options are restored before the word-level filter below.
            PdfTextExtractionOptions extractionOptions = context.TextExtractionOptions;
            context.TextExtractionOptions = null;
            // The pattern matches runs of non-whitespace characters that start and end at a word
            // boundary. Text is taken from SearchText's joined string, where line breaks become
            // spaces, so a word never spans two lines.
            PdfTextSearchResultCollection collection = SearchText(@"(\b[^\s]+\b)", PdfTextSearchOptions.RegExSearch, context);
            context.TextExtractionOptions = extractionOptions;

            List<PdfTextWord> words = new List<PdfTextWord>();

            for (int i = 0; i < collection.Count; i++)
            {
                PdfTextWord word = new PdfTextWord(collection[i].Text);
                word.TextFragments = collection[i].TextFragments;
                words.Add(word);
            }

            if (context.TextExtractionOptions != null)
            {
                if (context.TextExtractionOptions.VisualExtractionBounds != null)
                {
                    PdfVisualRectangle rectangle = context.TextExtractionOptions.VisualExtractionBounds;

                    int pointInsideRectangleCount = 0;
                    // The loop runs backwards so RemoveAt does not disturb words still to be
                    // checked.
                    for (int i = words.Count - 1; i >= 0; i--)
                    {
                        pointInsideRectangleCount = 0;
                        PdfPoint[] corners = words[i].WordCorners;
                        for (int j = 0; j < corners.Length; j++)
                        {
                            if (rectangle.IsPointInRectangle(corners[j]))
                            {
                                pointInsideRectangleCount++;

                                // With partial matches allowed, one corner inside is enough. The
                                // scan stops and the continue below keeps the word.
                                if (context.TextExtractionOptions.IncludePartialMatches)
                                {
                                    break;
                                }
                            }
                        }

                        if (pointInsideRectangleCount > 0)
                        {
                            if (context.TextExtractionOptions.IncludePartialMatches) continue;
                        }

                        // Without partial matches, a word is kept only when four of its corners
                        // lie inside the rectangle.
                        if (pointInsideRectangleCount != 4)
                        {
                            words.RemoveAt(i);
                        }
                    }
                }
            }

            return new PdfTextWordCollection(words);
        }

        /// <summary>
        /// Extracts the content stream operators from the PDF page.
        /// </summary>
        public PdfContentStreamOperatorCollection ExtractContentStreamOperators()
        {
            PluginConverter hash = new PluginConverter();

            // The page transformer is run with the converter as its target. The converter's
            // OrderTemplate then holds the collected operators.
            PdfPageTransformer allocator = new PdfPageTransformer(this.extent);

            allocator.ApplyTransform(hash);

            return hash.OrderTemplate;
        }

        /// <summary>
        /// Searches the text in the PDF page.
        /// </summary>
        /// <param name="text">The text which needs to be searched.</param>
        public PdfTextSearchResultCollection SearchText(string text)
        {
            // The default search is case-insensitive and is not a regex or whole-word search.
            return SearchText(text, PdfTextSearchOptions.CaseInsensitiveSearch);
        }

        /// <summary>
        /// Searches the text in the PDF page.
        /// </summary>
        /// <param name="text">The text which needs to be searched.</param>
        /// <param name="searchOptions">The text search options.</param>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions)
        {
            return SearchText(text, searchOptions, new PdfContentExtractionContext());
        }

        /// <summary>
        /// Searches the text in the PDF page.
        /// </summary>
        /// <param name="text">The text which needs to be searched.</param>
        /// <param name="searchOptions">The text search options.</param>
        /// <param name="context">The content extraction context.</param>
        public PdfTextSearchResultCollection SearchText(string text, PdfTextSearchOptions searchOptions, PdfContentExtractionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            // An empty search string is rejected. It would otherwise match at every position in
            // the non-regex path.
            if (text == null || text.Length == 0)
            {
                throw new ArgumentException("text cannot be null or empty");
            }

            List<PdfTextSearchResult> result = new List<PdfTextSearchResult>();

            StringBuilder extractedTextBuilder = new StringBuilder();

            // Fragments come from the public ExtractTextFragments, so any bounds in the context
            // filter which glyphs can match.
            PdfTextFragmentCollection textFragments = ExtractTextFragments(context);

            // fragmentIndexMap[i] is the offset in the joined string where fragment i starts. The
            // extra slot holds a sentinel so the lookup loop below always stops.
            int[] fragmentIndexMap = new int[textFragments.Count + 1];

            int i = 0;

            for (i = 0; i < textFragments.Count; i++)
            {
                if (i > 0)
                {
                    bool newLine = false;
                    if (Math.Abs(textFragments[i - 1].FragmentCorners[0].Y - textFragments[i].FragmentCorners[0].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                    {
                        if (Math.Abs(textFragments[i - 1].FragmentCorners[3].Y - textFragments[i].FragmentCorners[3].Y) > textFragments[i].TransformedFontSize * lineBreakFactor)
                        {
                            newLine = true;
                            // A line break becomes one space, so matches can run across lines.
                            // With IgnoreNewLineSpace set, nothing is inserted and the two lines
                            // join directly.
                            if ((searchOptions & PdfTextSearchOptions.IgnoreNewLineSpace) == 0)
                            {
                                extractedTextBuilder.Append(" ");
                            }
                        }
                    }

                    if (!newLine && Math.Abs(textFragments[i].FragmentCorners[0].X - textFragments[i - 1].FragmentCorners[2].X) > textFragments[i].TransformedFontSize * wordSpacingFactor)
                    {
                        if (textFragments[i].Text.Length == 0 || textFragments[i].Text[0] != ' ')
                        {
                            extractedTextBuilder.Append(" ");
                        }
                    }
                }

                // Offsets are recorded after any separator space, so a separator belongs to no
                // fragment. Example: "Hello" and "World" with a word gap give "Hello World" and
                // the map [0, 6, sentinel].
                fragmentIndexMap[i] = extractedTextBuilder.Length;

                extractedTextBuilder.Append(textFragments[i].Text);
            }

            fragmentIndexMap[i] = 999999999;

            string extractedText = extractedTextBuilder.ToString();

            List<string> textResults = new List<string>();
            List<int> indexResults = new List<int>();
            FindMatches(extractedText, text, searchOptions, textResults, indexResults);

            int matchIndex = 0;
            string matchTextLower = "";
            for (int j = 0; j < textResults.Count; j++)
            {
                matchIndex = indexResults[j];
                text = textResults[j];
                matchTextLower = text.ToLower();

                // Finds the last fragment that starts at or before the match. For a match at 6
                // with the map [0, 6, sentinel], the loop stops at i = 2, so startFragment is 1
                // and startIndex is 0.
                for (i = 0; matchIndex >= fragmentIndexMap[i]; i++)
                { }
                int startFragment = i - 1;
                int startIndex = matchIndex - fragmentIndexMap[startFragment];

                int startGlyph = 0;
                // When a fragment's glyph count differs from its text length, one glyph may carry
                // several characters. Glyph texts are then added up until their length reaches
                // startIndex, and the first glyph at that point becomes startGlyph. Otherwise
                // characters and glyphs map one to one.
                if (textFragments[startFragment].Glyphs.Count != textFragments[startFragment].Text.Length && startIndex > 0)
                {
                    StringBuilder glyphTextBuilder = new StringBuilder();

                    PdfTextGlyphCollection glyphs = textFragments[startFragment].Glyphs;

                    for (startGlyph = 0; startGlyph < glyphs.Count; startGlyph++)
                    {
                        if (startIndex <= glyphTextBuilder.Length)
                        {
                            break;
                        }

                        glyphTextBuilder.Append(glyphs[startGlyph].Text);
                    }
                }
                else
                {
                    startGlyph = startIndex;
                }

                int startTextGlyph = startGlyph;

                int currentMatchIndex = 0;
                List<PdfTextFragment> fragments = new List<PdfTextFragment>();

                // Matched characters are consumed glyph by glyph. Each glyph's text is looked up
                // in the lowercased match from the current offset, and a glyph not found whole is
                // shortened from the end until it is found or one character is left. Separator
                // spaces have no glyph; the forward search steps over them.
                while (currentMatchIndex < text.Length)
                {
                    if (startGlyph >= textFragments[startFragment].Glyphs.Count)
                    {
                        break;
                    }

                    string glyphText = textFragments[startFragment].Glyphs[startGlyph].Text.ToLower();

                    int glyphMatchIndex = matchTextLower.IndexOf(glyphText, currentMatchIndex, StringComparison.OrdinalIgnoreCase);

                    while (glyphMatchIndex == -1 && glyphText.Length > 1)
                    {
                        glyphText = glyphText.Substring(0, glyphText.Length - 1);
                        glyphMatchIndex = matchTextLower.IndexOf(glyphText, currentMatchIndex, StringComparison.OrdinalIgnoreCase);
                    }

                    currentMatchIndex = glyphMatchIndex + glyphText.Length;

                    startGlyph++;

                    // When the current fragment has run out of glyphs, the used part of it is cut
                    // out with CleanDrive and matching continues at glyph 0 of the next fragment.
                    if (startGlyph >= textFragments[startFragment].Glyphs.Count)
                    {
                        PdfTextFragment betweenFragment = textFragments[startFragment].CleanDrive(startTextGlyph, startGlyph - startTextGlyph);
                        fragments.Add(betweenFragment);

                        startFragment++;
                        startTextGlyph = 0;
                        startGlyph = 0;
                    }
                }

                // Glyphs consumed in the last fragment that have not been cut yet form the final
                // slice.
                if (startTextGlyph != startGlyph)
                {
                    PdfTextFragment betweenFragment = textFragments[startFragment].CleanDrive(startTextGlyph, startGlyph - startTextGlyph);
                    fragments.Add(betweenFragment);
                }

                // When no glyph was consumed, the whole start fragment stands in, so every result
                // has at least one fragment.
                if (fragments.Count == 0)
                {
                    fragments.Add(textFragments[startFragment]);
                }

                PdfTextSearchResult searchResult = new PdfTextSearchResult(text);
                searchResult.TextFragments = new PdfTextFragmentCollection(fragments);

                result.Add(searchResult);
            }

            return new PdfTextSearchResultCollection(result);
        }

        /// <summary>
        /// Fills the two parallel lists with each match's text and its offset in extractedText. The
        /// offsets line up with fragmentIndexMap.
        /// </summary>
        private void FindMatches(string extractedText, string searchText, PdfTextSearchOptions searchOptions, List<string> matchResult, List<int> indexResult)
        {
            // The regex path ignores the case and whole-word flags. Case-insensitivity has to be
            // written into the pattern, and any regex syntax error is thrown from the Regex
            // constructor.
            if ((searchOptions & PdfTextSearchOptions.RegExSearch) == PdfTextSearchOptions.RegExSearch)
            {
                Regex regex = new Regex(searchText, RegexOptions.None);
                MatchCollection match = regex.Matches(extractedText);

                for (int j = 0; j < match.Count; j++)
                {
                    matchResult.Add(match[j].Value);
                    indexResult.Add(match[j].Index);
                }
                return;
            }

            // Without CaseSensitiveSearch, both strings are lowercased. The recorded text is then
            // the lowercased search string, not the page's own spelling.
            if ((searchOptions & PdfTextSearchOptions.CaseSensitiveSearch) == 0)
            {
                extractedText = extractedText.ToLower();
                searchText = searchText.ToLower();
            }

            int index = extractedText.IndexOf(searchText);
            bool addResult = true;
            while (index != -1)
            {
                addResult = true;
                // A whole-word hit needs the characters just before and just after it to be
                // neither letters nor digits. The start and end of the text count as boundaries.
                if ((searchOptions & PdfTextSearchOptions.WholeWordSearch) == PdfTextSearchOptions.WholeWordSearch)
                {
                    if (index > 0)
                    {
                        addResult = addResult && (!Char.IsLetterOrDigit(extractedText[index - 1]));
                    }

                    if (index + searchText.Length < extractedText.Length)
                    {
                        addResult = addResult && (!Char.IsLetterOrDigit(extractedText[index + searchText.Length]));
                    }
                }

                if (addResult)
                {
                    matchResult.Add(searchText);
                    indexResult.Add(index);
                }

                // The search resumes after the end of the current hit, so hits never overlap. For
                // example, "aa" in "aaa" is found only at 0.
                index = extractedText.IndexOf(searchText, index + searchText.Length);
            }
        }
    }
}
