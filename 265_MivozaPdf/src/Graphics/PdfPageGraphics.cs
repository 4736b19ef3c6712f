using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents a page graphics for the PDF page
    /// </summary>
    public partial class PdfPageGraphics : PdfGraphics{
        /// <summary>
        /// Holds the opening state commands and the clip that run before the drawing stream;
        /// WriteClipArea rewrites its contents.
        /// </summary>
        private PdfCosStream _currentStreamObject;
        private PdfCosStream _restoreStateStreamObject;

        internal PdfPageGraphics(PdfPage page)
            : base(page) {
            _currentStreamObject = new PdfCosStream();
            _currentStreamObject.InternalStream = new PdfBlockStream();
            _currentStreamObject.AddPlugin = true;

            // Holds the closing " Q\n" that ends the state opened by the " q\n" in the first
            // stream.
            _restoreStateStreamObject = new PdfCosStream();
            _restoreStateStreamObject.InternalStream = new PdfBlockStream();
            _restoreStateStreamObject.AddPlugin = true;

            BookmarkHelper.WriteText(_restoreStateStreamObject.InternalStream, " Q\n");
        }

        internal PdfCosStream SaveStateStream {
            get {
                return _currentStreamObject;
            }

            set {
                _currentStreamObject = value;
            }
        }

        internal PdfCosStream RestoreStateStream {
            get {
                return _restoreStateStreamObject;
            }

            set {
                _restoreStateStreamObject = value;
            }
        }

        internal void WriteClipArea(PdfStandardRectangle pageRectangle) {
            // add clip area object to page content objects
            _currentStreamObject.InternalStream.Position = 0;
            _currentStreamObject.InternalStream.SetLength(0);
            BookmarkHelper.WriteText(_currentStreamObject.InternalStream, " q\n");

            // The page rotation is passed along with the rectangle so the clip is written to match
            // the rotated page.
            var pageRotation = (graphicsContainer as PdfPage).Rotation;

            DialogStream.SetYDownCoordinateSystem(_currentStreamObject.InternalStream, pageRectangle.LLX, pageRectangle.LLY, pageRectangle.URX, pageRectangle.URY, pageRotation);
        }

        internal override void ResetContent() {
            // page content stream reset for override content
            var page = graphicsContainer as PdfPage;
            // Drawing is switched to go under the existing content, and Graphics is reset so the
            // page creates a new graphics object later.
            page.DisableDeployment = false;
            page.SetGraphicsPosition(PdfPageGraphicsPosition.UnderExistingPageContent);
            
            page.Graphics = null;

            // Assumes Contents is already an array; if it is missing or not an array,
            // contentObject is null and Clear throws.
            var contentObject = graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            contentObject.Clear();

            SortGroup = new PdfCosStream();
            SortGroup.InternalStream = new PdfBlockStream();
            SortGroup.AddPlugin = true;

            contentObject.Add(SortGroup);
        }

        /// <summary>
        /// Compresses the page graphics.
        /// </summary>
        /// <remarks>
        /// After calling this method the graphics can not be modified to avoid corrupting of the PDF file.
        /// </remarks>
        public void Compress() {
            // Once encoded, the stream is left in the array and all later drawing goes into a new
            // stream, so compressed bytes are never appended to.
            SortGroup[PdfNames.Filter] = PdfNames.FlateDecode;
            SortGroup.InternalStream = Filter.DisconnectDomain(SortGroup.InternalStream);

            // create new content stream
            var contentObject = graphicsContainer.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
            var oldStream = contentObject.IndexOf(SortGroup);

            SortGroup = new PdfCosStream();
            SortGroup.InternalStream = new PdfBlockStream();
            SortGroup.AddPlugin = true;

            // The new stream is inserted right after the compressed one so drawing order stays the
            // same.
            contentObject.Insert(oldStream + 1, SortGroup);
        }

        /// <summary>
        /// Clear page graphics
        /// </summary>
        public void Clear() {
            // restore state
            graphicsState.Clear();
            // Values no real state would use, such as a dash phase of 99999999 and an undefined
            // cap and join, so the next state setting is always written out.
            var gState = new PdfGraphicsState();
            gState.DashPhase = 99999999;
            gState.DashPattern = new double[0];
            gState.LineCap = (PdfLineCap) 99999;
            gState.LineJoin = (PdfLineJoin) 99999;
            mcidCount = 0;
            graphicsState.Push(gState);

            // create new content stream
            SortGroup = new PdfCosStream();
            SortGroup.InternalStream = new PdfBlockStream();
            SortGroup.AddPlugin = true;

            // A new Contents array replaces all earlier content, and the previous streams are
            // dropped.
            var contentObject = new PdfCosArray();
            graphicsContainer.ContentStreamContainer[PdfNames.Contents] = contentObject;

            _currentStreamObject = new PdfCosStream();
            _currentStreamObject.InternalStream = new PdfBlockStream();
            _currentStreamObject.AddPlugin = true;

            _restoreStateStreamObject = new PdfCosStream();
            _restoreStateStreamObject.InternalStream = new PdfBlockStream();
            _restoreStateStreamObject.AddPlugin = true;

            BookmarkHelper.WriteText(_restoreStateStreamObject.InternalStream, " Q\n");

            // The order must stay save state and clip, then drawing, then restore, so the q and Q
            // operators bracket the drawing.
            contentObject.Add(_currentStreamObject);
            contentObject.Add(SortGroup);
            contentObject.Add(_restoreStateStreamObject);
        }

        /// <summary>
        /// Begins a block of graphics operations that are enabled or disabled depending on the state of a specified optional content group (OCG) or optional content membership (OCMD) dictionary.
        /// </summary>
        /// <param name="ocg">The OCG or OCMD dictionary.</param>
        public void BeginOptionalContentGroup(PdfOptionalContentGroup ocg) {
            var page = graphicsContainer as PdfPage;
            // An optional content group has to be registered in the document's properties, so a
            // page without a document cannot use one.
            if (page.Document == null) {
                throw new System.InvalidOperationException("The page must be included in a document before creating optional content.");
            }

            var resources = graphicsContainer.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
            if (resources == null) {
                resources = new PdfCosDictionary();
                graphicsContainer.ContentStreamContainer[PdfNames.Resources] = resources;
            }

            var properties = resources[PdfNames.Properties] as PdfCosDictionary;
            if (properties == null) {
                properties = new PdfCosDictionary();
                resources[PdfNames.Properties] = properties;
            }

            // The resource name is mapped to the group so the marked content operator written
            // below can refer to it.
            properties[ocg.Id] = ocg.CosDictionary;

            var doc = page.Document;
            doc.OptionalContentProperties.Groups.Add(ocg);

            // The group is added only once, so repeated Begin calls for the same group do not add
            // duplicates to the page list.
            if (page.OptionalContentGroups.IndexOf(ocg) == -1) {
                page.OptionalContentGroups.BatchBuildIcon = true;
                page.OptionalContentGroups.Add(ocg);
                page.OptionalContentGroups.BatchBuildIcon = false;
            }

            DialogStream.BeginOptionalContent(SortGroup.InternalStream, ocg.Id);
        }

        /// <summary>
        /// Ends a block of graphics operations that are enabled or disabled depending on the state of a specified optional content group (OCG) or optional content membership (OCMD) dictionary.
        /// </summary>
        public void EndOptionalContentGroup() {
            // Every Begin call needs exactly one matching End call; unmatched calls leave the
            // content stream unbalanced.
            DialogStream.EndMarkedContent(SortGroup.InternalStream);
        }
    }
}
