using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Redaction
{
    /// <summary>
    ///   Provides capabilities for blacking out sensitive information.
    /// </summary>
    public class PdfContentRedactor
    {
        /// <summary>
        /// A field used to store PDF page with the contents that need to be censored.
        /// </summary>
        private PdfPage page;

        /// <summary>
        /// Stores the redaction areas.
        /// </summary>
        private List<PdfStandardRectangle> _redactAreaList;

        /// <summary>
        /// Stores the fill colors of the redaction areas.
        /// </summary>
        private List<PdfColor> _redactColorList;

        /// <summary>
        /// Stores the content types to remove for each redaction area.
        /// </summary>
        private List<PdfContentRedactType> _redactTypeList;

        /// <summary>
        /// Stores the flags indicating whether partially covered characters are removed for each redaction area.
        /// </summary>
        private List<bool> _includeIncompleteCharsList;

        /// <summary>
        /// Indicates whether redaction areas are collected and applied later.
        /// </summary>
        private bool _cachedRedaction;

        /// <summary>
        /// Creates a new instance of the redactor using the page specified.
        /// </summary>
        /// <param name="page">Page with the contents that need to be blacked out.</param>
        public PdfContentRedactor(PdfPage page)
        {
            // The four lists are kept parallel: entry i of each one describes the same redaction
            // area, so they must always be added to and cleared together.
            this.page = page;

            _cachedRedaction = false;

            _redactAreaList = new List<PdfStandardRectangle>();

            _redactColorList = new List<PdfColor>();

            _redactTypeList = new List<PdfContentRedactType>();

            _includeIncompleteCharsList = new List<bool>();
        }

        /// <summary>
        /// Starts collecting redaction areas; they are not processed until ApplyRedaction is called.
        /// </summary>
        public void BeginRedaction()
        {
            _cachedRedaction = true;
        }

        /// <summary>
        /// Applies all the redaction areas collected by RedactArea() since BeginRedaction was called.
        /// </summary>
        public void ApplyRedaction()
        {
            // Throws unless BeginRedaction was called first and at least one area has been
            // collected since then.
            if (!_cachedRedaction || _redactAreaList.Count == 0)
            {
                throw new InvalidOperationException("Redaction has not been initialized or no redaction areas have been created.");
            }

            // Process the collected areas at one time.
            RedactGroup(_redactAreaList, _redactColorList, _redactTypeList, _includeIncompleteCharsList);

            // This leaves cached mode but keeps the lists. The next RedactArea call in immediate
            // mode clears them before it adds its area.
            _cachedRedaction = false;
        }

        /// <summary>
        /// Redacts the area specified without filling it.
        /// </summary>
        /// <param name="redactionArea">Bounds of the area which needs to be censored.</param>
        public void RedactArea(PdfVisualRectangle redactionArea)
        {
            // A null colour means the area is not filled. RedactGroup draws a rectangle only for
            // areas whose colour is not null.
            RedactArea(redactionArea, (PdfColor)null);
        }

        /// <summary>
        /// Redacts the area specified filling it with the color specified.
        /// </summary>
        /// <param name="redactionArea">Bounds of the area which needs to be censored.</param>
        /// <param name="redactionColor">Color to register the censored area.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfColor redactionColor)
        {
            // By default both text and images under the area are removed.
            RedactArea(redactionArea, redactionColor, PdfContentRedactType.Text | PdfContentRedactType.Image);
        }

        /// <summary>
        /// Redacts the area specified only removing deleted content types, filling it with the color specified.
        /// </summary>
        /// <param name="redactionArea">Bounds of the area which need to be blacked out.</param>
        /// <param name="redactionColor">Color with which the censored area is registered.</param>
        /// <param name="contentRedactType">Types of content to remove from the area.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfColor redactionColor, PdfContentRedactType contentRedactType)
        {
            PdfContentRedactionOptions redactOption = new PdfContentRedactionOptions();
            redactOption.RedactionColor = redactionColor;
            redactOption.ContentRedactType = contentRedactType;
            RedactArea(redactionArea, redactOption);
        }

        /// <summary>
        /// Redacts the area only removing deleted content types, filling it with the color specified.
        /// </summary>
        /// <param name="redactionArea">Bounds of the area which need to be blacked out.</param>
        /// <param name="redactionOptions">Options of the redaction.</param>
        public void RedactArea(PdfVisualRectangle redactionArea, PdfContentRedactionOptions redactionOptions)
        {
            // Options are required because every list entry reads a value from them.
            if (redactionOptions == null)
            {
                throw new ArgumentNullException("redactionOptions cannot be null.");
            }

            // In immediate mode the lists are emptied, so only this one area is processed. In
            // cached mode areas accumulate until ApplyRedaction.
            if (!_cachedRedaction)
            {
                _redactAreaList.Clear();
                _redactColorList.Clear();
                _redactTypeList.Clear();
                _includeIncompleteCharsList.Clear();
            }

            // The area is converted to a standard rectangle for this page before it is stored, so
            // the stored areas are only meaningful for this page.
            PdfStandardRectangle standardRect = Mivoza.Pdf.NETStandard.ViewTable.ToStandardRectangle(redactionArea, page);

            // These four adds must stay together so that the indices of the parallel lists keep
            // lining up.
            _redactAreaList.Add(standardRect);
            _redactColorList.Add(redactionOptions.RedactionColor);
            _redactTypeList.Add(redactionOptions.ContentRedactType);
            _includeIncompleteCharsList.Add(redactionOptions.IncludePartialCharacters);

            // In immediate mode the list holds exactly this one area, because it was cleared
            // above.
            if (!_cachedRedaction)
            {
                // Process the redaction immediately.
                RedactGroup(_redactAreaList, _redactColorList, _redactTypeList, _includeIncompleteCharsList);
            }
        }

        /// <summary>
        /// Remove all of the content of redacted annotations from current page.
        /// </summary>
        public void RedactAnnotations()
        {
            // Every redaction annotation on the page is collected into one group, so the content
            // streams are parsed and rewritten once, not once per annotation.
            List<PdfStandardRectangle> redactAreaList = new List<PdfStandardRectangle>();
            List<PdfColor> redactColorList = new List<PdfColor>();
            List<PdfContentRedactType> redactTypeList = new List<PdfContentRedactType>();
            List<bool> includeIncompleteCharsList = new List<bool>();

            List<PdfRedactionAnnotation> redactionAnnotations = new List<PdfRedactionAnnotation>();

            for (int i = 0; i < page.Annotations.Count; i++)
            {
                PdfRedactionAnnotation annot = page.Annotations[i] as PdfRedactionAnnotation;

                if (annot != null)
                {
                    redactAreaList.Add(annot.DisableComponent);
                    // No fill colour is set, so no rectangle is drawn. The annotation's own form
                    // is drawn over the area afterwards instead.
                    redactColorList.Add(null);
                    redactTypeList.Add(PdfContentRedactType.Text|PdfContentRedactType.Image);
                    // Annotation areas always remove characters that the area covers only partly.
                    includeIncompleteCharsList.Add(true);
                    redactionAnnotations.Add(annot);
                }
            }

            // Content is removed before the annotation forms are drawn, so the drawn forms are
            // added after the removal has run.
            RedactGroup(redactAreaList, redactColorList, redactTypeList, includeIncompleteCharsList);

            for (int i = 0; i < redactionAnnotations.Count; i++)
            {
                // Each annotation's form is drawn at that annotation's own rectangle, in the same
                // order in which the annotations were collected.
                PdfFormXObject xObject = new PdfFormXObject(redactionAnnotations[i].ChangeStub());

                PdfVisualRectangle rect = redactionAnnotations[i].VisualRectangle;
                
                page.Graphics.DrawFormXObject(xObject, rect.Left, rect.Top, rect.Width, rect.Height);
            }
        }

        /// <summary>
        /// Remove all of the content of the redacted annotation from current page.
        /// </summary>
        /// <param name="redactionAnnotation">The redaction annotation.</param>
        public void RedactAnnotation(PdfRedactionAnnotation redactionAnnotation)
        {
            if (redactionAnnotation == null)
            {
                throw new ArgumentNullException("redactionAnnotation");
            }

            // The area is taken in this page's coordinates, so an annotation from another page is
            // rejected rather than applied to the wrong content.
            if (redactionAnnotation.Page != page)
            {
                throw new ArgumentException("The redaction annotation does not belong to current page."); 
            }

            List<PdfStandardRectangle> redactAreaList = new List<PdfStandardRectangle>();
            redactAreaList.Add(redactionAnnotation.DisableComponent);

            List<PdfColor> redactColorList = new List<PdfColor>();
            redactColorList.Add(null);

            List<PdfContentRedactType> redactTypeList = new List<PdfContentRedactType>();
            redactTypeList.Add(PdfContentRedactType.Text|PdfContentRedactType.Image);

            List<bool> includeIncompleteCharsList = new List<bool>();
            includeIncompleteCharsList.Add(true);

            // A single area goes through the same path as a group of one.
            RedactGroup(redactAreaList, redactColorList, redactTypeList, includeIncompleteCharsList);

            PdfFormXObject xObject = new PdfFormXObject(redactionAnnotation.ChangeStub());

            PdfVisualRectangle rect = redactionAnnotation.VisualRectangle;

            page.Graphics.DrawFormXObject(xObject, rect.Left, rect.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Removes the redacted content from the page content streams and fills the redaction areas.
        /// </summary>
        /// <param name="redactAreas">The areas to be redacted.</param>
        /// <param name="redactColors">The fill colors of the areas.</param>
        /// <param name="redactTypes">The types of content to be redacted.</param>
        /// <param name="includePartialChars">Indicates whether partial characters will be removed.</param>
        private void RedactGroup(List<PdfStandardRectangle> redactAreas, List<PdfColor> redactColors, List<PdfContentRedactType> redactTypes, List<bool> includePartialChars)
        {
            // Parse the page content streams, remove the content that needs to be deleted and write the streams back.

            PdfCosArray contentArray = page.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            
            // The content is only rewritten when Contents is an array of streams. Otherwise
            // nothing is removed and only the fill rectangles below are drawn.
            if (contentArray != null)
            {
                Mivoza.Pdf.NETStandard.ActivatorSerializer parser = new Mivoza.Pdf.NETStandard.ActivatorSerializer(page);

                Mivoza.Pdf.NETStandard.FileType redactContext = new Mivoza.Pdf.NETStandard.FileType(page.ContentStreamContainer);

                redactContext.RedactionAreas.AddRange(redactAreas);
                redactContext.RedactTypes.AddRange(redactTypes);
                redactContext.IncludePartialFlags.AddRange(includePartialChars);

                parser.Context = redactContext;

                PdfBlockStream mergedStream = new PdfBlockStream();

                int firstMergedIndex = -1;
                int mergedCount = 0;

                // Consecutive streams whose AddPlugin flag is false are buffered together. When a
                // stream with the flag set follows, the buffered streams are parsed as one piece
                // and replaced by a single new stream.
                for (int i = 0; i < contentArray.Length; i++)
                {
                    PdfCosStream contentStream = contentArray[i] as PdfCosStream;

                    if (contentStream != null)
                    {
                        if (!contentStream.AddPlugin)
                        {
                            if (firstMergedIndex == -1)
                            {
                                firstMergedIndex = i;
                            }

                            // The decoded bytes are copied, so the buffered streams can be parsed
                            // as one continuous operator sequence.
                            contentStream.DecodedStream.WriteTo(mergedStream);

                            // Add a space between the content streams.
                            mergedStream.WriteByte(32);

                            // Together with firstMergedIndex, this count tells how many array
                            // entries, starting at that index, the merged stream replaces.
                            mergedCount++;
                        }
                        else
                        {
                            // A non-zero position means buffered content is waiting, because the
                            // buffer is only written to and is reset to length 0 after each flush.
                            if (mergedStream.Position > 0)
                            {
                                // The buffer is rewound so the parser reads it from its first
                                // byte.
                                mergedStream.Position = 0;

                                // A fresh output stream is used, so the parser's output for this
                                // run does not mix with output from an earlier run.
                                parser.OutputStream = new PdfBlockStream();

                                parser.ParseContent(mergedStream, true, true);

                                parser.OutputStream.Position = 0;

                                PdfCosStream mergedContent = new PdfCosStream();

                                // The merged replacement is always Flate-compressed, whatever
                                // filters the original streams had.
                                mergedContent[Mivoza.Pdf.Core.PdfNames.Filter] = PdfNames.FlateDecode;
                                mergedContent.InternalStream = Filter.DisconnectDomain(parser.OutputStream);

                                // Each RemoveAt at the same index shifts the next merged entry
                                // into that slot. For example, entries 2, 3 and 4 take three
                                // RemoveAt(2) calls, and the new stream is then inserted at index
                                // 2.
                                while (mergedCount > 0)
                                {
                                    contentArray.RemoveAt(firstMergedIndex);

                                    mergedCount--;
                                }

                                contentArray.Insert(firstMergedIndex, mergedContent);

                                // The current stream now sits right after the merged stream.
                                i = firstMergedIndex + 1;

                                // This resets the marker, so the next buffered run records its own
                                // start index.
                                firstMergedIndex = -1;

                                // Setting the length to 0 also moves the position to 0, which the
                                // check above relies on to find an empty buffer.
                                mergedStream.SetLength(0);
                            }

                            {
                                parser.OutputStream = new PdfBlockStream();

                                parser.ParseContent(contentStream.DecodedStream, true, true);

                                parser.OutputStream.Position = 0;

                                // The rewritten stream is compressed only if the original had a
                                // Filter entry, so an uncompressed stream stays uncompressed.
                                if (contentStream[PdfNames.Filter] != null)
                                {
                                    contentStream.InternalStream = Filter.DisconnectDomain(parser.OutputStream);
                                }
                                else
                                {
                                    contentStream.InternalStream = parser.OutputStream;
                                }
                            }
                        }
                    }
                }

                // Streams still buffered at the end of the array are parsed and replaced as well.
                if (mergedStream.Position > 0)
                {
                    mergedStream.Position = 0;

                    parser.OutputStream = new PdfBlockStream();

                    parser.ParseContent(mergedStream, true, true);

                    parser.OutputStream.Position = 0;

                    PdfCosStream tailContent = new PdfCosStream();

                    tailContent[Mivoza.Pdf.Core.PdfNames.Filter] = PdfNames.FlateDecode;
                    tailContent.InternalStream = Filter.DisconnectDomain(parser.OutputStream);

                    while (mergedCount > 0)
                    {
                        contentArray.RemoveAt(firstMergedIndex);

                        mergedCount--;
                    }

                    contentArray.Insert(firstMergedIndex, tailContent);
                }
            }

            PdfBrush brush = new PdfBrush();

            // Seeking to the end makes the fill rectangles come after all existing page graphics.
            long sy = page.Graphics.SortGroup.InternalStream.Seek(0, SeekOrigin.End);

            // The space keeps the first new operator from joining the last token already in the
            // stream.
            page.Graphics.SortGroup.InternalStream.WriteByte(32);

            // Draw redaction areas.
            for (int i = 0; i < redactAreas.Count; i++)
            {
                // Only areas with a colour are filled. Removal has already happened for every
                // area, whatever its colour.
                if (redactColors[i] != null)
                {
                    // The stored standard rectangle is converted back to page drawing coordinates
                    // for the fill.
                    PdfVisualRectangle redactionArea = Mivoza.Pdf.NETStandard.ViewTable.ToVisualRectangle(redactAreas[i], page);

                    brush.Color = redactColors[i];

                    page.Graphics.DrawRectangle(brush, redactionArea.Left, redactionArea.Top, redactionArea.Width, redactionArea.Height);
                }
            }
        }

    }
}
