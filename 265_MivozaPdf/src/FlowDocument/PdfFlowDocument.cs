/*
 * Builds a PDF by flowing content down pages of a wrapped PdfFixedDocument and opening new pages
 * whenever content runs past the bottom margin. The shared state is the current page, a per-page
 * copy of the page defaults, a vertical cursor measured from the top edge, and a flag for whether
 * the page has been closed. AddContent passes through _AddContent, which loops over Draw and
 * EndDraw. When content does not fit, that loop calls _ClosePage and _SetupPage, and _SetupPage in
 * turn calls _DrawHeaderFooter, which reuses _AddContent with temporarily changed margins.
 * Headings are recorded as they are added so that GenerateTableOfContents can later build the
 * outline and contents pages from them. Save closes any open page before writing.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Security;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.FormattedContent;
using Mivoza.Pdf.LogicalStructure;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.FlowDocument
{
	public class PdfFlowDocument : PdfDocument
	{
		/// <summary>
		/// Receives every page and named destination; most public properties below simply read or
		/// write it.
		/// </summary>
		private PdfFixedDocument _underlyingDocument;
		/// <summary>
		/// Null before the first content is added and again after CloseCurrentPage; _AddContent
		/// then starts a new page at the end.
		/// </summary>
		private PdfPage _currentPageInternal;
		/// <summary>
		/// Rebuilt from the document defaults for each page. Header and footer drawing change its
		/// margins for a while and then restore them.
		/// </summary>
		private PdfFlowPageDefaults _currentPageDefaultsInternal;
		private PdfFlowDocumentDefaults _documentDefaultsInternal;
		/// <summary>
		/// Distance from the top edge of the page down to where the next content starts. It is
		/// reset to the top margin on each new page.
		/// </summary>
		private double _yAxisPositionInternal;
		/// <summary>
		/// Keeps _ClosePage from running twice on the same page, which matters for
		/// CloseCurrentPage, StartNewPage and Save.
		/// </summary>
		private bool _currentPageClosedInternal;
		/// <summary>
		/// Headings in the order they were added. Auto-numbering, parent lookup, the outline and
		/// the contents page all read this list.
		/// </summary>
		private List<PdfFlowHeadingContent> _flowContentHeadings;
		/// <summary>
		/// Structure element that tagged body content is attached under; by default it is the
		/// "Part" element created in the constructor.
		/// </summary>
		private PdfStructureElement _parentStructureElementForContent;
		private EventHandler<PdfFlowPageCreatedEventArgs> _pageCreatedEvent;
		private EventHandler<PdfFlowPageEventArgs> _pageCompletedEvent;
		private EventHandler<PdfFlowContentDrawEventArgs> _beforeContentDrawEvent;
		private EventHandler<PdfFlowContentDrawEventArgs> _afterContentDrawEvent;
		private PdfFlowDocumentHeadersFooters _documentHeadersFootersInternal;

		public PdfFlowDocument()
			: this(new PdfFlowDocumentDefaults())
		{
		}

		/// <summary>
		/// With automatic tagging on, the constructor marks the PDF as tagged and builds a Document
		/// root with one Part child, and that Part becomes the default parent for content.
		/// </summary>
		public PdfFlowDocument(PdfFlowDocumentDefaults documentDefaults)
		{
			if (documentDefaults == null)
				throw new ArgumentNullException("documentDefaults cannot be null");

			_documentDefaultsInternal = documentDefaults;
			_underlyingDocument = new PdfFixedDocument();

			if (documentDefaults.EnableAutomaticTagging)
			{
				_underlyingDocument.MarkInformation = new PdfMarkInformation();
				_underlyingDocument.MarkInformation.IsTaggedPdf = true;
				_underlyingDocument.StructureTree = new PdfStructureTree();
				_underlyingDocument.StructureTree.StructureElements = new PdfStructureElement("Document");
				_parentStructureElementForContent = new PdfStructureElement("Part");
				(_underlyingDocument.StructureTree.StructureElements as PdfStructureElement).Children = _parentStructureElementForContent;
			}

			_currentPageDefaultsInternal = new PdfFlowPageDefaults(documentDefaults.PageDefaults);
			_flowContentHeadings = new List<PdfFlowHeadingContent>();
			_documentHeadersFootersInternal = new PdfFlowDocumentHeadersFooters();
		}

		/// <summary>
		/// A null value is rejected, so tagged content and the contents page always have a parent
		/// element to attach to.
		/// </summary>
		public PdfStructureElement ParentStructureElementForContent
		{
			get
			{
				return _parentStructureElementForContent;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("ParentStructureElementForContent");

				_parentStructureElementForContent = value;
			}
		}

		/// <summary>
		/// Width between the current margins. For example, a 612-wide page with 72 left and 72
		/// right gives 468. It needs a current page.
		/// </summary>
		private double _AvailableWidth
		{
			get
			{
				return _currentPageInternal.Width - _currentPageDefaultsInternal.Margins.Left - _currentPageDefaultsInternal.Margins.Right;
			}
		}

		/// <summary>
		/// Space left below the cursor and above the bottom margin. For example, a height of 792, a
		/// cursor at 100 and a bottom margin of 72 give 620. It can be zero or negative, and
		/// _AddContent treats that as no room.
		/// </summary>
		private double _AvailableHeight
		{
			get
			{
				return _currentPageInternal.Height - _yAxisPositionInternal - _currentPageDefaultsInternal.Margins.Bottom;
			}
		}

		#region Events

		/// <summary>
		/// Handlers are added and removed without a lock. Each pass combines with a snapshot of the
		/// field and stores the result only if the field still holds that snapshot; otherwise it
		/// retries with the newer value. The other three events use the same pattern.
		/// </summary>
		public event EventHandler<PdfFlowPageCreatedEventArgs> PageCreated
		{
			add
			{
				EventHandler<PdfFlowPageCreatedEventArgs> oldHandler = _pageCreatedEvent;
				EventHandler<PdfFlowPageCreatedEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowPageCreatedEventArgs> newHandler = (EventHandler<PdfFlowPageCreatedEventArgs>)Delegate.Combine(currentHandler, value);
					// CompareExchange returns the value it found. If another thread changed the
					// field in the meantime, that value differs from currentHandler and the loop
					// runs again.
					oldHandler = Interlocked.CompareExchange(ref _pageCreatedEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
			remove
			{
				EventHandler<PdfFlowPageCreatedEventArgs> oldHandler = _pageCreatedEvent;
				EventHandler<PdfFlowPageCreatedEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowPageCreatedEventArgs> newHandler = (EventHandler<PdfFlowPageCreatedEventArgs>)Delegate.Remove(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _pageCreatedEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
		}

		/// <summary>
		/// Raised from _ClosePage, before the page graphics are compressed.
		/// </summary>
		public event EventHandler<PdfFlowPageEventArgs> PageCompleted
		{
			add
			{
				EventHandler<PdfFlowPageEventArgs> oldHandler = _pageCompletedEvent;
				EventHandler<PdfFlowPageEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowPageEventArgs> newHandler = (EventHandler<PdfFlowPageEventArgs>)Delegate.Combine(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _pageCompletedEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
			remove
			{
				EventHandler<PdfFlowPageEventArgs> oldHandler = _pageCompletedEvent;
				EventHandler<PdfFlowPageEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowPageEventArgs> newHandler = (EventHandler<PdfFlowPageEventArgs>)Delegate.Remove(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _pageCompletedEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
		}

		/// <summary>
		/// Raised just before EndDraw for each piece of content placed on a page. Handlers receive
		/// copies of the measured rectangles.
		/// </summary>
		public event EventHandler<PdfFlowContentDrawEventArgs> BeforeContentDraw
		{
			add
			{
				EventHandler<PdfFlowContentDrawEventArgs> oldHandler = _beforeContentDrawEvent;
				EventHandler<PdfFlowContentDrawEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowContentDrawEventArgs> newHandler = (EventHandler<PdfFlowContentDrawEventArgs>)Delegate.Combine(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _beforeContentDrawEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
			remove
			{
				EventHandler<PdfFlowContentDrawEventArgs> oldHandler = _beforeContentDrawEvent;
				EventHandler<PdfFlowContentDrawEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowContentDrawEventArgs> newHandler = (EventHandler<PdfFlowContentDrawEventArgs>)Delegate.Remove(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _beforeContentDrawEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
		}

		/// <summary>
		/// Raised after EndDraw. Handlers receive the rectangle objects that were passed to the
		/// draw calls.
		/// </summary>
		public event EventHandler<PdfFlowContentDrawEventArgs> AfterContentDraw
		{
			add
			{
				EventHandler<PdfFlowContentDrawEventArgs> oldHandler = _afterContentDrawEvent;
				EventHandler<PdfFlowContentDrawEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowContentDrawEventArgs> newHandler = (EventHandler<PdfFlowContentDrawEventArgs>)Delegate.Combine(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _afterContentDrawEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
			remove
			{
				EventHandler<PdfFlowContentDrawEventArgs> oldHandler = _afterContentDrawEvent;
				EventHandler<PdfFlowContentDrawEventArgs> currentHandler;
				do
				{
					currentHandler = oldHandler;
					EventHandler<PdfFlowContentDrawEventArgs> newHandler = (EventHandler<PdfFlowContentDrawEventArgs>)Delegate.Remove(currentHandler, value);
					oldHandler = Interlocked.CompareExchange(ref _afterContentDrawEvent, newHandler, currentHandler);
				}
				while (oldHandler != currentHandler);
			}
		}
		#endregion

		#region Underlying document properties

		/// <summary>
		/// Pass-through properties that expose settings of the wrapped fixed document.
		/// </summary>
		public PdfVersion PdfVersion
		{
			get
			{
				return _underlyingDocument.PdfVersion;
			}
			set
			{
				_underlyingDocument.PdfVersion = value;
			}
		}

		public PdfVersionExtension VersionExtension
		{
			get
			{
				return _underlyingDocument.VersionExtension;
			}
			set
			{
				_underlyingDocument.VersionExtension = value;
			}
		}

		public PdfOutlineItemCollection Outline
		{
			get
			{
				return _underlyingDocument.Outline;
			}
		}

		public PdfJavaScriptBlockCollection JavaScriptBlocks
		{
			get
			{
				return _underlyingDocument.JavaScriptBlocks;
			}
		}

		public PdfDocumentFileAttachmentCollection FileAttachments
		{
			get
			{
				return _underlyingDocument.FileAttachments;
			}
		}

		public PdfOutputIntentCollection OutputIntents
		{
			get
			{
				return _underlyingDocument.OutputIntents;
			}
			set
			{
				_underlyingDocument.OutputIntents = value;
			}
		}

		public PdfPageLabelingRangeCollection PageLabelingRanges
		{
			get
			{
				return _underlyingDocument.PageLabelingRanges;
			}
		}

		public PdfXmpMetadata XmpMetadata
		{
			get
			{
				return _underlyingDocument.XmpMetadata;
			}
			set
			{
				_underlyingDocument.XmpMetadata = value;
			}
		}

		public PdfAction OpenAction
		{
			get
			{
				return _underlyingDocument.OpenAction;
			}
			set
			{
				_underlyingDocument.OpenAction = value;
			}
		}

		public PdfJavaScriptAction BeforeCloseAction
		{
			get
			{
				return _underlyingDocument.BeforeCloseAction;
			}
			set
			{
				_underlyingDocument.BeforeCloseAction = value;
			}
		}

		public PdfJavaScriptAction BeforeSaveAction
		{
			get
			{
				return _underlyingDocument.BeforeSaveAction;
			}
			set
			{
				_underlyingDocument.BeforeSaveAction = value;
			}
		}

		public PdfJavaScriptAction AfterSaveAction
		{
			get
			{
				return _underlyingDocument.AfterSaveAction;
			}
			set
			{
				_underlyingDocument.AfterSaveAction = value;
			}
		}

		public PdfJavaScriptAction BeforePrintAction
		{
			get
			{
				return _underlyingDocument.BeforePrintAction;
			}
			set
			{
				_underlyingDocument.BeforePrintAction = value;
			}
		}

		public PdfJavaScriptAction AfterPrintAction
		{
			get
			{
				return _underlyingDocument.AfterPrintAction;
			}
			set
			{
				_underlyingDocument.AfterPrintAction = value;
			}
		}

		public PdfDocumentInformation DocumentInformation
		{
			get
			{
				return _underlyingDocument.DocumentInformation;
			}
			set
			{
				_underlyingDocument.DocumentInformation = value;
			}
		}

		public PdfViewerPreferences ViewerPreferences
		{
			get
			{
				return _underlyingDocument.ViewerPreferences;
			}
			set
			{
				_underlyingDocument.ViewerPreferences = value;
			}
		}

		public PdfDisplayMode DisplayMode
		{
			get
			{
				return _underlyingDocument.DisplayMode;
			}
			set
			{
				_underlyingDocument.DisplayMode = value;
			}
		}

		public PdfPageLayout PageLayout
		{
			get
			{
				return _underlyingDocument.PageLayout;
			}
			set
			{
				_underlyingDocument.PageLayout = value;
			}
		}

		/// <summary>
		/// Owned by the flow document itself. _DrawHeaderFooter consults it each time a page is set
		/// up.
		/// </summary>
		public PdfFlowDocumentHeadersFooters HeadersFooters
		{
			get
			{
				return _documentHeadersFootersInternal;
			}
		}

		public override string Language
		{
			get
			{
				return _underlyingDocument.Language;
			}
			set
			{
				_underlyingDocument.Language = value;
			}
		}


		public PdfMarkInformation MarkInformation
		{
			get
			{
				return _underlyingDocument.MarkInformation;
			}
			set
			{
				_underlyingDocument.MarkInformation = value;
			}
		}


		public PdfStructureTree StructureTree
		{
			get
			{
				return _underlyingDocument.StructureTree;
			}
			set
			{
				_underlyingDocument.StructureTree = value;
			}
		}
		#endregion

		#region Page management
		/// <summary>
		/// Inserts a new page at the given index, which is not always the end: overflow pages go
		/// right after the current page, and contents pages go at a chosen position.
		/// </summary>
		private void _SetupPage(int index)
		{
			// A fresh copy per page keeps changes made by PageCreated handlers or by header and
			// footer drawing from carrying over to later pages.
			_currentPageDefaultsInternal = new PdfFlowPageDefaults(_documentDefaultsInternal.PageDefaults);

			_currentPageInternal = new PdfPage();
			_underlyingDocument.Pages.Insert(index, _currentPageInternal);

			_currentPageInternal.Width = _currentPageDefaultsInternal.Width;
			_currentPageInternal.Height = _currentPageDefaultsInternal.Height;
			_currentPageInternal.Rotation = _currentPageDefaultsInternal.Rotation;

			if (_documentDefaultsInternal.EnableAutomaticTagging)
			{
				_currentPageInternal.TabOrder = PdfPageTabOrder.Structure;
			}

			// The size and rotation are captured before the handler runs. Any value the handler
			// did not change on the page is then taken again from the defaults, which the handler
			// may have edited. For example, if a handler sets the defaults width to 842 and leaves
			// the page at 612, the page becomes 842; if it sets the page width directly, that
			// value is kept.
			if (_pageCreatedEvent != null)
			{
				double pageWidth = _currentPageInternal.Width;
				double pageHeight = _currentPageInternal.Height;
				int pageRotation = _currentPageInternal.Rotation;
				PdfFlowPageCreatedEventArgs e = new PdfFlowPageCreatedEventArgs(_currentPageInternal, _currentPageDefaultsInternal);
				_pageCreatedEvent(this, e);
				if (pageWidth == _currentPageInternal.Width)
				{
					_currentPageInternal.Width = _currentPageDefaultsInternal.Width;
				}
				if (pageHeight == _currentPageInternal.Height)
				{
					_currentPageInternal.Height = _currentPageDefaultsInternal.Height;
				}
				if (pageRotation == _currentPageInternal.Rotation)
				{
					_currentPageInternal.Rotation = _currentPageDefaultsInternal.Rotation;
				}
			}

			// The cursor starts at the top margin, and headers and footers are drawn after any
			// size changes so they are laid out on the final page size.
			_yAxisPositionInternal = _currentPageDefaultsInternal.Margins.Top;
			_currentPageClosedInternal = false;

			_DrawHeaderFooter(_currentPageInternal);
		}

		/// <summary>
		/// Marks the page done and raises PageCompleted so handlers can still draw on it, then
		/// compresses its graphics.
		/// </summary>
		private void _ClosePage()
		{
			_currentPageClosedInternal = true;

			if (_pageCompletedEvent != null)
			{
				PdfFlowPageEventArgs e = new PdfFlowPageEventArgs(_currentPageInternal);
				_pageCompletedEvent(this, e);
			}

			_currentPageInternal.Graphics.Compress();
		}
		#endregion

		#region Header/Footer Management
		/// <summary>
		/// Footer and header content are drawn through _AddContent with no structure parent. When
		/// tagging is on, each is wrapped in Artifact marked content with a pagination subtype.
		/// </summary>
		private void _DrawHeaderFooter(PdfPage page)
		{
			bool isFirstPage = _underlyingDocument.Pages.IndexOf(page) == 0;
			// True when the zero-based index is odd, that is, for printed page numbers 2, 4, 6 and
			// so on.
			bool isOddPage = _underlyingDocument.Pages.IndexOf(page) % 2 == 1;

			PdfCosDictionary footerProperties = null;

			if (_documentDefaultsInternal.EnableAutomaticTagging)
			{
				footerProperties = new PdfCosDictionary();
				footerProperties[PdfNames.Type] = PdfNames.Pagination;
				footerProperties[PdfNames.Subtype] = PdfNames.Footer;
				page.Graphics.BeginMarkedContent("/Artifact", footerProperties);
			}

			PdfFlowDocumentFooter footer = _documentHeadersFootersInternal._GetFooterForPage(isFirstPage, isOddPage);
			if (footer != null)
			{
				double pageMarginBottom = _currentPageDefaultsInternal.Margins.Bottom;
				double pageMarginLeft = _currentPageDefaultsInternal.Margins.Left;
				double pageMarginRight = _currentPageDefaultsInternal.Margins.Right;

				// The footer uses its own bottom margin, and its Extend values widen the area by
				// reducing the left and right margins.
				_currentPageDefaultsInternal.Margins.Bottom = footer.BottomMargin;
				_currentPageDefaultsInternal.Margins.Left = pageMarginLeft - footer.ExtendLeft;
				_currentPageDefaultsInternal.Margins.Right = pageMarginRight - footer.ExtendRight;

				// The footer heights are summed at the widened width so the cursor can be set
				// where the footer must begin to end exactly at its bottom margin. For example, a
				// height of 792, a BottomMargin of 20 and content 30 high give a start of 741.8;
				// the 0.2 is a small extra allowance.
				double footerContentHeight = 0;
				for (int i = 0; i < footer.Content.Count; i++)
				{
					footerContentHeight += footer.Content[i].GetContentHeight(_AvailableWidth);
				}
				_yAxisPositionInternal = page.Height - footer.BottomMargin - footerContentHeight - 0.2;

				for (int i = 0; i < footer.Content.Count; i++)
				{
					_AddContent(footer.Content[i], false);
				}

				// The page margins and the cursor are restored so body content starts at the
				// normal top margin.
				_currentPageDefaultsInternal.Margins.Bottom = pageMarginBottom;
				_currentPageDefaultsInternal.Margins.Left = pageMarginLeft;
				_currentPageDefaultsInternal.Margins.Right = pageMarginRight;
				_yAxisPositionInternal = _currentPageDefaultsInternal.Margins.Top;
			}

			if (_documentDefaultsInternal.EnableAutomaticTagging)
			{
				page.Graphics.EndMarkedContent();
			}

			PdfCosDictionary headerProperties = null;

			if (_documentDefaultsInternal.EnableAutomaticTagging)
			{
				headerProperties = new PdfCosDictionary();
				headerProperties[PdfNames.Type] = PdfNames.Pagination;
				headerProperties[PdfNames.Subtype] = PdfNames.Header;
				page.Graphics.BeginMarkedContent("/Artifact", headerProperties);
			}

			PdfFlowDocumentHeader header = _documentHeadersFootersInternal._GetHeaderForPage(isFirstPage, isOddPage);
			if (header != null)
			{
				// Header content starts at its own TopMargin, measured from the top edge.
				_yAxisPositionInternal = header.TopMargin;
				double pageMarginLeft = _currentPageDefaultsInternal.Margins.Left;
				double pageMarginRight = _currentPageDefaultsInternal.Margins.Right;

				_currentPageDefaultsInternal.Margins.Left = pageMarginLeft - header.ExtendLeft;
				_currentPageDefaultsInternal.Margins.Right = pageMarginRight - header.ExtendRight;

				for (int i = 0; i < header.Content.Count; i++)
				{
					_AddContent(header.Content[i], false);
				}

				_currentPageDefaultsInternal.Margins.Left = pageMarginLeft;
				_currentPageDefaultsInternal.Margins.Right = pageMarginRight;
				// A header that ends above the top margin leaves the body at the top margin, while
				// a taller header pushes the body down. For example, with a top margin of 72, a
				// header at 20 that is 30 high gives 72, but one 70 high leaves the cursor at 90.
				if (_yAxisPositionInternal < _currentPageDefaultsInternal.Margins.Top)
				{
					_yAxisPositionInternal = _currentPageDefaultsInternal.Margins.Top;
				}
			}

			if (_documentDefaultsInternal.EnableAutomaticTagging)
			{
				page.Graphics.EndMarkedContent();
			}
		}

		/// <summary>
		/// Runs after the heading has been appended to the list, which is why the backward scan
		/// starts at the second-to-last entry.
		/// </summary>
		private void _AutoNumberHeading(PdfFlowHeadingContent headingContent)
		{
			int lastHeadingIndex = 0;
			bool foundSameCategory = false;
			bool foundParentCategory = false;
			// The scan stops at the nearest earlier auto-numbered heading of the same level, or at
			// the nearest heading of a smaller level. Same-level headings without auto-numbering
			// are passed over.
			for (lastHeadingIndex = _flowContentHeadings.Count - 2; lastHeadingIndex >= 0; lastHeadingIndex--)
			{
				if (_flowContentHeadings[lastHeadingIndex].Level == headingContent.Level)
				{
					if (_flowContentHeadings[lastHeadingIndex].AutoNumber)
					{
						foundSameCategory = true;
						break;
					}
				}
				if (_flowContentHeadings[lastHeadingIndex].Level < headingContent.Level)
				{
					foundParentCategory = true;
					break;
				}
			}

			// The number array has one slot per level. A level-3 heading gets three parts, such as
			// 2.1.3.
			headingContent.HeadingCategory = new int[headingContent.Level];
			if (foundParentCategory || foundSameCategory)
			{
				// For a same-level match, the predecessor's numbers are copied and the last part
				// is incremented: after [1,1], a new level-2 heading gets [1,2]. For a parent
				// match, the parent's parts are copied and the deeper slots are filled with 1:
				// [1,2] followed by a new level-3 heading gives [1,2,1].
				Array.Copy(_flowContentHeadings[lastHeadingIndex].HeadingCategory, headingContent.HeadingCategory, _flowContentHeadings[lastHeadingIndex].HeadingCategory.Length);
				if (foundParentCategory)
				{
					lastHeadingIndex = _flowContentHeadings[lastHeadingIndex].HeadingCategory.Length;
					while (lastHeadingIndex < headingContent.HeadingCategory.Length)
					{
						headingContent.HeadingCategory[lastHeadingIndex] = 1;
						lastHeadingIndex++;
					}
				}
				else
				{
					headingContent.HeadingCategory[headingContent.Level - 1]++;
				}
			}
			else
			{
				// With no earlier sibling or parent, every part is 1, so the first level-2 heading
				// in a document gets [1,1].
				lastHeadingIndex = 0;
				while (lastHeadingIndex < headingContent.HeadingCategory.Length)
				{
					headingContent.HeadingCategory[lastHeadingIndex] = 1;
					lastHeadingIndex++;
				}
			}

			// Adding heading number as first block of the first paragraph
			PdfFormattedTextBlock headingNumber = new PdfFormattedTextBlock(headingContent.TextContent.Paragraphs[0].Blocks[0] as PdfFormattedTextBlock);
			// The copied block keeps the formatting of the heading's first text block. It relies
			// on the first paragraph starting with a PdfFormattedTextBlock, and only its text is
			// replaced with the number followed by a space.
			headingNumber.Text = headingContent.FormattedNumberString + " ";
			headingContent.TextContent.Paragraphs[0].Blocks.Insert(0, headingNumber);
		}
		#endregion

		#region Content of document generation
		/// <summary>
		/// A maximum level of 0 means every level is included. Each outline item points to the
		/// named destination that _AddContent registered under the heading's UniqueName.
		/// </summary>
		private void _GenerateDocumentOutline(PdfFlowDocumentTOCSettings tocSettings)
		{
			Dictionary<PdfFlowHeadingContent, PdfOutlineItem> currentItems = new Dictionary<PdfFlowHeadingContent, PdfOutlineItem>();
			PdfOutlineItemCollection currentOutline = null;
			for (int i = 0; i < _flowContentHeadings.Count; i++)
			{
				if (_flowContentHeadings[i].Level <= tocSettings.MaxHeadingLevelForDocumentOutline || tocSettings.MaxHeadingLevelForDocumentOutline == 0)
				{
					currentOutline = _underlyingDocument.Outline;
					PdfOutlineItem outlineItem = new PdfOutlineItem();

					outlineItem.Title = _flowContentHeadings[i].ToString();
					PdfNamedDestination destination = new PdfNamedDestination();
					destination.Name = _flowContentHeadings[i].UniqueName;
					outlineItem.Destination = destination;

					// A parent always has a smaller level than its child, so when a child passes
					// the level filter its parent did as well and is already in the dictionary.
					if (_flowContentHeadings[i].ParentHeading != null)
					{
						currentOutline = currentItems[_flowContentHeadings[i].ParentHeading].Items;
					}

					// Items are appended to the existing outline, so each call adds another set of
					// entries.
					currentOutline.Add(outlineItem);
					currentItems[_flowContentHeadings[i]] = outlineItem;
				}
			}
			currentItems.Clear();
		}

		/// <summary>
		/// Works in two passes. The first lays the contents out at the end to count how many pages
		/// it needs and then deletes those pages. The second inserts the real contents at the
		/// requested position, with page numbers shifted by that count. The page and cursor state
		/// are saved and restored around the whole process, so later AddContent calls continue the
		/// body page.
		/// </summary>
		private void _GenerateTableOfContents(PdfFlowDocumentTOCSettings tocSettings)
		{
			// Save current page;
			PdfPage savedPage = _currentPageInternal;
			PdfFlowPageDefaults savedPageDefaults = _currentPageDefaultsInternal;
			double savedYAxisPosition = _yAxisPositionInternal;
			bool savedCurrentPageClosed = _currentPageClosedInternal;

			if (_flowContentHeadings.Count > 0)
			{
				PdfStructureElement parentForTOC = tocSettings.ParentStructureElementForTableOfContents;
				// Default parent structure element for toc is the one used for all flow document content
				if (parentForTOC == null)
				{
					parentForTOC = _parentStructureElementForContent;
				}

				// Index of the first trial contents page, used later to count and remove the trial
				// pages.
				int tocIndex = _underlyingDocument.Pages.Count;
				_SetupPage(_underlyingDocument.Pages.Count);

				// Generate toc content to measure the number of toc pages
				PdfFormattedContent tocContent = new PdfFormattedContent();
				for (int i = 0; i < _flowContentHeadings.Count; i++)
				{
					if (_flowContentHeadings[i].Level > tocSettings.MaxHeadingLevelForContentsPage && tocSettings.MaxHeadingLevelForContentsPage != 0)
						continue;

					PdfFormattedTextBlock tocText = new PdfFormattedTextBlock(_flowContentHeadings[i].TextContent.ToString(), tocSettings.ContentsTextFont);
					tocText.TextColor = tocSettings.ContentsTextColor;

					// Trial labels use the heading pages as they stand now. They only need to be
					// about the right width for measuring; a label given in ContentsPageNumbers
					// for that page replaces the number.
					string tocPageLabel = string.Format("{0}", _underlyingDocument.Pages.IndexOf(_flowContentHeadings[i].ParentPage) + 1);
					if (tocSettings.ContentsPageNumbers != null)
					{
						if (tocSettings.ContentsPageNumbers.ContainsKey(_flowContentHeadings[i].ParentPage))
						{
							tocPageLabel = tocSettings.ContentsPageNumbers[_flowContentHeadings[i].ParentPage];
						}
					}

					TocPageNumberBlock tocPageNumber = new TocPageNumberBlock(tocPageLabel, tocSettings.ContentsTextFont);
					tocPageNumber.TextColor = tocSettings.ContentsTextColor;
					tocPageNumber.EntryFiller = tocSettings.ContentsEntryFiller;

					PdfFormattedParagraph tocEntry = new PdfFormattedParagraph();
					tocEntry.Blocks.Add(tocText);
					tocEntry.Blocks.Add(tocPageNumber);
					tocEntry.LeftIndentation = (_flowContentHeadings[i].Level - 1) * tocSettings.ContentsHeadingIndent;
					tocEntry.SpacingBefore = tocSettings.ContentsEntrySpacingBefore;
					tocEntry.SpacingAfter = tocSettings.ContentsEntrySpacingAfter;

					tocContent.Paragraphs.Add(tocEntry);
				}

				// The title is laid out in the trial pass too, so its height is counted in the
				// page total.
				if (tocSettings.ContentsTitle != null)
				{
					_AddContent(tocSettings.ContentsTitle, false);
				}

				PdfFlowTextContent flowTocContent = new PdfFlowTextContent(tocContent);
				_AddContent(flowTocContent, false);
				_ClosePage();

				// Pages that the trial pass added. For example, with 10 pages and a 2-page trial,
				// the count is 2 and indexes 10 and 11 are removed.
				int tocPageNumbers = _underlyingDocument.Pages.Count - tocIndex;
				while (tocIndex < _underlyingDocument.Pages.Count)
				{
					_underlyingDocument.Pages.RemoveAt(tocIndex);
				}

				// Re add toc page;
				int tocContentIndex = tocSettings.ContentsPagePosition;
				// A negative position, or one past the last page, appends the contents at the end.
				if (tocSettings.ContentsPagePosition < 0 || tocSettings.ContentsPagePosition >= _underlyingDocument.Pages.Count)
				{
					tocContentIndex = _underlyingDocument.Pages.Count;
				}
				// Inserting the first contents page moves every existing page at or after this
				// index down by one. Overflow contents pages are then inserted after it in turn.
				_SetupPage(tocContentIndex);

				PdfStructureElement tocTag = new PdfStructureElement("TOC");
				// Mirrors the heading levels as nested TOC elements. A nested TOC is pushed when
				// the next heading is deeper, and elements are popped when the level drops. The
				// root is never popped.
				Stack<PdfStructureElement> tocStructureStack = new Stack<PdfStructureElement>();
				tocStructureStack.Push(tocTag);

				tocContent = new PdfFormattedContent();
				for (int i = 0; i < _flowContentHeadings.Count; i++)
				{
					if (_flowContentHeadings[i].Level > tocSettings.MaxHeadingLevelForContentsPage && tocSettings.MaxHeadingLevelForContentsPage != 0)
						continue;

					PdfStructureElement headingTag = null;
					if (_documentDefaultsInternal.EnableAutomaticTagging)
					{
						if (i > 0)
						{
							if (_flowContentHeadings[i].Level < _flowContentHeadings[i - 1].Level)
							{
								for (int levelCount = _flowContentHeadings[i - 1].Level - _flowContentHeadings[i].Level; levelCount > 0 && tocStructureStack.Count > 1; levelCount--)
								{
									tocStructureStack.Pop();
								}
							}
						}

						// TOCI
						PdfStructureElement tociTag = new PdfStructureElement("TOCI");
						// Each entry is tagged TOCI > P > Reference > Link, and the Link element
						// is shared by the text block and the page number block.
						tocStructureStack.Peek().AppendChild(tociTag);

						// P
						PdfStructureElement tocParagraphTag = new PdfStructureElement("P");
						tociTag.AppendChild(tocParagraphTag);

						// Reference
						PdfStructureElement tocReferenceTag = new PdfStructureElement("Reference");
						tocParagraphTag.AppendChild(tocReferenceTag);

						headingTag = new PdfStructureElement("Link");
						tocReferenceTag.AppendChild(headingTag);

						if (i + 1 < _flowContentHeadings.Count)
						{
							if (_flowContentHeadings[i + 1].Level > _flowContentHeadings[i].Level)
							{
								PdfStructureElement tocTagNested = new PdfStructureElement("TOC");
								tocStructureStack.Push(tocTagNested);
								tociTag.AppendChild(tocTagNested);
							}
						}
					}

					PdfNamedDestination tocDestination = new PdfNamedDestination();
					tocDestination.Name = _flowContentHeadings[i].UniqueName;

					PdfGoToAction tocAction = new PdfGoToAction();
					tocAction.Destination = tocDestination;

					PdfFormattedTextBlock tocText = new PdfFormattedTextBlock(_flowContentHeadings[i].TextContent.ToString(), tocSettings.ContentsTextFont);
					tocText.TextColor = tocSettings.ContentsTextColor;
					tocText.Action = tocAction;
					tocText.StructureElement = headingTag;

					// Uses the index after the first contents page has been inserted. A page that
					// was at or after the insertion point is already one index further on, so
					// adding the contents page count gives its final number. For example, with the
					// contents at position 1 taking 2 pages, a heading that was at index 3 is now
					// at index 4, and 4 + 2 = 6. Pages before the insertion point only need the
					// usual +1.
					int tocPageNumber = _underlyingDocument.Pages.IndexOf(_flowContentHeadings[i].ParentPage);
					if (tocPageNumber > tocContentIndex)
					{
						tocPageNumber = tocPageNumber + tocPageNumbers;
					}
					else
					{
						tocPageNumber = tocPageNumber + 1;
					}

					string tocPageLabel = string.Format("{0}", tocPageNumber);
					if (tocSettings.ContentsPageNumbers != null)
					{
						if (tocSettings.ContentsPageNumbers.ContainsKey(_flowContentHeadings[i].ParentPage))
						{
							tocPageLabel = tocSettings.ContentsPageNumbers[_flowContentHeadings[i].ParentPage];
						}
					}

					TocPageNumberBlock tocPageNumberBlock = new TocPageNumberBlock(tocPageLabel, tocSettings.ContentsTextFont);
					tocPageNumberBlock.TextColor = tocSettings.ContentsTextColor;
					tocPageNumberBlock.EntryFiller = tocSettings.ContentsEntryFiller;
					tocPageNumberBlock.Action = tocAction;
					tocPageNumberBlock.StructureElement = headingTag;

					PdfFormattedParagraph tocEntry = new PdfFormattedParagraph();
					tocEntry.Blocks.Add(tocText);
					tocEntry.Blocks.Add(tocPageNumberBlock);
					tocEntry.LeftIndentation = (_flowContentHeadings[i].Level - 1) * tocSettings.ContentsHeadingIndent;
					tocEntry.SpacingBefore = tocSettings.ContentsEntrySpacingBefore;
					tocEntry.SpacingAfter = tocSettings.ContentsEntrySpacingAfter;

					tocContent.Paragraphs.Add(tocEntry);
				}

				if (tocSettings.ContentsTitle != null)
				{
					// With tagging, the title is attached under the same parent as the contents
					// structure.
					if (_documentDefaultsInternal.EnableAutomaticTagging)
					{
						tocSettings.ContentsTitle._SetParentStructureElement(parentForTOC);
						double tocTitleHeight = tocSettings.ContentsTitle.GetContentHeight(999999, true);
					}

					_AddContent(tocSettings.ContentsTitle, false);
				}

				// Add toc tag to Document / Part
				if (_documentDefaultsInternal.EnableAutomaticTagging)
				{
					// Appended after the title is added, so the TOC element follows the title in
					// the parent's children.
					parentForTOC.AppendChild(tocTag);
				}

				flowTocContent = new PdfFlowTextContent(tocContent);
				_AddContent(flowTocContent, false);
				_ClosePage();
			}

			// Restores the body page state, because contents drawing moved the current page and
			// the cursor.
			_currentPageInternal = savedPage;
			_currentPageDefaultsInternal = savedPageDefaults;
			_yAxisPositionInternal = savedYAxisPosition;
			_currentPageClosedInternal = savedCurrentPageClosed;
		}

		/// <summary>
		/// Before any page exists, the result is the full content area from the defaults, the page
		/// size minus all four margins. Afterwards, it is the width between the margins and the
		/// height left below the cursor.
		/// </summary>
		public PdfSize GetAvailableSpace()
		{
			if (_currentPageInternal == null)
			{
				return new PdfSize(_documentDefaultsInternal.PageDefaults.Width - _documentDefaultsInternal.PageDefaults.Margins.Left - _documentDefaultsInternal.PageDefaults.Margins.Right,
									_documentDefaultsInternal.PageDefaults.Height - _documentDefaultsInternal.PageDefaults.Margins.Top - _documentDefaultsInternal.PageDefaults.Margins.Bottom);
			}
			else
			{
				return new PdfSize(_AvailableWidth, _AvailableHeight);
			}
		}

		/// <summary>
		/// Public content is attached under the parent structure element only when automatic
		/// tagging is on. Headers, footers and contents pages pass false instead.
		/// </summary>
		public void AddContent(PdfFlowContent flowContent)
		{
			_AddContent(flowContent, _documentDefaultsInternal.EnableAutomaticTagging);
		}

		private void _AddContent(PdfFlowContent flowContent, bool useParentStructureElementForContent)
		{
			if (flowContent == null)
				throw new ArgumentNullException("flowContent");

			if (_currentPageInternal == null)
			{
				_SetupPage(_underlyingDocument.Pages.Count);
			}

			PdfFlowHeadingContent flowHeadingContent = flowContent as PdfFlowHeadingContent;
			if (flowHeadingContent != null)
			{
				// The parent heading is the nearest earlier heading with a smaller level, which is
				// later used to nest outline items.
				for (int i = _flowContentHeadings.Count - 1; i >= 0; i--)
				{
					if (_flowContentHeadings[i].Level < flowHeadingContent.Level)
					{
						flowHeadingContent.ParentHeading = _flowContentHeadings[i];
						break;
					}
				}
				_flowContentHeadings.Add(flowHeadingContent);
				// Names follow the heading's position in the list, so the third heading recorded
				// is "HC3". Outline and contents links refer to this name.
				flowHeadingContent.UniqueName = "HC" + _flowContentHeadings.Count;

				if (flowHeadingContent.AutoNumber)
				{
					_AutoNumberHeading(flowHeadingContent);
				}

				// The recorded heading keeps its page and numbering for the contents page, while a
				// copy made from it is what gets drawn.
				flowContent = new PdfFlowHeadingContent(flowHeadingContent);
			}

			if (useParentStructureElementForContent)
			{
				flowContent._SetParentStructureElement(_parentStructureElementForContent);
			}

			bool destinationAdded = false;
			bool headingDestinationAdded = false;
			int fitContentResult = 0;
			double contentHeight = 0;

			// Draw fills three rectangles that are passed on to the draw events as content, inner
			// and outer bounds.
			PdfVisualRectangle[] contentRectangles = new PdfVisualRectangle[3] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

			flowContent.BeginDraw();
			// Draw results are 1 when the rest of the content fits, 0 when a part was placed and
			// more remains, and -1 when nothing fits. A 0 or 1 result is painted with EndDraw. A 0
			// or -1 result moves to a new page. The loop ends only on 1.
			do
			{
				if (_AvailableHeight > 0)
				{
					fitContentResult = flowContent.Draw(_currentPageDefaultsInternal.Margins.Left, _yAxisPositionInternal, _AvailableWidth, _AvailableHeight, contentRectangles, ref contentHeight);
				}
				else
				{
					// With no room left below the cursor, Draw is not called and the page is
					// treated as full.
					fitContentResult = -1;
				}

				if (fitContentResult == 0 || fitContentResult == 1)
				{
					// The content's destination is registered once, on the first page where part
					// of it is drawn, with Top set to the cursor at that point. A blank or
					// whitespace name adds none.
					if (!destinationAdded)
					{
						if (flowContent.DestinationName != null)
						{
							if (flowContent.DestinationName.Trim() != "")
							{
								destinationAdded = true;

								PdfPageDirectDestination destination = new PdfPageDirectDestination();
								destination.Page = _currentPageInternal;
								destination.ZoomMode = PdfDestinationZoomMode.XYZ;
								destination.Left = 0;
								destination.Top = _yAxisPositionInternal;
								destination.Zoom = 0;

								PdfNamedDestination pdfDestination = new PdfNamedDestination();
								pdfDestination.Name = flowContent.DestinationName;
								pdfDestination.Destination = destination;

								_underlyingDocument.NamedDestinations.Add(pdfDestination);
							}
						}
					}

					// The heading records the page where it first appears. The contents page reads
					// it for page numbers, and a named destination under its UniqueName gives the
					// outline and contents links their target.
					if (!headingDestinationAdded)
					{
						if (flowHeadingContent != null)
						{
							headingDestinationAdded = true;

							flowHeadingContent.ParentPage = _currentPageInternal;
							PdfPageDirectDestination destination = new PdfPageDirectDestination();
							destination.Page = _currentPageInternal;
							destination.ZoomMode = PdfDestinationZoomMode.XYZ;
							destination.Left = 0;
							destination.Top = _yAxisPositionInternal;
							destination.Zoom = 0;

							PdfNamedDestination pdfDestination = new PdfNamedDestination();
							pdfDestination.Name = flowHeadingContent.UniqueName;
							pdfDestination.Destination = destination;

							_underlyingDocument.NamedDestinations.Add(pdfDestination);
						}
					}

					if (_beforeContentDrawEvent != null)
					{
						PdfFlowContentDrawEventArgs e = new PdfFlowContentDrawEventArgs(_currentPageInternal, flowContent);
						e.ContentBounds = new PdfVisualRectangle(contentRectangles[0]);
						e.ContentInnerBounds = new PdfVisualRectangle(contentRectangles[1]);
						e.ContentOuterBounds = new PdfVisualRectangle(contentRectangles[2]);
						_beforeContentDrawEvent(this, e);
					}

					flowContent.EndDraw(_currentPageInternal.Graphics, _currentPageDefaultsInternal.Margins.Left, _yAxisPositionInternal, _AvailableWidth, _AvailableHeight, contentRectangles);

					if (_afterContentDrawEvent != null)
					{
						PdfFlowContentDrawEventArgs e = new PdfFlowContentDrawEventArgs(_currentPageInternal, flowContent);
						e.ContentBounds = contentRectangles[0];
						e.ContentInnerBounds = contentRectangles[1];
						e.ContentOuterBounds = contentRectangles[2];
						_afterContentDrawEvent(this, e);
					}

					// contentHeight is set by Draw through the ref argument, and the cursor moves
					// down by the height just placed.
					_yAxisPositionInternal += contentHeight;
				}

				if (fitContentResult == -1 || fitContentResult == 0)
				{
					_ClosePage();
					// The new page is inserted right after the current one rather than at the end,
					// so overflow from contents pages in the middle of the document stays in
					// order.
					_SetupPage(_underlyingDocument.Pages.IndexOf(_currentPageInternal) + 1);
				}
			}
			while (fitContentResult != 1);
		}

		/// <summary>
		/// After this, the next AddContent appends a fresh page. The closed flag stays set, so
		/// StartNewPage or Save will not close the old page again.
		/// </summary>
		public void CloseCurrentPage()
		{
			if (!_currentPageClosedInternal)
				_ClosePage();

			_currentPageInternal = null;
		}

		/// <summary>
		/// Closes the open page, if there is one, and appends a new page even if the current page
		/// is empty.
		/// </summary>
		public void StartNewPage()
		{
			if (!_currentPageClosedInternal)
			{
				if (_currentPageInternal != null)
				{
					_ClosePage();
				}
			}
			_SetupPage(_underlyingDocument.Pages.Count);
		}

		/// <summary>
		/// Returns the live underlying document, not a copy made by this method.
		/// </summary>
		public PdfFixedDocument GetFixedDocument()
		{
			return _underlyingDocument;
		}

		public void GenerateTableOfContents()
		{
			GenerateTableOfContents(new PdfFlowDocumentTOCSettings());
		}

		/// <summary>
		/// Only headings added so far are included, so this is meant to follow the body content.
		/// The outline is built before the contents page.
		/// </summary>
		public void GenerateTableOfContents(PdfFlowDocumentTOCSettings tocSettings)
		{
			if (tocSettings == null)
				throw new ArgumentNullException("tocSettings");

			if (tocSettings.GenerateDocumentOutline)
			{
				_GenerateDocumentOutline(tocSettings);
			}

			if (tocSettings.GenerateContentsPage)
			{
				_GenerateTableOfContents(tocSettings);
			}
		}
		#endregion

		#region Document save
		/// <summary>
		/// Closing the pending page first raises PageCompleted and compresses its graphics before
		/// the underlying document is written.
		/// </summary>
		public override void Save(Stream stream, PdfSecurityHandler securityHandler, bool enableObjectCompression)
		{
			if (!_currentPageClosedInternal && _currentPageInternal != null)
				_ClosePage();

			_underlyingDocument.Save(stream, securityHandler, enableObjectCompression);
		}
		#endregion
	}
}
