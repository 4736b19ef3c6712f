using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Destinations;
using System.Globalization;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Standards;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a PDF document that can be opened for reading and modifying.
	/// </summary>
	public partial class PdfFixedDocument : PdfDocument
    {
        #region Private Variables

        /// <summary>
        /// Holds the state that BeginSave creates and EndSave consumes. EndSave reads it without a
        /// null check, so BeginSave must run first.
        /// </summary>
        private ConditionInvoker incrementalSaveState;
        private PdfDocumentFeatures documentFeatures;
        /// <summary>
        /// Passed to the incremental writers (SaveIncremental and BeginSave). InitDocument sets it to
        /// 1 when no document features were given, and to Reader.EnableResource when they were.
        /// </summary>
        private long incrementalSaveOffset;
        /// <summary>
        /// Snapshot taken at load time of the ReferencedObject behind each entry of
        /// Reader.UncheckDockingPane. Null slots are filled on demand by GetCosObjectByNumber
        /// through pdfFile.
        /// </summary>
        private PdfCosObject[] cosObjects;
        /// <summary>
        /// Recreated empty by every InitDocument call, so entries never survive a reload of the
        /// document.
        /// </summary>
        private Dictionary<PdfCosDictionary, PdfStructureElement> structureElements;
        private PdfVersionExtension versionExtension;
        private PdfPageCollection pages;
        private PdfOutlineItemCollection outline;
        private PdfForm form;
        private PdfNamedDestinationCollection namedDestinations;
        private PdfJavaScriptBlockCollection javaScriptBlocks;
        private PdfDocumentFileAttachmentCollection fileAttachments;
        private PdfOutputIntentCollection outputIntents;
        private PdfPageLabelingRangeCollection pageLabelingRanges;
        private PdfOptionalContentProperties optionalContentProperties;
        private PdfXmpMetadata xmpMetadata;
        private PdfAction openAction;
        private PdfJavaScriptAction beforeCloseAction;
        private PdfJavaScriptAction beforeSaveAction;
        private PdfJavaScriptAction afterSaveAction;
        private PdfJavaScriptAction beforePrintAction;
        private PdfJavaScriptAction afterPrintAction;
        private PdfDocumentInformation documentInformation;
        private PdfViewerPreferences viewerPreferences;
        private PdfStructureTree structureTree;
        private PdfMarkInformation markInformation;

        #endregion Private Variables

        #region Public Constructors

        /// <summary>
        /// Creates an empty PDF document.
        /// </summary>
        public PdfFixedDocument()
		{
            // No document features are stored here, so documentFeatures stays null and Save always
            // does a full rewrite rather than an incremental append.
            this.InitDocument(this.pdfFile);
        }

        /// <summary>
        /// Opens an existing PDF document for reading.
        /// </summary>
        /// <param name="fileName">Specifies the existing PDF document path to open.</param>
        public PdfFixedDocument(string fileName)
            :
            this(fileName, null, null)
        {
        }

        /// <summary>
        /// Opens an existing PDF document for reading and modifying.
        /// </summary>
        /// <param name="fileName">Specifies the existing PDF document path to open.</param>
        /// <param name="documentFeatures">Represents features that will be included in the document. Use only the features that you need to reduce resource usage.</param>
        /// <remarks>When using the property constructor, the file must be an existing one. When you call Save() on this object, the file will be overwritten.
        /// You should use this constructor in combination with <see cref="BeginSave(Stream)"/>, <see cref="EndSave()"/>, AppendFile() or InsertFile() save methods.
        /// Do not use Save() save methods when you use this constructor. Do not set PdfFixedDocument and the file to null (Nothing in VB) until you finish using the Save methods or AppendFile and InsertFile() methods.</remarks>
        public PdfFixedDocument(string fileName, PdfDocumentFeatures documentFeatures)
            :
            this(fileName, null, documentFeatures)
        {
        }

        /// <summary>
        /// Opens an existing password-protected PDF document for reading.
        /// </summary>
        /// <param name="fileName">Specifies the existing PDF document path to open.</param>
        /// <param name="password">Open password for password-protected PDF document.</param>
        public PdfFixedDocument(string fileName, string password)
            :
            this(fileName, password, null)
        {
        }

        /// <summary>
        /// Opens an existing password-protected PDF document for reading and modifying.
        /// </summary>
        /// <param name="fileName">Specifies the existing PDF document path to open.</param>
        /// <param name="password">Open password for password-protected PDF document.</param>
        /// <param name="documentFeatures">Represents features that will be included in the document. Use only the features that you need to reduce resource usage.</param>
        /// <remarks>When using the property constructor, the file must be an existing one. When you call Save() on this object, the file will be overwritten.
        /// You should use this constructor in combination with <see cref="BeginSave(Stream)"/>, <see cref="EndSave()"/>, AppendFile() or InsertFile() save methods.
        /// Do not use Save() save methods when you use this constructor. Do not set PdfFixedDocument and the file to null (Nothing in VB) until you finish using the Save methods or AppendFile and InsertFile() methods.</remarks>
        public PdfFixedDocument(string fileName, string password, PdfDocumentFeatures documentFeatures)
        {
            // Declared outside the try so the finally block can dispose a stream that was opened
            // before PdfFile or InitDocument threw.
            System.IO.FileStream fileStream = null;
            try
            {
                // FileShare.Read lets other readers open the same file while it is loaded. The
                // stream is closed again before the constructor returns.
                fileStream = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                this.pdfFile = new PdfFile(fileStream, password, documentFeatures);
				// Whether documentFeatures is null selects incremental or full saving in
				// Save(string, ...) and Save(Stream, ...), and it also selects the offset chosen
				// in InitDocument. It must be set before InitDocument runs.
				this.documentFeatures = documentFeatures;
                this.InitDocument(this.pdfFile);
                // The finally block still calls Dispose after this Close, which covers the path
                // where an exception skips this line.
                fileStream.Close();
            }
            finally
            {
                // fileStream is null only when the FileStream constructor itself threw.
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }

        /// <summary>
        /// Opens an existing PDF document for reading.
        /// </summary>
        /// <param name="stream">Specifies the existing PDF document stream to open.</param>
        public PdfFixedDocument(Stream stream)
            :
            this(stream, null, null)
        {
        }

        /// <summary>
        /// Opens an existing PDF document for reading and modifying.
        /// </summary>
        /// <param name="stream">Represents the PDF document stream to open.</param>
        /// <param name="documentFeatures">Represents features that will be included in the document. Use only the features that you need to reduce resource usage.</param>
        /// <remarks>When using the property constructor, the file must be an existing one. When you call Save() on this object, the file will be overwritten.
        /// You should use this constructor in combination with <see cref="BeginSave(Stream)"/>, <see cref="EndSave()"/>, AppendFile() or InsertFile() save methods.
        /// Do not use Save() save methods when you use this constructor. Do not set PdfFixedDocument and the file to null (Nothing in VB) until you finish using the Save methods or AppendFile and InsertFile() methods.</remarks>
        public PdfFixedDocument(Stream stream, PdfDocumentFeatures documentFeatures)
            :
            this(stream, null, documentFeatures)
        {
        }

        /// <summary>
        /// Opens an existing password-protected PDF document for reading.
        /// </summary>
        /// <param name="stream">Specifies the existing PDF document stream to open.</param>
        /// <param name="password">Open password for password-protected PDF document.</param>
        public PdfFixedDocument(Stream stream, string password)
            :
            this(stream, password, null)
        {
        }

        /// <summary>
        /// Opens an existing password-protected PDF document for reading and modifying.
        /// </summary>
        /// <param name="stream">Specifies the existing PDF document stream to open.</param>
        /// <param name="password">Open password for password-protected PDF document.</param>
        /// <param name="documentFeatures">Represents features that will be included in the document. Use only the features that you need to reduce resource usage.</param>
        /// <remarks>When using the property constructor, the file must be an existing one. When you call Save() on this object, the file will be overwritten.
        /// You should use this constructor in combination with <see cref="BeginSave(Stream)"/>, <see cref="EndSave()"/>, AppendFile() or InsertFile() save methods.
        /// Do not use Save() save methods when you use this constructor. Do not set PdfFixedDocument and the file to null (Nothing in VB) until you finish using the Save methods or AppendFile and InsertFile() methods.</remarks>
        public PdfFixedDocument(Stream stream, string password, PdfDocumentFeatures documentFeatures)
        {
            // The caller keeps ownership of the stream; this constructor neither closes nor
            // disposes it.
            this.pdfFile = new PdfFile(stream, password, documentFeatures);
			this.documentFeatures = documentFeatures;
            // As in the file constructor, documentFeatures is assigned before InitDocument because
            // InitDocument reads it.
            this.InitDocument(this.pdfFile);
        }

        /// <summary>
        /// Initialize document internal objects
        /// </summary>
        /// <param name="file">File handler wrapper that let document access underlying document data</param>
        internal PdfFixedDocument(PdfFile file)

        {
            // documentFeatures is left null, so this instance later saves with a full rewrite.
            this.InitDocument(file);
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Appends a PDF document to the current one. The PdfFixedDocument that represent the current PDF document include the file either read-only or read-write access.
        /// </summary>
        /// <param name="fileName">Specifies the existing PDF document path to append to the current one.</param>
        /// <exception cref="PdfException"> when this PdfFixedDocument is open for read only.</exception>
        public void AppendFile(string fileName)

        {
            // The file is opened read-only with FileShare.Read, and it is disposed in the finally
            // block even when InsertFile throws.
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                // The stream stays open for the whole merge and is disposed only after
                // AppendFile(Stream) returns.
                this.AppendFile(fileStream);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }

        /// <summary>
        /// Inserts a PDF document to the current one. The PdfFixedDocument that represent the current PDF document include the file either read-only or read-write access.
        /// </summary>
        /// <param name="pageIndex">PDF document position;  the position new PDF document will be inserted.</param>
        /// <param name="outlineIndex">Outline document position;  the position new PDF document outline will be inserted.</param>
        /// <param name="fileName">Specifies the existing PDF document path to insert into the current one.</param>
        /// <exception cref="PdfException"> when this PdfFixedDocument is open for read only.</exception>
        public void InsertFile(int pageIndex, int outlineIndex, string fileName)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                // Same opening rules as AppendFile(string). The stream is disposed after the merge
                // completes or fails.
                fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                this.InsertFile(pageIndex, outlineIndex, fileStream);
            }
            finally
            {
                if (fileStream != null)
                    fileStream.Dispose();
            }
        }

        /// <summary>
        /// Appends a PDF document to the current one. The PdfFixedDocument that represent the current PDF document include the file either read-only or read-write access.
        /// </summary>
        /// <param name="stream">Specifies the existing PDF document path to append to the current one.</param>
        /// <exception cref="PdfException"> when this PdfFixedDocument is open for read only.</exception>
        public void AppendFile(System.IO.Stream stream)
        {
            // Appending is an insert at the current end of both the page list and the outline.
            // Both counts are read before any page is added. Pages and Outline must be loaded;
            // with features that disable them these are null.
            this.InsertFile(this.Pages.Count, this.Outline.Count, stream);
        }

        /// <summary>
        /// Inserts a PDF document to the current one. The PdfFixedDocument that represent the current PDF document include the file either read-only or read-write access.
        /// </summary>
        /// <param name="pageIndex">PDF document position;  the position new PDF document will be inserted.</param>
        /// <param name="outlineIndex">Outline document position;  the position new PDF document outline will be inserted.</param>
        /// <param name="stream">Specifies the existing PDF document path to insert into the current one.</param>
        /// <exception cref="PdfException"> when this PdfFixedDocument is open for read only.</exception>
        public void InsertFile(int pageIndex, int outlineIndex, System.IO.Stream stream)
        {
            // Merges another PDF into this one. The order is: pages first, then named and link
            // destinations, then outline, JavaScript, attachments and the optional content display
            // tree. Destination fixing reads the already inserted pages, so pages must come first.
            PdfFile insertFile;
            insertFile = new PdfFile(stream);

            PdfPage page = null;

            // A one-element array reused on every iteration to pass the single page index to
            // CopyPages.
            int[] pageno = new int[] { 0 };

            for (int i = 0; i < insertFile.PageCount; i++)
            {
                pageno[0] = i;
                // Page i of the inserted file lands at pageIndex + i, which keeps the source
                // order. Example: with pageIndex 3, source pages 0, 1 and 2 become pages 3, 4 and
                // 5.
                page = insertFile.CopyPages(pageno, true)[0];
                this.Pages.Insert(pageIndex + i, page);
            }

            PdfOutlineItemCollection insertOutline = insertFile.ExtractOutlines();
            PdfNamedDestinationCollection insertDest = insertFile.ExtractNamedDestinations(true);

            // Page-number destinations in the inserted file count from its first page, so they are
            // shifted by pageIndex. Example: page 2 inserted at 5 becomes page 7. Named
            // destinations resolved later take the already shifted value.
            for (int i = 0; i < insertDest.Count; i++)
            {
                if (insertDest[i].Destination is PdfPageNumberDestination)
                {
                    ((PdfPageNumberDestination)insertDest[i].Destination).PageNumber = ((PdfPageNumberDestination)insertDest[i].Destination).PageNumber + pageIndex;
                }
            }

            // Must run after the page loop, because it indexes doc.Pages[i + pageIndex] for every
            // inserted page.
            this.CheckDestinations(this, pageIndex, insertFile.PageCount, insertDest);
            // Rewrites outline destinations before the items are attached to this document's
            // outline.
            this.CheckOutlineDestinations(this, pageIndex, insertOutline, insertDest);

            // Top-level outline items keep their order and start at outlineIndex. Nested items
            // move with their parents.
            for (int i = 0; i < insertOutline.Count; i++)
            {
                this.Outline.Insert(i + outlineIndex, insertOutline[i]);
            }

            PdfJavaScriptBlockCollection js = insertFile.ExtractJavaScriptFragments();
            // Suffix counter reused by the JavaScript and attachment loops; both reset it per
            // item.
            int count = 0;

            for (int i = 0; i < js.Count; i++)
            {
                count = 0;

                // Name clashes are resolved by appending suffixes cumulatively, not by replacing
                // the suffix. Example: an existing "a" makes the new block "a_0"; if that also
                // exists it becomes "a_0_1", then "a_0_1_2", and so on until the name is free.
                if (this.JavaScriptBlocks[js[i].Name] != null)
                {
                    js[i].Name = js[i].Name + "_" + count.ToString();

                    while (this.JavaScriptBlocks[js[i].Name] != null)
                    {
                        count = count + 1;
                        js[i].Name = js[i].Name + "_" + count.ToString();
                    }
                }

                this.JavaScriptBlocks.Add(js[i]);
            }

            // Attachments are deduplicated by EntryName.Value using the same cumulative "_n"
            // suffix scheme as the JavaScript blocks.
            PdfDocumentFileAttachmentCollection insertFiles = insertFile.ExtractFileAttachments();

            for (int i = 0; i < insertFiles.Count; i++)
            {
                count = 0;

                if (this.FileAttachments[insertFiles[i].EntryName.Value] != null)
                {
                    insertFiles[i].EntryName.Value = insertFiles[i].EntryName.Value + "_" + count.ToString();

                    while (this.FileAttachments[insertFiles[i].EntryName.Value] != null)
                    {
                        count = count + 1;
                        insertFiles[i].EntryName.Value = insertFiles[i].EntryName.Value + "_" + count.ToString();
                    }
                }

                this.FileAttachments.Add(insertFiles[i]);
            }

            // The display tree is merged only when this document already has optional content
            // properties. Otherwise the inserted file's order array is ignored.
            if (this.optionalContentProperties != null)
            {
                // merge the display tree of the inserted file into the current one.
                if (insertFile.Reader.DisconnectPciture != null)
                {
                    // The D entry of the inserted file's properties holds the Order array that is
                    // merged below.
                    PdfCosDictionary trailerCos = insertFile.Reader.DisconnectPciture[PdfNames.D] as PdfCosDictionary;

                    if (trailerCos != null)
                    {
                        PdfCosArray orderArray = trailerCos[PdfNames.Order] as PdfCosArray;

                        if (orderArray != null)
                        {
                            // A throwaway root that only collects the loaded nodes. Only its
                            // children are moved into the real display tree; the root itself is
                            // never added.
                            PdfOptionalContentDisplayTreeNode otnode = new PdfOptionalContentDisplayTreeNode("dummy");
                            this.LoadDisplayTreeNodes(otnode, orderArray); // recursive call

                            // add recursive children and leaves
                            for (int i = 0; i < otnode.Nodes.Count; i++)
                            {
                                this.optionalContentProperties.DisplayTree.Nodes.Add(otnode.Nodes[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds display tree nodes from an Order array. Indirect references become group nodes,
        /// but only when one of this document's groups has the same OriginalObjectNumber; unmatched
        /// references are dropped. Strings become label nodes. A nested array becomes the children
        /// of the node created just before it, or of parentNode when no node precedes it.
        /// </summary>
        private void LoadDisplayTreeNodes(PdfOptionalContentDisplayTreeNode parentNode, PdfCosArray otnodeArray)
        {
            // Starts as parentNode so that a nested array at the very start of the array attaches
            // to the parent.
            PdfOptionalContentDisplayTreeNode node = parentNode;

            for (int i = 0; i < otnodeArray.Length; i++)
            {
                PdfCosIndirectReference reference = otnodeArray[i] as PdfCosIndirectReference;

                if (reference != null)
                {
                    // search for and save a reference
                    for (int j = 0; j < this.optionalContentProperties.Groups.Count; j++)
                    {
                        // Every group whose original object number matches gets its own node, so
                        // duplicate numbers produce duplicate nodes. Matching uses object numbers
                        // only; generation numbers are not compared.
                        if ((this.optionalContentProperties.Groups[j].CosDictionary as PdfCosDictionaryContainer).OriginalObjectNumber == reference.ObjectNumber)
                        {
                            node = new PdfOptionalContentDisplayTreeNode(this.optionalContentProperties.Groups[j]);
                            parentNode.Nodes.Add(node);
                        }
                    }
                }
                else
                {
                    // save a reference
                    PdfCosString cosString = otnodeArray[i] as PdfCosString;

                    if (cosString != null)
                    {
                        node = new PdfOptionalContentDisplayTreeNode(cosString.Value);
                        parentNode.Nodes.Add(node);
                    }
                    else
                    {
                        PdfCosArray cosArrayGroup = otnodeArray[i] as PdfCosArray;

                        if (cosArrayGroup != null)
                        {
                            // Recursion depth follows the nesting depth of the Order array. There
                            // is no cycle guard, but a cycle is only possible through arrays
                            // nested directly in one another.
                            this.LoadDisplayTreeNodes(node, cosArrayGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites link annotations on the freshly inserted pages, covering both the link's own
        /// destination and the destination of a GoTo action. Named destinations are replaced by the
        /// inserted file's target; names it does not define are left unchanged. Page-number
        /// destinations become direct page destinations offset by pageIndex.
        /// </summary>
        private void CheckDestinations(PdfFixedDocument doc, int pageIndex, int insertPageCount, PdfNamedDestinationCollection insert)
        {
            // Only the inserted range is visited, from pageIndex to pageIndex + insertPageCount -
            // 1; existing pages are left alone.
            for (int i = 0; i < insertPageCount; i++)
            {
                PdfAnnotationCollection annotationColl = doc.Pages[i + pageIndex].Annotations;
                int c = 0;

                while (c < annotationColl.Count)
                {
                    if (annotationColl[c] is PdfLinkAnnotation)
                    {
                        // retrieve destinations.
                        if (((PdfLinkAnnotation)annotationColl[c]).Destination != null)
                        {
                            if (((PdfLinkAnnotation)annotationColl[c]).Destination.Type == PdfDestinationType.NamedDestination)
                            {
                                // Looks the name up only in the inserted file's destinations, not
                                // in this document's NamedDestinations.
                                PdfNamedDestination dest = insert[((PdfNamedDestination)((PdfLinkAnnotation)annotationColl[c]).Destination).Name];

                                if (dest != null)
                                {
                                    ((PdfLinkAnnotation)annotationColl[c]).Destination = dest.Destination;
                                }
                            }
                            else if (((PdfLinkAnnotation)annotationColl[c]).Destination.Type == PdfDestinationType.PageNumberDestination)
                            {
                                PdfPageNumberDestination pnd = ((PdfLinkAnnotation)annotationColl[c]).Destination as PdfPageNumberDestination;

                                // The view parameters are copied into a new array so that the new
                                // destination does not share the array of the page-number
                                // destination.
                                PdfCosArray destArray = new PdfCosArray();

                                for (int k = 0; k < pnd.DestinationArray.Length; k++)
                                {
                                    destArray.Add(pnd.DestinationArray[k]);
                                }

                                PdfPageDirectDestination dest = null;

                                // Example: pageIndex 4 with PageNumber 1 targets document page 5.
                                // When the sum reaches past the last page, dest stays null and the
                                // link loses its destination.
                                if (pageIndex + pnd.PageNumber < doc.Pages.Count)
                                {
                                    dest = new PdfPageDirectDestination(destArray);
                                    dest.Page = doc.Pages[pageIndex + pnd.PageNumber];
                                }

                                ((PdfLinkAnnotation)annotationColl[c]).Destination = dest;
                            }
                        }
                        else
                        {
                            // retrieve action destination when there is no destination.
                            PdfGoToAction gtAction = ((PdfLinkAnnotation)annotationColl[c]).Action as PdfGoToAction;

                            if (gtAction != null)
                            {
                                if (gtAction.Destination != null)
                                {
                                    // The same rules as for a direct link destination, applied to
                                    // the destination of a GoTo action.
                                    if (gtAction.Destination.Type == PdfDestinationType.NamedDestination)
                                    {
                                        PdfNamedDestination dest = insert[((PdfNamedDestination)gtAction.Destination).Name];

                                        if (dest != null)
                                        {
                                            gtAction.Destination = dest.Destination;
                                        }
                                    }
                                    else if (gtAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                                    {
                                        PdfPageNumberDestination pnd = gtAction.Destination as PdfPageNumberDestination;

                                        PdfCosArray destArray = new PdfCosArray();

                                        for (int k = 0; k < pnd.DestinationArray.Length; k++)
                                        {
                                            destArray.Add(pnd.DestinationArray[k]);
                                        }

                                        PdfPageDirectDestination dest = null;

                                        // An out-of-range target leaves the action's destination
                                        // null, as for direct link destinations.
                                        if (pageIndex + pnd.PageNumber < doc.Pages.Count)
                                        {
                                            dest = new PdfPageDirectDestination(destArray);
                                            dest.Page = doc.Pages[pageIndex + pnd.PageNumber];
                                        }

                                        gtAction.Destination = dest;
                                    }
                                }
                            }
                        }

                    }

                    c = c + 1;
                }
            }
        }

        /// <summary>
        /// Outline counterpart of CheckDestinations. It recurses into child items and applies the
        /// same named and page-number rules. Unlike the link version, there is no range check
        /// before indexing doc.Pages.
        /// </summary>
        private void CheckOutlineDestinations(PdfFixedDocument doc, int pageIndex, PdfOutlineItemCollection outlineColl, PdfNamedDestinationCollection insert)
        {
            for (int i = 0; i < outlineColl.Count; i++)
            {
                // retrieve existing destination (if any).
                if (outlineColl[i].Destination != null)
                {
                    if (outlineColl[i].Destination.Type == PdfDestinationType.NamedDestination)
                    {
                        PdfNamedDestination dest = insert[((PdfNamedDestination)outlineColl[i].Destination).Name];

                        if (dest != null)
                        {
                            outlineColl[i].Destination = dest.Destination;
                        }
                    }
                    else if (outlineColl[i].Destination.Type == PdfDestinationType.PageNumberDestination)
                    {
                        PdfPageNumberDestination pnd = outlineColl[i].Destination as PdfPageNumberDestination;

                        PdfCosArray destArray = new PdfCosArray();

                        for (int k = 0; k < pnd.DestinationArray.Length; k++)
                        {
                            destArray.Add(pnd.DestinationArray[k]);
                        }

                        PdfPageDirectDestination dest = new PdfPageDirectDestination(destArray);
                        // The page number is relative to the inserted file, so pageIndex is added
                        // to place it within this document.
                        dest.Page = doc.Pages[pageIndex + pnd.PageNumber];

                        outlineColl[i].Destination = dest;
                    }
                }
                else
                {
                    // retrieve action destination when there is no destination.
                    PdfGoToAction gtAction = outlineColl[i].Action as PdfGoToAction;

                    if (gtAction != null)
                    {
                        if (gtAction.Destination != null)
                        {
                            if (gtAction.Destination.Type == PdfDestinationType.NamedDestination)
                            {
                                PdfNamedDestination dest = insert[((PdfNamedDestination)gtAction.Destination).Name];

                                if (dest != null)
                                {
                                    gtAction.Destination = dest.Destination;
                                }
                            }
                            else if (gtAction.Destination.Type == PdfDestinationType.PageNumberDestination)
                            {
                                PdfPageNumberDestination pnd = gtAction.Destination as PdfPageNumberDestination;

                                PdfCosArray destArray = new PdfCosArray();

                                for (int k = 0; k < pnd.DestinationArray.Length; k++)
                                {
                                    destArray.Add(pnd.DestinationArray[k]);
                                }

                                PdfPageDirectDestination dest = new PdfPageDirectDestination(destArray);
                                dest.Page = doc.Pages[pageIndex + pnd.PageNumber];

                                gtAction.Destination = dest;
                            }
                        }
                    }
                }

                // Child items are visited after their parent, depth first.
                if (outlineColl[i].Items.Count > 0)
                {
                    this.CheckOutlineDestinations(doc, pageIndex, outlineColl[i].Items, insert);
                }
            }
        }

        #endregion Public Methods

        #region Public Overridden Methods

        /// <summary>
        /// Saves the PDF document modifications into the specified access read-write stream. The PdfFixedDocument has been designed to open a PDF file either completely in memory or access the hard disk through a read-only (seek-only) read-write. The document can be saved either using the Save method or the BeginSave and EndSave methods.
        /// </summary>
        /// <param name="fileName">Specifies the PDF document file to save.</param>
        /// <param name="securityHandler">Represents security handling for protecting content access and document modifications.</param>
        /// <param name="enableObjectCompression">Switch on / off the compression of the PDF objects. Objects compression result in a smaller size of the PDF file. PDF documents with compressed objects can only be viewed with Adobe Acrobat version 5.0 or above.</param>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjunction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/>.
        /// In any case the saved file should be the same as the one used to construct PdfFile object.</para></remarks>
        override public void Save(string fileName, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            // With document features the existing file is opened and appended to. Without them
            // FileMode.Create truncates the file and writes the whole document again.
            FileMode fileMode = (this.documentFeatures != null) ? System.IO.FileMode.Open : System.IO.FileMode.Create;

            using (System.IO.FileStream fileStream = new FileStream(fileName, fileMode, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
            {
                if (this.documentFeatures != null)
                {
                    // Positions the stream at the end of the existing bytes so that the
                    // incremental update is written after them.
                    long pos = fileStream.Seek(0, System.IO.SeekOrigin.End);
                    this.Save(fileStream, securityHandler, enableObjectCompression);
                    fileStream.Flush();
                    fileStream.Close();
                }
                else
                {
                    // An 8 MiB buffer (8388608 bytes) in front of the file for the full rewrite.
                    System.IO.BufferedStream fileStreamBuffer = new BufferedStream(fileStream, 8388608);
                    this.Save(fileStreamBuffer, securityHandler, enableObjectCompression);
                    // The buffer must be flushed before the file stream, otherwise bytes still
                    // held in the buffer would never reach the file.
                    fileStreamBuffer.Flush();
                    fileStream.Flush();
                }
            }
        }

        /// <summary>
        /// Exposes the state created by BeginSave; it is null before the first BeginSave.
        /// </summary>
        internal ConditionInvoker IncrementalSaveState
        {
            get
            {
                return this.incrementalSaveState;
            }

        }

        internal Dictionary<PdfCosDictionary, PdfStructureElement> StructureElements
        {
            get
            {
                return this.structureElements;
            }
        }

        #endregion Public Overriden Methods

        #region Public Properties

        /// <summary>
        /// Indicates the PDF version that should be implemented in saved PDF documents.
        /// </summary>
        public PdfVersion PdfVersion
        {
            get
            {
                PdfVersion version = PdfVersion.Unknown;

                // A Version entry in the Catalog dictionary takes precedence. Otherwise
                // the version from Reader.HidePackage is used, prefixed with "/" so that both
                // sources compare as name strings.
                string strVersion = this.DisableMenuItem.Catalog.GetKeyValueAsString(PdfNames.Version, "");

                if (strVersion == "")
                {
                    strVersion = "/" + this.pdfFile.Reader.HidePackage;
                }

                // Any string not listed, such as "/1.8", is reported as PdfVersion.Unknown.
                switch (strVersion)
                {
                    case "/1.0":
                        version = PdfVersion.Version10;
                        break;

                    case "/1.1":
                        version = PdfVersion.Version11;
                        break;

                    case "/1.2":
                        version = PdfVersion.Version12;
                        break;

                    case "/1.3":
                        version = PdfVersion.Version13;
                        break;

                    case "/1.4":
                        version = PdfVersion.Version14;
                        break;

                    case "/1.5":
                        version = PdfVersion.Version15;
                        break;

                    case "/1.6":
                        version = PdfVersion.Version16;
                        break;

                    case "/1.7":
                        version = PdfVersion.Version17;
                        break;

                    case "/2.0":
                        version = PdfVersion.Version20;
                        break;
                }

                return version;
            }

            set
            {
                // Unknown is rejected because it has no name to write.
                if (value == PdfVersion.Unknown)
                {
                    throw new ArgumentOutOfRangeException("PdfVersion", "PdfVersion cannot be set to unknown.");
                }

                // The "/1.4" default is only kept for enum values not covered by the switch.
                string strVersion = "/1.4";

                switch (value)
                {
                    case PdfVersion.Version10:
                        strVersion = "/1.0";
                        break;

                    case PdfVersion.Version11:
                        strVersion = "/1.1";
                        break;

                    case PdfVersion.Version12:
                        strVersion = "/1.2";
                        break;

                    case PdfVersion.Version13:
                        strVersion = "/1.3";
                        break;

                    case PdfVersion.Version14:
                        strVersion = "/1.4";
                        break;

                    case PdfVersion.Version15:
                        strVersion = "/1.5";
                        break;

                    case PdfVersion.Version16:
                        strVersion = "/1.6";
                        break;

                    case PdfVersion.Version17:
                        strVersion = "/1.7";
                        break;

                    case PdfVersion.Version20:
                        strVersion = "/2.0";
                        break;
                }

                // Writes a Version entry, which the getter then prefers over
                // Reader.HidePackage.
                this.DisableMenuItem.Catalog[PdfNames.Version] = new Mivoza.Pdf.Core.Cos.PdfCosName(strVersion);
            }
        }

        /// <summary>
        /// Represents an extension to the PDF version.
        /// </summary>
        public PdfVersionExtension VersionExtension
        {
            get
            {
                return this.versionExtension;
            }
            set
            {
                // Assigning the same instance does nothing, so re-setting the value does not
                // rewrite the dictionary.
                if (this.versionExtension != value)
                {
                    this.versionExtension = value;

                    if (this.versionExtension != null)
                    {
                        PdfCosDictionary extensionsDict = this.DisableMenuItem.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensionsDict == null)
                        {
                            extensionsDict = new PdfCosDictionary();
                            this.DisableMenuItem.Catalog[PdfNames.Extensions] = extensionsDict;
                        }

                        // Keyed by the extension's developer ID. A new entry takes the extension's
                        // whole dictionary; an existing one only has its ExtensionLevel and
                        // BaseVersion replaced, so other keys in it are kept.
                        PdfCosDictionary adbeDict = extensionsDict[this.versionExtension.ExtensionDeveloperID] as PdfCosDictionary;

                        if (adbeDict == null)
                        {
                            extensionsDict[this.versionExtension.ExtensionDeveloperID] = this.versionExtension.BatchBuildIcon;
                        }
                        else
                        {
                            adbeDict[PdfNames.ExtensionLevel] = this.versionExtension.BatchBuildIcon[PdfNames.ExtensionLevel];
                            adbeDict[PdfNames.BaseVersion] = this.versionExtension.BatchBuildIcon[PdfNames.BaseVersion];
                        }
                    }
                    else
                    {
                        // Clearing only touches the ADBE entry. It nulls the two keys and leaves
                        // the ADBE and Extensions dictionaries in place, whatever developer ID the
                        // removed extension used.
                        PdfCosDictionary extensionsDict = this.DisableMenuItem.Catalog[PdfNames.Extensions] as PdfCosDictionary;

                        if (extensionsDict != null)
                        {
                            PdfCosDictionary adbeDict = extensionsDict[PdfNames.ADBE] as PdfCosDictionary;

                            if (adbeDict != null)
                            {
                                adbeDict[PdfNames.ExtensionLevel] = null;
                                adbeDict[PdfNames.BaseVersion] = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Represents the PDF document collection of pages.
        /// </summary>
        public PdfPageCollection Pages
        {
            get
            {
                return this.pages;
            }
        }

        /// <summary>
        /// Represents the PDF document outline.
        /// </summary>
        public PdfOutlineItemCollection Outline
        {
            get
            {
                return this.outline;
            }
        }

        /// <summary>
        /// Represents the PDF document form.
        /// </summary>
        public PdfForm Form
        {
            get
            {
                return this.form;
            }
        }

        /// <summary>
        /// Represents the PDF document collection of named destinations.
        /// </summary>
        public PdfNamedDestinationCollection NamedDestinations
        {
            get
            {
                return this.namedDestinations;
            }
        }

        /// <summary>
        /// Represents the PDF document collection of JavaScript blocks.
        /// </summary>
        public PdfJavaScriptBlockCollection JavaScriptBlocks
        {
            get
            {
                return this.javaScriptBlocks;
            }
        }

        /// <summary>
        /// Represents the PDF document collection of file attachments.
        /// </summary>
        public PdfDocumentFileAttachmentCollection FileAttachments
        {
            get
            {
                return this.fileAttachments;
            }
        }

        /// <summary>
        /// Represents the PDF document collection of output intents.
        /// </summary>
        public PdfOutputIntentCollection OutputIntents
        {
            get
            {
                return this.outputIntents;
            }
            set
            {
                // The field and the catalog entry are always updated together; null removes
                // OutputIntents.
                this.outputIntents = value;

                if (this.outputIntents != null)
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = this.outputIntents.SortCommand;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OutputIntents] = null;
                }
            }
        }

        /// <summary>
        /// Represents the PDF document collection of page labelingrange.
        /// </summary>
        public PdfPageLabelingRangeCollection PageLabelingRanges
        {
            get
            {
                return this.pageLabelingRanges;
            }
        }

        /// <summary>
        /// Represents the PDF document optional content properties.
        /// </summary>
        public PdfOptionalContentProperties OptionalContentProperties
        {
            get
            {
                return this.optionalContentProperties;
            }
            set
            {
                // Null removes OCProperties from the dictionary. At save, UpdateOptionalContent
                // also removes it when there are no groups.
                this.optionalContentProperties = value;

                if (this.optionalContentProperties != null)
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = this.optionalContentProperties.CosDictionary;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.OCProperties] = null;
                }
            }
        }

        /// <summary>
        /// Represents the PDF document XMP metadata.
        /// </summary>
        public PdfXmpMetadata XmpMetadata
        {
            get
            {
                return this.xmpMetadata;
            }
            set
            {
                this.xmpMetadata = value;

                if (this.xmpMetadata != null)
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = this.xmpMetadata.MetadataStream;
                }
                else
                {
                    this.pdfFile.Catalog[PdfNames.Metadata] = null;
                }
            }
        }

        /// <summary>
        /// Represents the action to perform when the document is opened.
        /// </summary>
        public PdfAction OpenAction
        {
            get
            {
                return this.openAction;
            }
            set
            {
                this.openAction = value;

                if (this.openAction != null)
                {
                    this.DisableMenuItem.Catalog[PdfNames.OpenAction] = this.openAction.CosAction;
                }
                else
                {
                    this.DisableMenuItem.Catalog[PdfNames.OpenAction] = null;
                }
            }
        }

        /// <summary>
        /// Represents JavaScript action to be performed when the document is about to close.
        /// </summary>
        public PdfJavaScriptAction BeforeCloseAction
        {
            get
            {
                return this.beforeCloseAction;
            }
            set
            {
                this.beforeCloseAction = value;
                this.SetAdditionalAction(PdfNames.WC, this.beforeCloseAction);
            }
        }

        /// <summary>
        /// Represents JavaScript action to be performed before the document is saved.
        /// </summary>
        public PdfJavaScriptAction BeforeSaveAction
        {
            get
            {
                return this.beforeSaveAction;
            }
            set
            {
                this.beforeSaveAction = value;
                this.SetAdditionalAction(PdfNames.WS, this.beforeSaveAction);
            }
        }

        /// <summary>
        /// Represents JavaScript action to be performed after the document is saved.
        /// </summary>
        public PdfJavaScriptAction AfterSaveAction
        {
            get
            {
                return this.afterSaveAction;
            }
            set
            {
                this.afterSaveAction = value;
                this.SetAdditionalAction(PdfNames.DS, this.afterSaveAction);
            }
        }

        /// <summary>
        /// Represents JavaScript action to be performed before the document is printed.
        /// </summary>
        public PdfJavaScriptAction BeforePrintAction
        {
            get
            {
                return this.beforePrintAction;
            }
            set
            {
                this.beforePrintAction = value;
                this.SetAdditionalAction(PdfNames.WP, this.beforePrintAction);
            }
        }

        /// <summary>
        /// Represents JavaScript action to be performed after the document is printed.
        /// </summary>
        public PdfJavaScriptAction AfterPrintAction
        {
            get
            {
                return this.afterPrintAction;
            }
            set
            {
                this.afterPrintAction = value;
                this.SetAdditionalAction(PdfNames.DP, this.afterPrintAction);
            }
        }

        /// <summary>
        /// Represents the PDF document information.
        /// </summary>
        public PdfDocumentInformation DocumentInformation
        {
            get
            {
                return this.documentInformation;
            }
            set
            {
                // Only a different instance is written back.
                if (this.documentInformation != value)
                {
                    this.documentInformation = value;

                    if (this.documentInformation != null)
                    {
                        this.DisableMenuItem.Info = this.documentInformation.SortCommand;
                    }
                    else
                    {
                        this.DisableMenuItem.Info = null;
                        // Metadata is removed together with the information dictionary so that XMP
                        // and the information dictionary do not disagree.
                        this.DisableMenuItem.Catalog[PdfNames.Metadata] = null; // required to be at sync with document information dictionary
                    }
                }
            }
        }

        /// <summary>
        /// Represents the PDF document viewer preferences.
        /// </summary>
        public PdfViewerPreferences ViewerPreferences
        {
            get
            {
                return this.viewerPreferences;
            }
            set
            {
                if (this.viewerPreferences != value)
                {
                    this.viewerPreferences = value;

                    if (this.viewerPreferences != null)
                    {
                        this.DisableMenuItem.Catalog[PdfNames.ViewerPreferences] = this.viewerPreferences.CosDictionary;
                    }
                    else
                    {
                        this.DisableMenuItem.Catalog[PdfNames.ViewerPreferences] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Represents the PDF document display mode.
        /// </summary>
        public PdfDisplayMode DisplayMode
        {
            get
            {
                PdfDisplayMode displayMode = PdfDisplayMode.UseNone;

                // A missing PageMode entry reads as UseNone.
                string strDisplayMode = this.DisableMenuItem.Catalog.GetKeyValueAsString(PdfNames.PageMode, "/UseNone");

                switch (strDisplayMode)
                {
                    case "/UseNone":
                        displayMode = PdfDisplayMode.UseNone;
                        break;

                    case "/UseOutlines":
                        displayMode = PdfDisplayMode.UseOutlines;
                        break;

                    case "/UseThumbs":
                        displayMode = PdfDisplayMode.UseThumbs;
                        break;

                    case "/FullScreen":
                        displayMode = PdfDisplayMode.FullScreen;
                        break;

                    case "/UseOC":
                        displayMode = PdfDisplayMode.UseOC;
                        break;

                    case "/UseAttachments":
                        displayMode = PdfDisplayMode.UseAttachments;
                        break;
                }

                return displayMode;
            }

            set
            {
                // Nothing is written when the value is unchanged, so a document without PageMode
                // stays without it when UseNone is assigned. The enum name is written directly as
                // the PDF name, so enum names must match the PDF names exactly.
                if (this.DisplayMode != value)
                {
                    this.DisableMenuItem.Catalog[PdfNames.PageMode] = new Mivoza.Pdf.Core.Cos.PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Represents the PDF document page layout.
        /// </summary>
        public PdfPageLayout PageLayout
        {
            get
            {
                // A missing or unrecognised PageLayout reads as ReaderDefault.
                PdfPageLayout pageLayout = PdfPageLayout.ReaderDefault;

                string strPageLayout = this.DisableMenuItem.Catalog.GetKeyValueAsString(PdfNames.PageLayout, "");

                switch (strPageLayout)
                {
                    case "/SinglePage":
                        pageLayout = PdfPageLayout.SinglePage;
                        break;

                    case "/OneColumn":
                        pageLayout = PdfPageLayout.OneColumn;
                        break;

                    case "/TwoColumnLeft":
                        pageLayout = PdfPageLayout.TwoColumnLeft;
                        break;

                    case "/TwoColumnRight":
                        pageLayout = PdfPageLayout.TwoColumnRight;
                        break;

                    case "/TwoPageLeft":
                        pageLayout = PdfPageLayout.TwoPageLeft;
                        break;

                    case "/TwoPageRight":
                        pageLayout = PdfPageLayout.TwoPageRight;
                        break;
                }

                return pageLayout;
            }
            set
            {
                // ReaderDefault is represented by removing the key rather than by writing a name.
                if (value == PdfPageLayout.ReaderDefault)
                {
                    this.DisableMenuItem.Catalog.DisposeDirectory("/PageLayout");
                }
                else
                {
                    this.DisableMenuItem.Catalog[PdfNames.PageLayout] = new Mivoza.Pdf.Core.Cos.PdfCosName("/" + value.ToString());
                }
            }
        }

        /// <summary>
        /// Represents a global structure tree for the document. Tags in the structure tree are called structure elements.
        /// </summary>
        public PdfStructureTree StructureTree
        {
            get
            {
                // Loaded lazily on first read, and only when a StructTreeRoot exists; otherwise
                // null is returned and nothing is created.
                if (this.structureTree == null)
                {
                    PdfCosDictionary logicalStructDictCos = this.DisableMenuItem.Catalog[PdfNames.StructTreeRoot] as PdfCosDictionary;

                    if (logicalStructDictCos != null)
                    {
                        this.structureTree = new PdfStructureTree(logicalStructDictCos, this);
                        // The tree is linked back to this document both when it is loaded and when
                        // it is assigned.
                        this.structureTree.DisconnectDomain = this;
                    }
                }

                return this.structureTree;
            }

            set
            {
                this.structureTree = value;

                if (this.structureTree != null)
                {
                    this.DisableMenuItem.Catalog[PdfNames.StructTreeRoot] = this.structureTree.EnableBookmark;
                    this.structureTree.DisconnectDomain = this;
                }
                else
                {
                    this.DisableMenuItem.Catalog[PdfNames.StructTreeRoot] = null;
                }
            }
        }

        /// <summary>
        /// Represents the PDF document logical structure mark information
        /// </summary>
        public PdfMarkInformation MarkInformation
        {
            get
            {
                return this.markInformation;
            }
            set
            {
                this.markInformation = value;

                if (this.markInformation != null)
                {
                    this.DisableMenuItem.Catalog[PdfNames.MarkInfo] = this.markInformation.SortCommand;
                }
                else
                {
                    this.DisableMenuItem.Catalog[PdfNames.MarkInfo] = null;
                }
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Maintains one entry of the catalog's additional-actions (AA) dictionary. A null action
        /// removes that entry, and the AA dictionary itself is dropped once it becomes empty.
        /// </summary>
        private void SetAdditionalAction(PdfCosName name, PdfAction action)
        {
            if (action != null)
            {
                PdfCosDictionary additionalActionDict = this.DisableMenuItem.Catalog[PdfNames.AA] as PdfCosDictionary;
                if (additionalActionDict == null)
                {
                    additionalActionDict = new PdfCosDictionary();
                    this.DisableMenuItem.Catalog[PdfNames.AA] = additionalActionDict;
                }

                additionalActionDict[name] = action.CosAction;
            }
            else
            {
                PdfCosDictionary additionalActionDict = this.DisableMenuItem.Catalog[PdfNames.AA] as PdfCosDictionary;

                if (additionalActionDict != null)
                {
                    additionalActionDict[name] = null;

                    if (additionalActionDict.Count == 0)
                    {
                        this.DisableMenuItem.Catalog[PdfNames.AA] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the save session ID to every page. Pages that were not loaded are skipped, which
        /// is why the field is checked rather than the property.
        /// </summary>
        internal void PreparePagesForSave(int sessionID)
        {
            if (this.pages != null)
            {
                for (int i = 0; i < this.Pages.Count; i++)
                {
                    this.Pages[i].PrepareForSave(sessionID);
                }
            }
        }

        /// <summary>
        /// Clears Parent on every root field and merges each field's DR resources into the form's
        /// DR before saving.
        /// </summary>
        private void UpdateFormResources()
        {
            if (this.Form != null)
            {
                PdfCosDictionary drDict = this.Form.CosDictionary[PdfNames.DR] as PdfCosDictionary;

                if (this.Form != null)
                {
                    PdfCosArray fieldRootsArray = this.Form.CosDictionary[PdfNames.Fields] as PdfCosArray;

                    if (fieldRootsArray != null)
                    {
                        for (int i = 0; i < fieldRootsArray.Length; i++)
                        {
                            PdfCosDictionary fielddict = fieldRootsArray[i] as PdfCosDictionary;

                            if (fielddict != null)
                            {
                                bool flg;

                                // The EditXmlFile flag is saved and restored so that clearing
                                // Parent leaves the dictionary's flag as it was.
                                flg = fielddict.EditXmlFile;
                                fielddict[PdfNames.Parent] = null;
                                fielddict.EditXmlFile = flg;

                                PdfCosDictionary fieldresdict = fielddict[PdfNames.DR] as PdfCosDictionary;

                                if (fieldresdict != null)
                                {
                                    // Resources are accumulated field by field. The result
                                    // replaces the form's DR even when no field had resources.
                                    drDict = ViewTable.MergeResources(drDict, fieldresdict);
                                }
                            }
                        }
                    }

                    this.Form.CosDictionary[PdfNames.DR] = drDict;
                }
            }
        }

        /// <summary>
        /// Rewrites the JavaScript name tree from the collection. An empty collection leaves any
        /// existing tree untouched.
        /// </summary>
        private void UpdateJavaScriptBlocks()
        {
            if (this.javaScriptBlocks != null)
            {
                if (this.javaScriptBlocks.Count > 0)
                {
                    PdfCosDictionary names = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (names == null)
                    {
                        names = new PdfCosDictionary();
                        this.pdfFile.Catalog[PdfNames.Names] = names;
                    }

                    PdfCosDictionary jsDic = names[PdfNames.JavaScript] as PdfCosDictionary;

                    if (jsDic == null)
                    {
                        jsDic = new PdfCosDictionaryContainer();
                        names[PdfNames.JavaScript] = jsDic;
                    }

                    // The collection is rebuilt before its SortCommand is read.
                    this.javaScriptBlocks.DeleteBuilder();
                    jsDic[PdfNames.Names] = this.javaScriptBlocks.SortCommand;
                }
            }
        }

        /// <summary>
        /// Rewrites the Dests name tree as a single flat Names array. An empty collection leaves
        /// the existing tree as it is.
        /// </summary>
        private void UpdateNamedDestinations()
        {
            if (this.namedDestinations != null)
            {
                if (this.namedDestinations.Count > 0)
                {
                    PdfCosDictionary names = this.pdfFile.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (names == null)
                    {
                        names = new PdfCosDictionary();
                        this.pdfFile.Catalog[PdfNames.Names] = names;
                    }

                    PdfCosDictionary destsDic = names[PdfNames.Dests] as PdfCosDictionary;

                    if (destsDic == null)
                    {
                        destsDic = new PdfCosDictionaryContainer();
                        names[PdfNames.Dests] = destsDic;
                    }

                    this.namedDestinations.RebuildNamesArray();
                    destsDic[PdfNames.Names] = this.namedDestinations.BatchBuildIcon;
                    // Kids is cleared because the flat Names array now holds every entry.
                    destsDic[PdfNames.Kids] = null;
                }
            }
        }

        /// <summary>
        /// Update the file attachments before saving.
        /// </summary>
        protected override void UpdateFileAttachments()
        {
            if (this.fileAttachments != null)
            {
                if (this.fileAttachments.Count > 0)
                {
                    PdfCosDictionary names = this.DisableMenuItem.Catalog[PdfNames.Names] as PdfCosDictionary;

                    if (names == null)
                    {
                        names = new PdfCosDictionary();
                        this.DisableMenuItem.Catalog[PdfNames.Names] = names;
                    }

                    PdfCosDictionary filesDict = names[PdfNames.EmbeddedFiles] as PdfCosDictionary;

                    if (filesDict == null)
                    {
                        filesDict = new PdfCosDictionaryContainer();
                        names[PdfNames.EmbeddedFiles] = filesDict;
                    }

                    this.fileAttachments.BuildNamesArray();
                    filesDict[PdfNames.Names] = this.fileAttachments.BatchBuildIcon;
                }
            }
        }

        private void UpdateOutlines()
        {
            PdfCosDictionary outlinesCosDict = this.pdfFile.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            if (outlinesCosDict != null)
            {
                // This marker is added by LoadOutline only when the document had no outline.
                // Before saving, the placeholder is dropped if the outline is still empty, the
                // marker key is removed, and the catalog's EditXmlFile flag is restored so that
                // the cleanup leaves it as it was.
                if (outlinesCosDict["/Source:MIVOZA.Pdf"] != null)
                {
                    bool flg = this.pdfFile.Catalog.EditXmlFile;

                    if (this.Outline.Count == 0)
                    {
                        this.pdfFile.Catalog[PdfNames.Outlines] = null;
                    }

                    outlinesCosDict["/Source:MIVOZA.Pdf"] = null;
                    this.pdfFile.Catalog.EditXmlFile = flg;
                }
            }
        }

        private void UpdatePageLabels()
        {
            // An empty range collection removes PageLabels while keeping the catalog's EditXmlFile
            // flag unchanged.
            if (this.pageLabelingRanges.Count == 0)
            {
                bool flg = this.pdfFile.Catalog.EditXmlFile;
                this.DisableMenuItem.Catalog[PdfNames.PageLabels] = null;
                this.pdfFile.Catalog.EditXmlFile = flg;
            }
        }

        private void UpdateXmpMetadata()
        {
            if (this.xmpMetadata != null)
            {
                // XMP is synchronised from the information dictionary only when both exist.
                if (this.documentInformation != null)
                {
                    this.xmpMetadata.WriteDocumentInformation(this.documentInformation);
                }
            }
        }

        /// <summary>
        /// Rebuilds the default configuration from the groups: the ON, OFF and Locked lists, Order,
        /// and usage application entries for view, print and export. It returns early whenever
        /// there is at least one group, so the removal of OCProperties at the end runs only when
        /// there are no properties or no groups.
        /// </summary>
        private void UpdateOptionalContent()
        {
            bool flgOri = this.pdfFile.Catalog.EditXmlFile;

            if (this.optionalContentProperties != null)
            {
                if (this.optionalContentProperties.Groups.Count > 0)
                {
                    // Despite their names, these arrays hold the groups with view, print and
                    // export state set. They feed the View, Print and Export usage applications
                    // below.
                    PdfCosArray onArray = new PdfCosArray();
                    PdfCosArray offArray = new PdfCosArray();
                    PdfCosArray lockArray = new PdfCosArray();
                    // collect all ocg into ON and OFF array

                    for (int i = 0; i < this.optionalContentProperties.Groups.Count; i++)
                    {
                        // Groups whose DefaultState is neither On nor Off are added to neither
                        // list.
                        if (this.optionalContentProperties.Groups[i].DefaultState == PdfOptionalContentGroupDefaultState.On)
                        {
                            this.optionalContentProperties.DefaultOn.Add(this.optionalContentProperties.Groups[i]);
                        }
                        else if (this.optionalContentProperties.Groups[i].DefaultState == PdfOptionalContentGroupDefaultState.Off)
                        {
                            this.optionalContentProperties.DefaultOff.Add(this.optionalContentProperties.Groups[i]);
                        }

                        if (this.optionalContentProperties.Groups[i].Locked == true)
                        {
                            this.optionalContentProperties.Locked.Add(this.optionalContentProperties.Groups[i]);
                        }

                        if (this.optionalContentProperties.Groups[i].VisibilityState != PdfOptionalContentGroupVisibilityState.Unchanged)
                        {
                            onArray.Add(this.optionalContentProperties.Groups[i].CosDictionary);
                        }

                        if (this.optionalContentProperties.Groups[i].PrintState != PdfOptionalContentGroupPrintState.Unchanged)
                        {
                            offArray.Add(this.optionalContentProperties.Groups[i].CosDictionary);
                        }

                        if (this.optionalContentProperties.Groups[i].ExportState != PdfOptionalContentGroupExportState.Unchanged)
                        {
                            lockArray.Add(this.optionalContentProperties.Groups[i].CosDictionary);
                        }
                    }

                    // check order;
                    PdfCosDictionary defaultDict = this.optionalContentProperties.CosDictionary[PdfNames.D] as PdfCosDictionary;

                    // Order is always regenerated from the display tree, replacing whatever the
                    // file had.
                    defaultDict[PdfNames.Order] = this.optionalContentProperties.DisplayTree.Nodes.BuildCosArray();

                    // check configuration      

                    PdfCosArray usageApplicationArray = null;

                    // AS is created only when at least one usage category has groups, so the array
                    // is never written empty.
                    if (onArray.Length > 0 || offArray.Length > 0 || lockArray.Length > 0)
                    {
                        usageApplicationArray = new PdfCosArray();
                        defaultDict[PdfNames.AS] = usageApplicationArray;
                    }

                    if (onArray.Length > 0)
                    {
                        PdfCosArray viewCategoryArray = new PdfCosArray();
                        viewCategoryArray.Add(PdfNames.View);
                        PdfCosDictionary viewUsageApplicationDict = new PdfCosDictionary();
                        viewUsageApplicationDict[PdfNames.Event] = PdfNames.View;
                        viewUsageApplicationDict[PdfNames.OCGs] = onArray;
                        viewUsageApplicationDict[PdfNames.Category] = viewCategoryArray;
                        usageApplicationArray.Add(viewUsageApplicationDict);
                    }

                    if (offArray.Length > 0)
                    {
                        PdfCosArray printCategoryArray = new PdfCosArray();
                        printCategoryArray.Add(PdfNames.Print);
                        PdfCosDictionary printUsageApplicationDict = new PdfCosDictionary();
                        printUsageApplicationDict[PdfNames.Event] = PdfNames.Print;
                        printUsageApplicationDict[PdfNames.OCGs] = offArray;
                        printUsageApplicationDict[PdfNames.Category] = printCategoryArray;
                        usageApplicationArray.Add(printUsageApplicationDict);
                    }

                    if (lockArray.Length > 0)
                    {
                        PdfCosArray exportCategoryArray = new PdfCosArray();
                        exportCategoryArray.Add(PdfNames.Export);
                        PdfCosDictionary exportUsageApplicationDict = new PdfCosDictionary();
                        exportUsageApplicationDict[PdfNames.Event] = PdfNames.Export;
                        exportUsageApplicationDict[PdfNames.OCGs] = lockArray;
                        exportUsageApplicationDict[PdfNames.Category] = exportCategoryArray;
                        usageApplicationArray.Add(exportUsageApplicationDict);
                    }

                    return;
                }
            }

            // Reached only without groups; the catalog's EditXmlFile flag is restored after the
            // removal.
            this.pdfFile.Catalog[PdfNames.OCProperties] = null;
            this.pdfFile.Catalog.EditXmlFile = flgOri;
        }


        /// <summary>
        /// Saves the PDF document modifications into the specified access read-write stream. The PdfFixedDocument has been designed to open a PDF file either completely in memory or access the hard disk through a read-only (seek-only) read-write. The document can be saved either using the Save method or the BeginSave and EndSave methods.
        /// </summary>
        /// <param name="stream">Specifies the PDF document stream to save. The stream access must be readable and writable.</param>
        /// <param name="securityHandler">Represents security handling for protecting content access and document modifications.</param>
        /// <param name="enableObjectCompression">Switch on / off the compression of the PDF objects. Objects compression result in a smaller size of the PDF file. PDF documents with compressed objects can only be viewed with Adobe Acrobat version 5.0 or above.</param>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjunction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/>.
        /// In any case the saved file should be the same as the one used to construct PdfFile object.</para></remarks>
        override public void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
        {
            // A sessionID of 0 means no save is in progress. A value already set is kept, and the
            // ID is reset to 0 at the end so the next Save picks a new one.
            if (this.sessionID == 0)
            {
                Random rand = this.pdfFile.OrderTemplate();
                this.sessionID = rand.Next();
            }
            // Every catalog update runs before the pages receive the session ID and before
            // signatures are prepared, so the written file contains the final dictionaries and the
            // signature placeholders.
            if (this.structureTree != null)
            {
                this.structureTree.ConnectDatabase();
            }
            this.UpdateFormResources();
            this.UpdateOutlines();
            this.UpdatePageLabels();
            this.UpdateJavaScriptBlocks();
            this.UpdateNamedDestinations();
            this.UpdateFileAttachments();
            this.UpdateOptionalContent();
            this.UpdateXmpMetadata();
            this.PreparePagesForSave(this.sessionID);
            this.PrepareSignatures();

            if (securityHandler != null)
            {
                // The security handler receives the document id before SplitDockingPane runs.
                securityHandler.QuoteDeployment = this.id;
                securityHandler.SplitDockingPane();
            }
            // A document opened without features is rewritten completely. With features, the
            // changes are appended after incrementalSaveOffset.
            if (this.documentFeatures == null)
            {
                this.pdfFile.RebuildCondition(stream, this.id, securityHandler, enableObjectCompression, this.sessionID);
            }
            else
            {
                this.pdfFile.SaveIncremental(stream, this.id, securityHandler, this.incrementalSaveOffset);
            }

            // Signatures are patched in after the file bytes exist, because the byte range and the
            // digest depend on the final stream.
            this.WriteSignatures(stream);
            this.sessionID = 0;
        }


        /// <summary>
        /// Starts saving PDF document modifications without any security, into the specified read write stream. The BeginSave method starts saving the PDF document into the specified stream. The stream must have read/write access; that is reading is required to compute checksum and if required also for being appended to. The saving process can be completed either by calling the EndSave method or by calling the Save method again on the same PdfDocument.
        /// </summary>
        /// <param name="stream">Specifies the PDF document stream to save. The stream access must be readable and writable.</param>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjuction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/>.
        /// In any case the saved file should be the same as the one used to construct PdfFile object.</para></remarks>
        public void BeginSave(System.IO.Stream stream)
        {
            this.BeginSave(stream, (PdfSecurityHandler)null);
        }


        /// <summary>
        /// Starts saving PDF document modifications with the specified security, into the specified read write stream. The BeginSave method starts saving the PDF document into the specified stream. The stream must have read/write access; that is reading is required to compute checksum and if required also for being appended to. The saving process can be completed either by calling the EndSave method or by calling the Save method again on the same PdfDocument.
        /// </summary>
        /// <param name="stream">Specifies the PDF document stream to save. The stream access must be readable and writable.</param>
        /// <param name="securityHandler">Represents security handling for the editing PDF document.</param>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjuction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/>.
        /// In any case the saved file should be the same as the one used to construct PdfFile object.</para></remarks>
        public void BeginSave(System.IO.Stream stream, PdfSecurityHandler securityHandler)
        {
            // Chooses a new session ID even if one is already set; EndSave reuses it.
            Random rand = this.pdfFile.OrderTemplate();
            this.sessionID = rand.Next();
            if (securityHandler != null)
            {
                securityHandler.QuoteDeployment = this.id;
                securityHandler.SplitDockingPane();
            }
            // The returned state is kept for EndSave, which flushes its DisconnectDomain stream
            // and patches signatures into it.
            this.incrementalSaveState = this.pdfFile.BeginSave(stream, securityHandler, this.incrementalSaveOffset, this.sessionID);
        }

        /// <summary>
        /// Starts saving PDF document modifications using the specified standard formatter into the specified read write stream. The BeginSave method starts saving the PDF document into the specified stream. The stream must have read/write access; that is reading is required to compute checksum and if required also for being appended to. The saving process can be completed either by calling the EndSave method or by calling the Save method again on the same PdfDocument.
        /// </summary>
        /// <param name="stream">Specifies the PDF document stream to save. The stream access must be readable and writable.</param>
        /// <param name="standardFormatter">Represents the standard formatter for formatting the PDF document. PDF documents saved with a standard formatter need to be closed using EndSave method.</param>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjuction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/>.
        /// In any case the saved file should be the same as the one used to construct PdfFile object.</para></remarks>
        public void BeginSave(System.IO.Stream stream, PdfStandardFormatter standardFormatter)
        {
            Random rand = this.pdfFile.OrderTemplate();
            this.sessionID = rand.Next();
            this.incrementalSaveState = this.pdfFile.BeginSave(stream, null, this.incrementalSaveOffset, this.sessionID);
            // No security handler is used with a formatter. The formatter is stored on the state
            // and used only in EndSave.
            this.incrementalSaveState.StandardFormatter = standardFormatter;
        }






        /// <summary>
        /// Completes saving PDF document modifications; continues saving after the BeginSave method was called.
        /// </summary>
        /// <remarks><para>Do not use this method when PdfDocument is used in conjuction with AppendFile or InsertFile methods of PdfDocument class.
        /// Do not use this method when PdfFile is constructed in conjunction with Mivoza.Pdf.PdfDocumentFeatures using the property:<br/>&quot;<c>Public Property EnableReadOnly() As Boolean</c>&quot;<br/> either to true or false value.</para></remarks>
        public void EndSave()
        {
            // Runs the same catalog updates as Save, but the formatter gets a chance to add
            // objects between UpdateOptionalContent and UpdateXmpMetadata.
            this.UpdateFormResources();
            this.UpdateOutlines();
            this.UpdatePageLabels();
            this.UpdateJavaScriptBlocks();
            this.UpdateNamedDestinations();
            this.UpdateFileAttachments();
            this.UpdateOptionalContent();

            // Called twice when a formatter is set: once here and again after DeployDatabase
            // below.
            if (this.incrementalSaveState.StandardFormatter != null) // let the standard formatter add the required objects before any processing
            {
                this.incrementalSaveState.StandardFormatter.EnableBookmark(this);
            }

            this.UpdateXmpMetadata();
            this.PreparePagesForSave(this.sessionID);
            this.PrepareSignatures();

            if (this.incrementalSaveState.StandardFormatter != null) // let the standard formatter format the required objects before updating the document
            {
                this.incrementalSaveState.StandardFormatter.DeployDatabase(this, true);
                this.incrementalSaveState.StandardFormatter.EnableBookmark(this);
            }

            // Writes the update through the state from BeginSave; a missing BeginSave fails at the
            // first access to incrementalSaveState above.
            this.pdfFile.EndSave(this.incrementalSaveState, this.id);
            // Flushed before signatures are written, so that the seeks in WriteSignatures see all
            // the written bytes.
            this.incrementalSaveState.DisconnectDomain.Flush();
            this.WriteSignatures(this.incrementalSaveState.DisconnectDomain);
        }

        #endregion Public Methods

        #region Public Terms Methods

        /// <summary>
        /// Gets the objects count of the current cross reference table. Objects number can be accessed through the index range between 0 and Cos objects count.
        /// </summary>
        public int GetCosObjectCount()
        {
            // Zero when no cross-reference data was loaded.
            int cosObjectCount = 0;

            if (this.cosObjects != null)
            {
                cosObjectCount = this.cosObjects.Length;
            }

            return cosObjectCount;
        }

        /// <summary>
        /// Returns the Cos object for the specified object number.
        /// </summary>
        /// <param name="objectNumber">Specifies the Cos object number.</param>
        /// <param name="loadStreamContent">Specifies whether the stream content is loaded when the Cos object is a stream.</param>
        public PdfCosObject GetCosObjectByNumber(UInt32 objectNumber, bool loadStreamContent = true)
        {
            PdfCosObject cosObj = null;

            // Numbers at or past the snapshot length return null; objects added after loading are
            // not reachable here.
            if (objectNumber < this.cosObjects.Length)
            {
                cosObj = this.cosObjects[objectNumber];
                PdfCosStream cosObjStream = cosObj as PdfCosStream;
                // A cached stream is fetched again from pdfFile when its ListComponent flag is set
                // and content was requested.
                bool reload = ((cosObjStream != null) && cosObjStream.ListComponent) && loadStreamContent;

                if ((cosObj == null) || reload)
                {
                    cosObj = this.pdfFile.GetCosObjectByNumber(objectNumber, loadStreamContent);
                }
            }

            return cosObj;
        }

        #endregion Public Terms Methods

        #region Private Terms Methods

        /// <summary>
        /// Sets SigFlags if absent and, for digital signatures that have a certificate or are time
        /// stamps, runs the two preparation steps before the file is written.
        /// </summary>
        private void PrepareSignatures()
        {
            if (this.Form != null)
            {
                for (int i = 0; i < this.Form.Fields.Count; i++)
                {
                    PdfSignatureField signatureField = this.Form.Fields[i] as PdfSignatureField;

                    if (signatureField != null)
                    {
                        if (signatureField.Signature != null)
                        {
                            PdfDigitalSignature digitalSignature = signatureField.Signature as PdfDigitalSignature;

                            if (digitalSignature != null)
                            {
                                if (this.Form.CosDictionary[PdfNames.SigFlags] == null)
                                {
                                    // The value 3 sets both SigFlags bits of the PDF standard
                                    // (SignaturesExist and AppendOnly). An existing value is never
                                    // overwritten.
                                    this.Form.CosDictionary[PdfNames.SigFlags] = new PdfCosNumber(3);
                                }

                                if (digitalSignature.Certificate != null || digitalSignature is PdfDocumentTimeStamp)
                                {
                                    digitalSignature.OrderTemplate();
                                    digitalSignature.SortDrive();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the document bytes are written. For each signature it patches the byte range
        /// and the signed contents into placeholders at positions recorded during writing.
        /// </summary>
        private void WriteSignatures(System.IO.Stream stream)
        {
            if (this.Form == null)
            {
                return;
            }

            // The current position is taken as the total length of the written data.
            long pos = stream.Position;

            for (int i = 0; i < this.Form.Fields.Count; i++)
            {
                PdfSignatureField signatureField = this.Form.Fields[i] as PdfSignatureField;

                if (signatureField != null)
                {
                    if (signatureField.Signature != null)
                    {
                        PdfBaseDigitalSignature digitalSignature = signatureField.Signature;

                        long byteRangeStartPosition = digitalSignature.EnableBookmark;
                        long signStartPosition = digitalSignature.DisconnectDomain;
                        // Example: a total length of 10000 with the second range starting at 6000
                        // gives a second range length of 4000. The ByteRange then reads [0 a 6000
                        // 4000].
                        long signEndPosition = pos - signStartPosition;
                        long signContentsStartPosition = digitalSignature.OpenMemory;

                        // A byte range start of 0 means no position was recorded, and the byte
                        // range is not written.
                        if (byteRangeStartPosition > 0)
                        {
                            // write the signature byte range
                            string strByteRange = string.Format(CultureInfo.InvariantCulture, "[0 {0} {1} {2}]", byteRangeStartPosition, signStartPosition, signEndPosition);

                            // ensure that the byte-range length will be appropriate
                            if (strByteRange.Length < 34) // 34 is the length for /ByteRange [0xxxxxxxx 0xxxxxxxx 1xxxxxxxxxx 1xxxxxxxxxx ] + 2 space character.
                                strByteRange = strByteRange.PadRight(34, ' ');

                            long ret = stream.Seek(signContentsStartPosition, System.IO.SeekOrigin.Begin);
                            byte[] data = BitmapManager.Instance.Encode(strByteRange);
                            stream.Write(data, 0, data.Length);
                        }

                        PdfCmsDigitalSignature cmsSignature = signatureField.Signature as PdfCmsDigitalSignature;
                        bool hasComputeHandler = (cmsSignature != null) && (cmsSignature.OnComputeSignature != null);

                        // A value is computed for non-computed signatures whose certificate has a
                        // private key or a compute handler, and always for time stamps and custom
                        // signatures. Other signatures keep their placeholder.
                        if ((!(digitalSignature is PdfComputedDigitalSignature) && (digitalSignature.Certificate != null && (digitalSignature.Certificate.HasPrivateKey || hasComputeHandler))) || ((signatureField.Signature is PdfDocumentTimeStamp) || (signatureField.Signature is PdfCustomDigitalSignature)))
                        {
                            // compute signature value and write it to file.
                            SolutionOptions signOptions = new SolutionOptions(stream, new long[] { 0, byteRangeStartPosition, signStartPosition, signEndPosition });

                            byte[] signContentsData = digitalSignature.BatchBuildIcon(signOptions);
                            if (signContentsData != null)
                            {
                                // leave space for signContents
                                if (signContentsData.Length < digitalSignature.DeployDatabase)
                                {
                                    byte[] signContentsDataTemp = new byte[digitalSignature.DeployDatabase];
                                    Array.Copy(signContentsData, signContentsDataTemp, signContentsData.Length);
                                    signContentsData = signContentsDataTemp;
                                }

                                string strSignContents = BuilderAttribute.ToHexString(signContentsData);
                                long ret = stream.Seek(byteRangeStartPosition, System.IO.SeekOrigin.Begin);

                                byte[] data = BitmapManager.Instance.Encode(strSignContents);
                                stream.Write(data, 0, data.Length);
                            }
                        }

                    }
                }
            }
        }

        #endregion Private Terms Methods

        #region Digital Signature

        /// <summary>
        /// Marks a PDF document as certified document.
        /// </summary>
        /// <param name="signatureField">Represents the first signature field in this collection.</param>
        /// <param name="allowedChanges">Represents certified document permission for signature change after certification.</param>
        /// <remarks>
        /// The CertifiedDocument should be the certificate that will be used to sign the document.
        /// </remarks>
        public void CertifyDocument(PdfSignatureField signatureField, PdfDigitalSignatureAllowedChanges allowedChanges)
        {
            // A signature is required, because its dictionary becomes the DocMDP entry.
            if (signatureField.Signature == null)
            {
                throw new ArgumentException("The signature field does not include a valid signature.");
            }

            (signatureField.Signature as PdfDigitalSignature).ConnectProcess(allowedChanges);

            // Perms is cleared on every load by InitDocument, so certification comes only from
            // this call.
            PdfCosDictionary perms = this.pdfFile.Catalog[PdfNames.Perms] as PdfCosDictionary;

            if (perms == null)
            {
                perms = new PdfCosDictionary();
                this.pdfFile.Catalog[PdfNames.Perms] = perms;
            }

            perms[PdfNames.DocMDP] = signatureField.Signature.SortGroup;
        }

        #endregion Digital Signature

        #region Document Loading

        /// <summary>
        /// Initializes the document objects from the specified file.
        /// </summary>
        /// <param name="file">Represents the PDF file.</param>
        protected override void InitDocument(PdfFile file)
        {
            // Sets up the wrapper objects from the loaded file. The load order matters: pages come
            // before the outline, forms, links, named destinations and optional content, because
            // all of these resolve page references through Pages.
            base.InitDocument(file);
            this.securityHandler = file.SecurityHandler;
            this.structureElements = new Dictionary<PdfCosDictionary, PdfStructureElement>();

            // Null features mean everything is loaded, but documentFeatures itself stays null, so
            // saving remains a full rewrite.
            PdfDocumentFeatures features = this.documentFeatures;
            if (features == null)
            {
                features = new PdfDocumentFeatures(true);
            }

            // Any existing Perms entry is discarded on load.
            file.Catalog[PdfNames.Perms] = null;

            if (features.EnablePages)
            {
                this.pages = new PdfPageCollection(this, features.EnablePageGraphics, features.EnablePageAnnotations, features.EnableDocumentFormFields);
            }

            this.LoadVersionExtension();

            if (features.EnableDocumentOutline)
            {
                this.LoadOutline();
            }

            if (features.EnablePages)
            {
                if (features.EnableDocumentFormFields)
                {
                    this.LoadForm(file.Catalog);
                }
            }

            if (features.EnablePages)
            {
                if (features.EnablePageAnnotations)
                {
                    this.ResolveLinkDestinations();
                }
            }

            if (features.EnableDocumentFileAttachments)
            {
                this.LoadFileAttachments();
            }

            if (features.EnableDocumentNamedDestinations)
            {
                this.LoadNamedDestinations();
            }

            if (features.EnableDocumentJavaScriptBlocks)
            {
                this.LoadJavaScriptBlocks();
            }

            // These loaders run regardless of the features. Loading optional content uses the page
            // list when pages have been loaded.
            this.LoadPageLabelingRanges();
            this.LoadActions();
            this.LoadOutputIntents();
            this.LoadOptionalContent();
            this.LoadDocumentInformation();

            PdfCosDictionary dssDict = this.pdfFile.Catalog[PdfNames.DSS] as PdfCosDictionary;

            if (dssDict != null)
            {
                this.documentSecurityStore = new PdfDocumentSecurityStore(dssDict);
            }

            // Cleared after loading so that the edits made while loading, such as Perms, AF and
            // the outline placeholder, do not leave the catalog's EditXmlFile flag set.
            this.pdfFile.Catalog.EditXmlFile = false;

            // 1 is the offset used when no document features were given; Save then uses the full
            // rewrite path instead.
            this.incrementalSaveOffset = 1;

            if (this.documentFeatures != null)
            {
                this.incrementalSaveOffset = this.pdfFile.Reader.EnableResource;
            }

            if (this.pdfFile.Reader != null)
            {
                this.cosObjects = new PdfCosObject[this.pdfFile.Reader.UncheckDockingPane.Length];

                for (int i = 0; i < this.cosObjects.Length; i++)
                {
                    if (this.pdfFile.Reader.UncheckDockingPane[i] != null)
                    {
                        this.cosObjects[i] = this.pdfFile.Reader.UncheckDockingPane[i].ReferencedObject;
                    }
                }
            }
        }

        private void LoadVersionExtension()
        {
            PdfCosDictionary extensionsDict = this.DisableMenuItem.Catalog[PdfNames.Extensions] as PdfCosDictionary;

            if (extensionsDict != null)
            {
                PdfCosDictionary adbeDict = extensionsDict[PdfNames.ADBE] as PdfCosDictionary;

                if (adbeDict != null)
                {
                    this.versionExtension = new PdfVersionExtension(adbeDict);
                }
            }
        }

        /// <summary>
        /// Binds GoTo-action and direct link destinations to page objects. The first element of the
        /// destination array is the page dictionary; a result of -1 from BatchBuildIcon means the
        /// page was not found.
        /// </summary>
        private void ResolveLinkDestinations()
        {
            for (int i = 0; i < this.pages.Count; i++)
            {
                this.pages[i].LoadAnnotations();
                PdfAnnotationCollection annotations = this.pages[i].Annotations;

                for (int j = 0; j < annotations.Count; j++)
                {
                    PdfLinkAnnotation linkAnnotation = annotations[j] as PdfLinkAnnotation;

                    if (linkAnnotation != null)
                    {
                        PdfGoToAction gtAction = linkAnnotation.Action as PdfGoToAction;

                        if ((gtAction != null) && (gtAction.Destination != null) && (gtAction.Destination.Type != PdfDestinationType.NamedDestination))
                        {
                            PdfCosDictionary pageDict = gtAction.Destination.DestinationArray[0] as PdfCosDictionary;

                            if (pageDict != null)
                            {
                                int pageNumber = this.Pages.BatchBuildIcon(pageDict);

                                // Pages that cannot be resolved leave the destination's Page
                                // unset.
                                if ((pageNumber != -1) && (pageNumber < this.Pages.Count))
                                {
                                    (gtAction.Destination as PdfPageDirectDestination).Page = this.Pages[pageNumber];
                                }
                            }

                            // A link with a non-named GoTo action skips the direct-destination
                            // check below.
                            continue;
                        }

                        PdfPageDirectDestination directDest = linkAnnotation.Destination as PdfPageDirectDestination;

                        if (directDest != null)
                        {
                            PdfCosDictionary pageDict = directDest.DestinationArray[0] as PdfCosDictionary;

                            if (pageDict != null)
                            {
                                int pageNumber = this.Pages.BatchBuildIcon(pageDict);

                                if ((pageNumber != -1) && (pageNumber < this.Pages.Count))
                                {
                                    directDest.Page = this.Pages[pageNumber];
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always creates an outline collection. When the file has none, a placeholder dictionary
        /// marked with "/Source:MIVOZA.Pdf" is added; UpdateOutlines removes it at save if it is
        /// still unused.
        /// </summary>
        private void LoadOutline()
        {
            this.outline = new PdfOutlineItemCollection(null);
            this.outline.DeleteBuilder = this;

            PdfCosDictionary outlinesDict = this.DisableMenuItem.Catalog[PdfNames.Outlines] as PdfCosDictionary;

            if (outlinesDict != null)
            {
                PdfCosDictionary firstDict = outlinesDict[PdfNames.First] as PdfCosDictionary;
                // Shared across the whole tree so that an item reachable twice is loaded only
                // once.
                Dictionary<PdfCosDictionary, PdfCosDictionary> visitedItems = new Dictionary<PdfCosDictionary, PdfCosDictionary>();
                this.LoadOutlineItems(firstDict, this.outline, visitedItems);
                outlinesDict.EditXmlFile = false;
            }
            else
            {
                outlinesDict = new PdfCosDictionaryContainer();
                outlinesDict[PdfNames.Type] = PdfNames.Outlines;
                outlinesDict[PdfNames.Count] = new PdfCosNumber(0);
                outlinesDict["/Source:MIVOZA.Pdf"] = new PdfCosBoolean(true);
                outlinesDict.EditXmlFile = false;
                this.DisableMenuItem.Catalog[PdfNames.Outlines] = outlinesDict;
            }
        }

        /// <summary>
        /// Loads one sibling chain and recurses into the children. Loading stops at an item already
        /// seen anywhere in the tree or earlier in the same chain, which protects against First and
        /// Next cycles.
        /// </summary>
        private void LoadOutlineItems(PdfCosDictionary itemDict, PdfOutlineItemCollection items, Dictionary<PdfCosDictionary, PdfCosDictionary> visitedItems)
        {
            if (itemDict != null)
            {
                if (visitedItems.ContainsKey(itemDict))
                {
                    return;
                }

                visitedItems[itemDict] = itemDict;
            }

            Dictionary<PdfCosDictionary, PdfCosDictionary> siblingItems = new Dictionary<PdfCosDictionary, PdfCosDictionary>();
            // The flag is set only while this chain loads. An early return on a cycle leaves it
            // set.
            items.DisconnectOutline = true;

            while (itemDict != null)
            {
                // Next is read before the item is built and its children are loaded, and it is
                // followed after them.
                PdfCosDictionary nextDict = itemDict[PdfNames.Next] as PdfCosDictionary;
                PdfOutlineItem item = new PdfOutlineItem(itemDict);
                items.Add(item);

                if (items.ExtractProcess != null)
                {
                    items.ExtractProcess.DisconnectOutline.EditXmlFile = false;
                }

                PdfPageDirectDestination dest = item.Destination as PdfPageDirectDestination;

                if (dest != null)
                {
                    PdfCosDictionary pageDict = dest.DestinationArray[0] as PdfCosDictionary;

                    if (pageDict != null)
                    {
                        // The page is found by comparing dictionary references against
                        // ContentStreamContainer; an unmatched page leaves the destination's Page
                        // unset.
                        for (int i = 0; i < this.Pages.Count; i++)
                        {
                            if (pageDict == this.Pages[i].ContentStreamContainer)
                            {
                                dest.Page = this.Pages[i];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    PdfGoToAction gtAction = item.Action as PdfGoToAction;

                    if (gtAction != null)
                    {
                        dest = gtAction.Destination as PdfPageDirectDestination;

                        if (dest != null)
                        {
                            PdfCosDictionary pageDict = dest.DestinationArray[0] as PdfCosDictionary;

                            if (pageDict != null)
                            {
                                for (int i = 0; i < this.Pages.Count; i++)
                                {
                                    if (pageDict == this.Pages[i].ContentStreamContainer)
                                    {
                                        dest.Page = this.Pages[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                this.LoadOutlineItems(itemDict[PdfNames.First] as PdfCosDictionary, item.Items, visitedItems);
                itemDict = nextDict;
                // Cleared after construction so that loading does not leave the item dictionary's
                // EditXmlFile flag set.
                item.DisconnectOutline.EditXmlFile = false;

                if (itemDict != null)
                {
                    if (visitedItems.ContainsKey(itemDict) || siblingItems.ContainsKey(itemDict))
                    {
                        return;
                    }

                    siblingItems[itemDict] = itemDict;
                }
            }

            items.DisconnectOutline = false;
        }

        private void LoadForm(PdfCosDictionary catalogDict)
        {
            // Called only when pages are enabled, because the form is built from the page fields.
            this.form = new PdfForm(this, catalogDict);
            this.form.LoadFields();
        }

        private void LoadActions()
        {
            PdfCosDictionary openActionDict = this.DisableMenuItem.Catalog[PdfNames.OpenAction] as PdfCosDictionary;

            if (openActionDict != null)
            {
                // Non-dictionary OpenAction values, such as a plain destination array, are not
                // loaded here.
                this.openAction = PdfAction.CreateAction(openActionDict);
            }

            PdfCosDictionary additionalActionDict = this.DisableMenuItem.Catalog[PdfNames.AA] as PdfCosDictionary;

            if (additionalActionDict != null)
            {
                PdfCosDictionary actionDict = additionalActionDict[PdfNames.WC] as PdfCosDictionary;
                if (actionDict != null)
                {
                    // An action that is not JavaScript becomes null through the "as" cast.
                    this.beforeCloseAction = PdfAction.CreateAction(actionDict) as PdfJavaScriptAction;
                }

                actionDict = additionalActionDict[PdfNames.WS] as PdfCosDictionary;
                if (actionDict != null)
                {
                    this.beforeSaveAction = PdfAction.CreateAction(actionDict) as PdfJavaScriptAction;
                }

                actionDict = additionalActionDict[PdfNames.DS] as PdfCosDictionary;
                if (actionDict != null)
                {
                    this.afterSaveAction = PdfAction.CreateAction(actionDict) as PdfJavaScriptAction;
                }

                actionDict = additionalActionDict[PdfNames.WP] as PdfCosDictionary;
                if (actionDict != null)
                {
                    this.beforePrintAction = PdfAction.CreateAction(actionDict) as PdfJavaScriptAction;
                }

                actionDict = additionalActionDict[PdfNames.DP] as PdfCosDictionary;
                if (actionDict != null)
                {
                    this.afterPrintAction = PdfAction.CreateAction(actionDict) as PdfJavaScriptAction;
                }
            }
        }

        private void LoadDocumentInformation()
        {
            if (this.DisableMenuItem.Info != null)
            {
                // The XMP loaded below and the information dictionary are kept in step at save by
                // UpdateXmpMetadata.
                this.documentInformation = new PdfDocumentInformation(this.DisableMenuItem.Info);
            }

            PdfCosDictionary viewerPreferencesDict = this.DisableMenuItem.Catalog[PdfNames.ViewerPreferences] as PdfCosDictionary;

            if (viewerPreferencesDict != null)
            {
                this.viewerPreferences = new PdfViewerPreferences(viewerPreferencesDict);
            }

            PdfCosStream metadataStream = this.DisableMenuItem.Catalog[PdfNames.Metadata] as PdfCosStream;

            if (metadataStream != null)
            {
                this.xmpMetadata = new PdfXmpMetadata(metadataStream);
            }
        }

        private void LoadJavaScriptBlocks()
        {
            this.javaScriptBlocks = new PdfJavaScriptBlockCollection(this.pdfFile.Catalog);
        }

        private void LoadNamedDestinations()
        {
            this.namedDestinations = new PdfNamedDestinationCollection(this.pdfFile.Catalog, false);

            for (int i = 0; i < this.namedDestinations.Count; i++)
            {
                PdfPageDirectDestination dest = this.namedDestinations[i].Destination as PdfPageDirectDestination;

                if (dest != null)
                {
                    PdfCosDictionaryContainer pageDict = dest.DestinationArray[0] as PdfCosDictionaryContainer;

                    if (pageDict != null)
                    {
                        // A negative page number means no match, and the destination's Page is
                        // left unset.
                        int pageNumber = this.pdfFile.Reader.RemoveTextFile(pageDict.RemoveTextFile);

                        if (pageNumber >= 0)
                        {
                            dest.Page = this.Pages[pageNumber];
                        }
                    }
                }
            }
        }

        private void LoadFileAttachments()
        {
            // An existing AF array is replaced by an empty one on every load, before the
            // collection reads the catalog.
            this.pdfFile.Catalog["/AF"] = new PdfCosArray();
            this.fileAttachments = new PdfDocumentFileAttachmentCollection(this.pdfFile.Catalog);
        }

        private void LoadOutputIntents()
        {
            PdfCosArray outputIntentsArray = this.DisableMenuItem.Catalog[PdfNames.OutputIntents] as PdfCosArray;

            if (outputIntentsArray != null)
            {
                this.outputIntents = new PdfOutputIntentCollection(outputIntentsArray);
            }
        }

        private void LoadOptionalContent()
        {
            PdfCosDictionary ocPropertiesDict = this.pdfFile.Catalog[PdfNames.OCProperties] as PdfCosDictionary;

            if (ocPropertiesDict != null)
            {
                this.optionalContentProperties = new PdfOptionalContentProperties(ocPropertiesDict);

                // Uses the page list, and skips this step when pages were not loaded.
                for (int i = 0; this.pages != null && i < this.pages.Count; i++)
                {
                    PdfCosDictionary resourcesDict = this.pages[i].CosDictionary[PdfNames.Resources] as PdfCosDictionary;

                    if (resourcesDict != null)
                    {
                        PdfCosDictionary propertiesDict = resourcesDict[PdfNames.Properties] as PdfCosDictionary;

                        if (propertiesDict != null)
                        {
                            // The flag is on only while the loaded groups are registered, and is
                            // switched off after the keys of this page.
                            this.pages[i].OptionalContentGroups.BatchBuildIcon = true;

                            foreach (string key in propertiesDict.Keys)
                            {
                                PdfCosDictionary ocgDict = propertiesDict[key] as PdfCosDictionary;

                                if (ocgDict != null)
                                {
                                    // Only dictionaries typed OCG are registered; other property
                                    // entries, such as membership dictionaries, are skipped.
                                    if (ocgDict.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
                                    {
                                        PdfOptionalContentGroup ocg = this.optionalContentProperties.Groups.GetOptionalContentGroupForCosObject(ocgDict);

                                        if (ocg != null)
                                        {
                                            this.pages[i].OptionalContentGroups.AddIndexed(key, ocg);
                                        }
                                    }
                                }
                            }

                            this.pages[i].OptionalContentGroups.BatchBuildIcon = false;
                        }
                    }
                }
            }
        }

        private void LoadPageLabelingRanges()
        {
            this.pageLabelingRanges = new PdfPageLabelingRangeCollection(this.pdfFile.Catalog);
        }

        #endregion Document Loading
    }
}
