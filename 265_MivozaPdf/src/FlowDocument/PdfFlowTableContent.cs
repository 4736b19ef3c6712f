/*
 * Lays out a table for flowing page content: it works out column widths and row heights, fits as
 * many rows as the free height allows, splits a row or merged cell that crosses the page end, and
 * draws the fitted cells. OpenStore resets the working state (fittedRows, preFitRowHeights,
 * mergedCellMatrix, excess). SaveSolution then fits the next run of rows and fills three bounds
 * rectangles, and EditXmlFile draws exactly the rows that the last SaveSolution placed.
 * HidePackage uses one fit to cut the table into a part for this page and a remaining table.
 * Header rows live in a nested table that is fitted and drawn ahead of the body.
 */
namespace Mivoza.Pdf.FlowDocument
{
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Exceptions;
	using Mivoza.Pdf.LogicalStructure;
	using Mivoza.Pdf.Graphics;

	using System.Collections.Generic;
	/// <summary>
	/// Represents table content.
	/// </summary>
	public partial class PdfFlowTableContent : PdfFlowContent
	{
		/// <summary>
		/// Set only on a header table, where it points to the owning table; EditXmlFile also raises
		/// the owner's cell events through it.
		/// </summary>
		private PdfFlowTableContent parent;
		/// <summary>
		/// Column definitions. A table and its header table share the same array.
		/// </summary>
		private PdfFlowTableColumn[] columns;
		/// <summary>
		/// Working row list rebuilt by OpenStore from Rows. Splitting and merge relocation replace
		/// and insert entries here, while Rows itself is left alone.
		/// </summary>
		private PdfFlowTableRowCollection fittedRows;
		/// <summary>
		/// Absolute column widths produced by ColumnReferenceSnap; each entry covers one physical
		/// column.
		/// </summary>
		private double[] calculatedColumnWidths;
		/// <summary>
		/// Height of each fittedRows entry, kept index-aligned with fittedRows whenever rows are
		/// inserted.
		/// </summary>
		private double[] preFitRowHeights;
		/// <summary>
		/// One byte array per fitted row, with one slot per column: 0 for a plain cell, 1 for a
		/// slot covered by a merge, 2 for the slot where a merge starts.
		/// </summary>
		private List<byte[]> mergedCellMatrix;
		/// <summary>
		/// Merge descriptions keyed by the cell that starts the merge; GetCell checks these before
		/// the plain cell lists.
		/// </summary>
		private Dictionary<PdfFlowTableCell, MergedCellInfo> excess;
		/// <summary>
		/// Null for a header table itself, so header tables never nest.
		/// </summary>
		private PdfFlowTableContent headerTable;
		private PdfFlowTableRowCollection rows;
		private double minRowHeight;
		private PdfFlowTableCell defaultCell;
		private PdfPen borderPen;
		/// <summary>
		/// Count of successful SaveSolution calls since OpenStore. A value above zero means the
		/// next fit continues on a later page, so top margins are left out.
		/// </summary>
		private int fittingCallCount;
		/// <summary>
		/// Counts consecutive SaveSolution calls that placed no row. It is reset on success and is
		/// not reset by OpenStore.
		/// </summary>
		private int emptyColumnCellCount;
		/// <summary>
		/// Index in fittedRows of the first row placed by the latest SaveSolution.
		/// </summary>
		private int firstRowFitted;
		/// <summary>
		/// Index of the last row placed so far. It is -1 after OpenStore, so the first fit starts
		/// at row 0.
		/// </summary>
		private int rowsFitted;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFlowTableContent"/> class.
		/// </summary>
		protected PdfFlowTableContent()
		{
			this.rows = new PdfFlowTableRowCollection(this);
			this.excess = new Dictionary<PdfFlowTableCell, MergedCellInfo>();

			// Every table starts with a string cell as the template for CreateCell.
			this.defaultCell = new PdfFlowTableStringCell();
			this.defaultCell.InnerMargins = new PdfFlowContentMargins(1);

			this.fittingCallCount = 0;
			this.emptyColumnCellCount = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFlowTableContent"/> class with specified number of columns, each column has same width.
		/// </summary>
		/// <param name="columnCount">Number of the columns.</param>
		public PdfFlowTableContent(int columnCount)
		  : this()
		{
			if (columnCount <= 0)
				throw new System.ArgumentOutOfRangeException("columnCount");

			// Each column gets an equal share as a percentage of the table width; for example, 4
			// columns get Width 25 each with WidthIsRelativeToTable set.
			this.columns = new PdfFlowTableColumn[columnCount];
			for (int i = 0; i < columnCount; i++)
			{
				this.columns[i] = new PdfFlowTableColumn() { Width = 100.0 / columnCount, WidthIsRelativeToTable = true };
			}

			this.calculatedColumnWidths = new double[columnCount];
			// The header table gets the same column array and this table as parent, so header and
			// body are laid out over the same column definitions.
			this.headerTable = new PdfFlowTableContent(this.columns, this);
	}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfFlowTableContent"/> class with specified columns.
		/// </summary>
		/// <param name="columns">Table columns.</param>
		public PdfFlowTableContent(PdfFlowTableColumn[] columns)
		  : this(columns, null)
		{
		}

		private PdfFlowTableContent(PdfFlowTableColumn[] columns, PdfFlowTableContent parentTableContent)
		  : this()
		{
			// Rejects a null array, an empty array and any null column before anything is stored.
			if (columns == null)
				throw new System.ArgumentNullException("columns");

			if (columns.Length == 0)
				throw new System.ArgumentOutOfRangeException("columns.Length");

			for (int i = 0; i < columns.Length; i++)
			{
				if (columns[i] == null)
					throw new System.ArgumentNullException("columns[" + i.ToString() + "]");
			}

			this.columns = columns;
			this.calculatedColumnWidths = new double[columns.Length];

			// Only a top-level table creates a header table, which keeps header tables from
			// nesting.
			if (parentTableContent == null)
				this.headerTable = new PdfFlowTableContent(columns, this);

			this.parent = parentTableContent;
		}

		/// <summary>
		/// Gives access to the owning table from a header table; this is null on a top-level table.
		/// </summary>
		internal PdfFlowTableContent HeaderTableParent => this.parent;

		/// <summary>
		/// Occurs before a table cell is drawn.
		/// </summary>
		public event System.EventHandler<PdfFlowTableCellDrawEventArgs> BeforeCellDraw;

		/// <summary>
		/// Occurs after a table cell is drawn.
		/// </summary>
		public event System.EventHandler<PdfFlowTableCellDrawEventArgs> AfterCellDraw;

		/// <summary>
		/// Gets and sets table columns.
		/// </summary>
		public PdfFlowTableColumn[] Columns
		{
			get
			{
				return this.columns;
			}
			internal set
			{
				this.columns = value;
			}
		}

		/// <summary>
		/// Only meaningful after ColumnReferenceSnap has run in a SaveSolution call.
		/// </summary>
		internal double[] ColumnWidths
		{
			get
			{
				return this.calculatedColumnWidths;
			}
		}

		internal PdfFlowTableContent HeaderTable
		{
			get
			{
				return this.headerTable;
			}
		}

		/// <summary>
		/// Gets header rows.
		/// </summary>
		public PdfFlowTableRowCollection HeaderRows
		{
			get
			{
				return this.headerTable.Rows;
			}
		}

		/// <summary>
		/// Gets table rows.
		/// </summary>
		public PdfFlowTableRowCollection Rows
		{
			get
			{
				return this.rows;
			}
		}

		/// <summary>
		/// Gets or sets the minimum height of rows.
		/// </summary>
		public double MinRowHeight
		{
			get
			{
				return this.minRowHeight;
			}
			set
			{
				// Zero is accepted; only negative heights are rejected.
				if (value < 0.0)
					throw new System.ArgumentOutOfRangeException("MinRowHeight");

				this.minRowHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the default cell 
		/// </summary>
		public PdfFlowTableCell DefaultCell
		{
			get
			{
				return this.defaultCell;
			}
			set
			{
				this.defaultCell = value;
			}
		}

		/// <summary>
		/// Gets or sets border of the pen used to table's border.
		/// </summary>
		public PdfPen Border
		{
			get
			{
				return this.borderPen;
			}
			set
			{
				this.borderPen = value;
			}
		}

		/// <summary>
		/// Creates a new cell instance.
		/// </summary>
		/// <param name="cellContent">Cell content.</param>
		/// <returns>The created cell.</returns>
		public PdfFlowTableCell CreateCell(object cellContent)
		{
			// A null DefaultCell is rejected before any type check, so each created cell starts
			// from a template.
			if (this.defaultCell == null)
				throw new PdfInvalidFlowLayoutException("A new cell cannot be created when DefaultCell is null.");

			PdfFlowTableCell cell = null;

			// The new cell follows the concrete type of DefaultCell. String, image and form
			// XObject templates are handled; for any other template type no cell is built in these
			// branches.
			var cellAsStringCell = this.defaultCell as PdfFlowTableStringCell;
			if (cellAsStringCell != null)
			{
				var newCell = new PdfFlowTableStringCell();
				newCell.Background = cellAsStringCell.Background;
				newCell.Color = cellAsStringCell.Color;
				newCell.Content = cellAsStringCell.Content;
				newCell.Font = cellAsStringCell.Font;
				newCell.HorizontalAlign = cellAsStringCell.HorizontalAlign;
				newCell.ShowToolbox = cellAsStringCell.ShowToolbox;
				newCell.VerticalAlign = cellAsStringCell.VerticalAlign;
				newCell.ExtractEmulator = cellAsStringCell.ExtractEmulator;
				// A new margins object is built from the template's margins instead of assigning
				// the template's instance.
				newCell.InnerMargins = new PdfFlowContentMargins(cellAsStringCell.InnerMargins);
				newCell.Multiline = cellAsStringCell.Multiline;
              
				// A null content keeps the template's text; any other value is turned into text
				// with ToString, so 12 becomes "12".
				if (cellContent != null)
					newCell.Content = cellContent.ToString();

				cell = newCell;
			}
			else
			{
				var cellAsImageCell = this.defaultCell as PdfFlowTableImageCell;
				if (cellAsImageCell != null)
				{
					var newCell = new PdfFlowTableImageCell(cellAsImageCell);
					// Content of the wrong type is ignored, and the copied template content stays.
					var image = cellContent as PdfImage;
					if (image != null)
						newCell.Content = image;

					cell = newCell;
				}
				else
				{
					var cellAsFormXObjectCell = this.defaultCell as PdfFlowTableFormXObjectCell;
					if (cellAsFormXObjectCell != null)
					{
						var newCell = new PdfFlowTableFormXObjectCell(cellAsFormXObjectCell);
						var formXObject = cellContent as PdfFormXObject;
						if (formXObject != null)
							newCell.Content = formXObject;

						cell = newCell;
					}
				}
			}

			// Borders gets its own object filled field by field, so the new cell does not share
			// the template's Borders instance.
			if (this.defaultCell.Borders != null)
			{
				cell.Borders = new PdfFlowContentBorders();
				cell.Borders.Top = this.defaultCell.Borders.Top;
				cell.Borders.EnableBookmark = this.defaultCell.Borders.EnableBookmark;
				cell.Borders.Bottom = this.defaultCell.Borders.Bottom;
				cell.Borders.OpenMemory = this.defaultCell.Borders.OpenMemory;
				cell.Borders.Left = this.defaultCell.Borders.Left;
				cell.Borders.RemovePlugin = this.defaultCell.Borders.RemovePlugin;
				cell.Borders.Right = this.defaultCell.Borders.Right;
				cell.Borders.DisconnectDomain = this.defaultCell.Borders.DisconnectDomain;
			}

			return cell;
		}

		/// <summary>
		/// Gets the height of the content for given width.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <returns>Height of the content.</returns>
		public override double GetContentHeight(double width)
		{
			// The height is recomputed only when the width differs from the last one asked;
			// otherwise the cached value is returned.
			if (this.widthForContentHeight != width)
			{
				this.widthForContentHeight = width;

				double contentHeightDelta = 0;
				PdfVisualRectangle[] bounds = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

				// Runs a fresh fit from row 0 at this width; bounds[2] then holds the outer
				// height, including margins, which is stored as the content height.
				this.OpenStore();

				int result = this.SaveSolution(0, 0, width, 999999999, bounds, ref contentHeightDelta);
				this.contentHeight = bounds[2].Height;
			}

			return this.contentHeight;
		}

		internal override PdfFlowContent[] HidePackage(double pageWidth, double pageBodyHeight)
		{
			// The result holds the part for this page in slot 0 and the part left for later pages
			// in slot 1.
			PdfFlowContent[] result = new PdfFlowContent[2];
			double cacheContentDelta = 0;
			PdfVisualRectangle[] bounds = new PdfVisualRectangle[] { new PdfVisualRectangle(), new PdfVisualRectangle(), new PdfVisualRectangle() };

			this.OpenStore();

			int returnValue = this.SaveSolution(0, 0, pageWidth, pageBodyHeight, bounds, ref cacheContentDelta);

			// -1 means no row fitted, so the whole table moves on unchanged.
			if (returnValue == -1)
			{
				result[0] = null;
				result[1] = this;
			}
			else if (returnValue == 0)
			{
				// 0 means the table breaks here. The first part takes rows 0 through rowsFitted
				// with bottom margins zeroed; the second part takes the rest with top margins
				// zeroed, so the margin appears only at the table's outer ends. Neither part gets
				// header rows from this method.
				PdfFlowTableContent fittedContent = new PdfFlowTableContent(this.columns);
				fittedContent.DefaultCell = this.defaultCell;
				fittedContent.Background = this.Background;
				fittedContent.Border = this.borderPen;
				fittedContent.MinRowHeight = this.MinRowHeight;
				if (this.OuterMargins != null)
				{
					fittedContent.OuterMargins = new PdfFlowContentMargins(this.OuterMargins);
					fittedContent.OuterMargins.Bottom = 0;
				}

				if (this.InnerMargins != null)
				{
					fittedContent.InnerMargins = new PdfFlowContentMargins(this.InnerMargins);
					fittedContent.InnerMargins.Bottom = 0;
				}

				for (int i = 0; i <= this.rowsFitted; i++)
				{
					// Each part gets its rows through CopyRow on fittedRows, which may
					// hold split or inserted rows that are not in Rows.
					fittedContent.Rows.Add(this.fittedRows[i].CopyRow());
				}

				PdfFlowTableContent remainingContent = new PdfFlowTableContent(this.columns);
				remainingContent.DefaultCell = this.defaultCell;
				remainingContent.Background = this.Background;
				remainingContent.Border = this.borderPen;
				remainingContent.MinRowHeight = this.MinRowHeight;
				if (this.OuterMargins != null)
				{
					remainingContent.OuterMargins = new PdfFlowContentMargins(this.OuterMargins);
					remainingContent.OuterMargins.Top = 0;
				}

				if (this.InnerMargins != null)
				{
					remainingContent.InnerMargins = new PdfFlowContentMargins(this.InnerMargins);
					remainingContent.InnerMargins.Top = 0;
				}

				for (int i = this.rowsFitted + 1; i < this.fittedRows.Count; i++)
				{
					remainingContent.Rows.Add(this.fittedRows[i].CopyRow());
				}

				result[0] = fittedContent;
				// Both parts share this table's structure element, so the tagged structure still
				// sees one table.
				fittedContent.StructureElement = this.structureElement;
				result[1] = remainingContent;
				remainingContent.StructureElement = this.structureElement;
			}
			else
			{
				// 1 means every row fitted, so the table is returned as is.
				result[0] = this;
				result[1] = null;
			}

			return result;
		}

		internal override void OpenStore()
		{
			// The header table takes this table's background and border before it is reset, so it
			// is drawn in the same style.
			if (this.headerTable != null)
			{
				if (this.headerTable.Rows.Count > 0)
				{
					this.headerTable.Background = this.Background;
					this.headerTable.Border = this.borderPen;
					this.headerTable.OpenStore();
				}
			}

			this.fittingCallCount = 0;
			this.firstRowFitted = 0;
			this.rowsFitted = -1;
			// Heights start from each row's MinHeight. RowReferenceSnap raises them later to fit
			// cell content.
			this.preFitRowHeights = new double[this.rows.Count];
			for (int i = 0; i < this.preFitRowHeights.Length; i++)
			{
				this.preFitRowHeights[i] = this.rows[i].MinHeight;
			}

			// fittedRows holds the same row objects as Rows, but in its own collection, so later
			// inserts and replacements change only the working list.
			this.fittedRows = new PdfFlowTableRowCollection(this);

			for (int i = 0; i < this.rows.Count; i++)
			{
				this.fittedRows.Add(this.rows[i]);
			}

			// Rebuilds the merge matrix and excess from Rows. It must run before SaveSolution,
			// which reads both.
			this.CreateMergedCells();
		}

		/// <summary>
		/// Fits rows from rowsFitted + 1 into freeHeight and returns -1 when nothing fits, 0 when
		/// rows remain, and 1 when the table ends here. It reads OuterMargins and InnerMargins
		/// without null checks, so both must be set.
		/// </summary>
		internal override int SaveSolution(double pageLeft, double pageTop, double pageWidth, double freeHeight, PdfVisualRectangle[] bounds, ref double contentHeightDelta)
		{
			double headerHeight = 0;
			double cachedFreeHeight = freeHeight;
			if (this.headerTable != null)
			{
				if (this.headerTable.Rows.Count > 0)
				{
					// The header is refitted on every call. Its bottom margins are always zeroed,
					// and its top margins are zeroed after the first page, so the top margin
					// appears only once.
					this.headerTable.OpenStore();
					this.headerTable.OuterMargins = new PdfFlowContentMargins(this.OuterMargins);
					this.headerTable.OuterMargins.Bottom = 0;
					this.headerTable.InnerMargins = new PdfFlowContentMargins(this.InnerMargins);
					this.headerTable.InnerMargins.Bottom = 0;
					if (this.fittingCallCount > 0)
					{
						this.headerTable.OuterMargins.Top = 0;
						this.headerTable.InnerMargins.Top = 0;
					}

					int headerTableReturn = this.headerTable.SaveSolution(pageLeft, pageTop, pageWidth, freeHeight, bounds, ref contentHeightDelta);

					// The header shares the bounds array, so its outer height is read from
					// bounds[2] right away, before the body overwrites it. For example, freeHeight
					// 100 with a 20-high header leaves 80 for rows.
					cachedFreeHeight -= bounds[2].Height;
					headerHeight = bounds[2].Height;
				}
			}

			this.firstRowFitted = this.rowsFitted + 1;

			double availableWidth;
			availableWidth = pageWidth;
			availableWidth -= this.OuterMargins.Left + this.OuterMargins.Right;
			availableWidth -= this.InnerMargins.Left + this.InnerMargins.Right;

			// ColumnReferenceSnap must come before RowReferenceSnap, because row heights depend on
			// the column widths.
			double tableWidth = this.ColumnReferenceSnap(availableWidth);

			this.RowReferenceSnap(cachedFreeHeight);

			// The top margins count only on the first page of a table without a header; otherwise
			// the header's height already carries them.
			double tableHeight = this.OuterMargins.Top + this.InnerMargins.Top;
			if (this.fittingCallCount > 0 || (this.headerTable != null && this.headerTable.Rows.Count > 0))
				tableHeight = 0;

			int i;
			double rowHeight = 0;
			int rowToSplitIndex = 0;
			bool rowsSplitted = false;
			bool rowsRelocated = false;
			for (i = this.firstRowFitted; i < this.fittedRows.Count; i++)
			{
				rowToSplitIndex = i;
				rowHeight = this.preFitRowHeights[i];
				// A row fits while the overflow is at most 0.001. For example, with 80 free and
				// rows of 30, rows one and two fit (60), and the third overflows by 10.
				if (tableHeight + rowHeight - cachedFreeHeight > 0.001)
				{
					// On the third call in a row that places no row, emptyColumnCellCount is 2 and
					// layout is given up instead of retrying forever.
					if (i == this.firstRowFitted && this.emptyColumnCellCount > 1)
						throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because a row cannot be fitted in the available space.");

					double availableRowHeight = cachedFreeHeight - tableHeight;
					// The row is split only if the leftover space exceeds its minimum height and
					// the row allows splitting.
					if (availableRowHeight > this.fittedRows[i].MinHeight)
					{
						if (this.fittedRows[i].EnableRowSplit)
						{
							PdfFlowTableRow[] splitResult = this.SplitRow(this.fittedRows[i], availableRowHeight);
							if (splitResult[0] != null)
							{
								// The fitted part takes exactly the leftover height, and a
								// zero-height slot and a matrix copy are added for the remainder,
								// so heights and merge rows stay aligned with fittedRows.
								this.preFitRowHeights[i] = availableRowHeight;
								this.DuplicateRowSpans(i);
								this.InsertPreFitRowHeights(i + 1, 0);
								this.fittedRows[i] = splitResult[0];
								this.fittedRows.Insert(i + 1, splitResult[1]);
								// After a split the page counts as full, and i moves to the
								// remainder row.
								tableHeight = cachedFreeHeight;
								rowsSplitted = true;
								i++;
							}
						}
					}

					if (this.fittedRows[i].MinHeight < availableRowHeight)
					{
						// Merged cells crossing rowToSplitIndex are cut at this row; when no split
						// happened, this may insert a new row after it.
						rowsRelocated = this.NewRowForCellMerge(rowToSplitIndex, rowsSplitted, availableRowHeight);
					}

					// Without a split, a relocated merge leaves the row at i holding only the
					// fitting part, so that row is counted as placed before stopping.
					if (rowsRelocated && !rowsSplitted)
					{
						i++;
						break;
					}

					break;
				}

				tableHeight += rowHeight;
			}

			tableHeight += headerHeight;

			// Nothing was placed while rows remain, so the failure count rises and -1 is returned.
			// A table with no rows goes on and returns 1, with only its margins.
			if (i == this.firstRowFitted)
			{
				if (this.fittedRows.Count > 0)
				{
					this.emptyColumnCellCount++;
					return -1;
				}
			}

			// bounds[0] is the cell area inside both margins, bounds[1] adds the inner margins
			// (the background is drawn there), and bounds[2] adds the outer margins as well.
			bounds[0].Left = pageLeft + this.OuterMargins.Left + this.InnerMargins.Left;
			bounds[0].Top = pageTop;
			bounds[0].Width = tableWidth;
			bounds[0].Height = tableHeight;

			if (this.fittingCallCount == 0)
			{
				bounds[0].Top += this.OuterMargins.Top + this.InnerMargins.Top;
				bounds[0].Height -= this.OuterMargins.Top + this.InnerMargins.Top;
			}

			bounds[1].Left = pageLeft + this.OuterMargins.Left;
			bounds[1].Top = pageTop;
			bounds[1].Width = tableWidth + this.InnerMargins.Left + this.InnerMargins.Right;
			bounds[1].Height = tableHeight;

			if (this.fittingCallCount == 0)
			{
				bounds[1].Top += this.OuterMargins.Top;
				bounds[1].Height -= this.OuterMargins.Top;
			}

			bounds[2].Left = pageLeft;
			bounds[2].Top = pageTop;
			bounds[2].Width = tableWidth + this.InnerMargins.Left + this.InnerMargins.Right + this.OuterMargins.Left + this.OuterMargins.Right;
			bounds[2].Height = tableHeight;

			contentHeightDelta = tableHeight;
			this.fittingCallCount++;
			this.emptyColumnCellCount = 0;
			// Records the last row placed, so the next call and EditXmlFile know where this page's
			// rows end.
			this.rowsFitted = i - 1;

			if (i < this.fittedRows.Count)
			{
				return 0;
			}

			// Bottom margins are added only when the table ends on this page, and each height is
			// capped at freeHeight.
			bounds[1].Height += this.InnerMargins.Bottom;
			if (bounds[1].Height > freeHeight)
				bounds[1].Height = freeHeight;

			bounds[2].Height += this.InnerMargins.Bottom + this.OuterMargins.Bottom;
			if (bounds[2].Height > freeHeight)
				bounds[2].Height = freeHeight;

			contentHeightDelta = bounds[2].Height;

			return 1;
		}

		internal override void EditXmlFile(PdfGraphics gfx, double pageLeft, double pageTop, double pageWidth, double pageHeight, PdfVisualRectangle[] bounds)
		{
			// The page is taken from the page graphics and passed to the content and cell draw
			// events.
			var page = (gfx as PdfPageGraphics).DisconnectOutline as PdfPage;

			this.OnBeforeContentDraw(page, bounds);

			if (this.Background != null)
			{
				// The background is wrapped as artifact marked content when the table is tagged,
				// so it stays out of the logical structure.
				if (this.structureElement != null)
					gfx.BeginArtifactMarkedContent();

				gfx.DrawRectangle(this.Background, bounds[1].Left, bounds[1].Top, bounds[1].Width, bounds[1].Height);

				if (this.structureElement != null)
					gfx.EndMarkedContent();
			}

			double headerTableHeight = 0;
			if (this.headerTable != null)
			{
				if (this.headerTable.Rows.Count > 0)
				{
					// The header is drawn first with the same bounds. Its height without margins
					// then pushes the first body row down.
					this.headerTable.EditXmlFile(gfx, pageLeft, pageTop, pageWidth, pageHeight, bounds);
					headerTableHeight = this.headerTable.GetContentHeight(pageWidth, true);

					// substract padding and margin height
					headerTableHeight = headerTableHeight - this.headerTable.OuterMargins.Top - this.headerTable.OuterMargins.Bottom - this.headerTable.InnerMargins.Top - this.headerTable.InnerMargins.Bottom;
				}
			}

			PdfFlowTableCell cell = null;
			double curRowTop;
			curRowTop = bounds[0].Top + headerTableHeight;

			double curCellLeft;
			double rowHeight = 0f;

			double cellWidth;
			double cellHeight;

			// Only rows placed by the latest SaveSolution are drawn, so EditXmlFile must follow
			// the fit for the same page.
			for (int rowIndex = this.firstRowFitted; rowIndex <= this.rowsFitted; rowIndex++)
			{
				curCellLeft = bounds[0].Left;
				rowHeight = this.preFitRowHeights[rowIndex];

				for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
				{
					cell = this.GetCell(rowIndex, colIndex);
					// A covered slot or a missing cell is skipped, but x still moves by that
					// column's width, so later cells stay in their columns.
					if (cell == null)
					{
						curCellLeft = curCellLeft + this.calculatedColumnWidths[colIndex];
						continue;
					}

					cellWidth = ((this.calculatedColumnWidths[colIndex]));
					cellHeight = rowHeight;
					MergedCellInfo settings;
					// A merged cell uses the width and height worked out for its whole span
					// instead of one column and one row.
					if (this.excess.ContainsKey(cell))
					{
						settings = this.excess[cell];
						cellWidth = settings.resolvedWidth;
						cellHeight = settings.resolvedHeight;
					}

					if (this.BeforeCellDraw != null)
					{
						PdfFlowTableCellDrawEventArgs e = new PdfFlowTableCellDrawEventArgs(page, cell);
						e.CellBounds = new PdfVisualRectangle(curCellLeft, curRowTop, cellWidth, cellHeight);
						this.BeforeCellDraw(this, e);
					}

					// Header cells also raise the owning table's events, with the header table as
					// sender.
					if (this.parent != null)
					{
						if (this.parent.BeforeCellDraw != null)
						{
							PdfFlowTableCellDrawEventArgs e = new PdfFlowTableCellDrawEventArgs(page, cell);
							e.CellBounds = new PdfVisualRectangle(curCellLeft, curRowTop, cellWidth, cellHeight);
							this.parent.BeforeCellDraw(this, e);
						}
					}

					cell.OrderSolution(gfx, colIndex, curCellLeft, curRowTop, cellWidth, cellHeight);

					if (this.AfterCellDraw != null)
					{
						PdfFlowTableCellDrawEventArgs e = new PdfFlowTableCellDrawEventArgs(page, cell);
						e.CellBounds = new PdfVisualRectangle(curCellLeft, curRowTop, cellWidth, cellHeight);
						this.AfterCellDraw(this, e);
					}

					if (this.parent != null)
					{
						if (this.parent.AfterCellDraw != null)
						{
							PdfFlowTableCellDrawEventArgs e = new PdfFlowTableCellDrawEventArgs(page, cell);
							e.CellBounds = new PdfVisualRectangle(curCellLeft, curRowTop, cellWidth, cellHeight);
							this.parent.AfterCellDraw(this, e);
						}
					}

					// x moves by one column even after a merged cell; the columns it covers return
					// null and add their own widths.
					curCellLeft = curCellLeft + this.calculatedColumnWidths[colIndex];
				}

				curRowTop = curRowTop + rowHeight;
			}

			this.OnAfterContentDraw((gfx as PdfPageGraphics).DisconnectOutline as PdfPage, bounds);
		}

		private void CreateMergedCells()
		{
			// The matrix is rebuilt from Rows, not fittedRows, so any earlier splits are dropped.
			this.excess.Clear();
			this.mergedCellMatrix = new List<byte[]>();

			for (int i = 0; i < this.rows.Count; i++)
			{
				this.mergedCellMatrix.Add(new byte[this.columns.Length]);
			}

			bool error = false;

			for (int rowIndex = 0; rowIndex < this.rows.Count; rowIndex++)
			{
				PdfFlowTableRow row = this.rows[rowIndex];

				for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
				{
					PdfFlowTableCell cell = row.Cells[cellIndex];

					if (cell.ColSpan > 1 || cell.RowSpan > 1)
					{
						int realColumn = -1;
						int curCellID = -1;

						// find start column of cell in physical column space
						for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
						{
							if (this.mergedCellMatrix[rowIndex][colIndex] != 1)
								curCellID++;

							if (curCellID == cellIndex)
							{
								realColumn = colIndex;
								break;
							}
						}

						if (realColumn >= 0)
						{
							// Spans are clamped to the table edge. For example, ColSpan 5 at
							// column 2 in a 4-column table covers only columns 2 and 3. A span
							// clamped down to one slot is not treated as a merge.
							int lastRow = System.Math.Min(this.rows.Count, rowIndex + (int)cell.RowSpan);
							int lastColumn = System.Math.Min(this.columns.Length, realColumn + (int)cell.ColSpan);

							if ((lastRow - rowIndex) > 1 || (lastColumn - realColumn) > 1)
							{
								// check if any cell merged into this cell
								for (int tempRowIndex = rowIndex; tempRowIndex < lastRow && !error; tempRowIndex++)
								{
									for (int tempColIndex = realColumn; tempColIndex < lastColumn && !error; tempColIndex++)
									{
										// Any slot already covered makes the merge overlap. error
										// then stays set, so this spanning cell and every later
										// spanning cell in the table are left unmerged.
										error = this.mergedCellMatrix[tempRowIndex][tempColIndex] != 0;
									}
								}

								if (!error)
								{
									for (int tempRowIndex = rowIndex; tempRowIndex < lastRow; tempRowIndex++)
									{
										for (int tempColIndex = realColumn; tempColIndex < lastColumn; tempColIndex++)
										{
											this.mergedCellMatrix[tempRowIndex][tempColIndex] = 1;
										}
									}

									// Every covered slot is marked 1 first, then the origin slot
									// is marked 2, which is how GetCell and NormalizeRow tell them
									// apart.
									this.mergedCellMatrix[rowIndex][realColumn] = 2;

									MergedCellInfo m = new MergedCellInfo();
									m.cell = cell;
									m.row = rowIndex;
									m.column = realColumn;
									m.rowSpan = lastRow - rowIndex;
									m.colSpan = lastColumn - realColumn;
									this.excess[cell] = m;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Absolute columns come first, then percentage columns as a share of availableWidth. Any
		/// column whose Width is 0 shares what is left. Example: 500 available, 100 absolute, 20
		/// percent (100) and one zero column gives that column 300 and returns 500.
		/// </summary>
		private double ColumnReferenceSnap(double availableWidth)
		{
			double totalWidth = 0;
			double totalPercentages = 0;

			for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
			{
				if (!this.columns[colIndex].WidthIsRelativeToTable)
				{
					this.calculatedColumnWidths[colIndex] = this.columns[colIndex].Width;
					totalWidth += this.calculatedColumnWidths[colIndex];
				}

				if (this.columns[colIndex].Width == 0)
					totalPercentages++;
			}

			// Absolute widths alone larger than the space stop the layout.
			if (totalWidth > availableWidth)
			{
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
			}

			double relativeWidth = totalWidth;

			for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
			{
				if (this.columns[colIndex].WidthIsRelativeToTable)
				{
					this.calculatedColumnWidths[colIndex] = availableWidth * this.columns[colIndex].Width / 100.0;
					relativeWidth += this.calculatedColumnWidths[colIndex];
				}
			}

			// Up to 0.1 of excess from rounding is tolerated before layout is given up.
			if (relativeWidth - availableWidth > 0.1)
			{
				throw new PdfInvalidFlowLayoutException("Table layout cannot be performed because the column widths are larger than table width.");
			}

			if (totalPercentages > 0)
			{
				double percentageWidth = (availableWidth - relativeWidth) / totalPercentages;
				for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
				{
					if (this.columns[colIndex].Width == 0)
						this.calculatedColumnWidths[colIndex] = percentageWidth;
				}

				relativeWidth += percentageWidth * totalPercentages;
			}

			// The returned width includes the width given to the zero-width columns.
			return relativeWidth;
		}

		/// <summary>
		/// Sets each row's height to the tallest cell that sits only in that row, then makes each
		/// merge tall enough for its content by growing the last row it spans.
		/// </summary>
		private void RowReferenceSnap(double availableHeight)
		{
			MergedCellInfo cellSettings = null;

			int rowIndex = this.firstRowFitted;
			while (rowIndex < this.fittedRows.Count)
			{
				// Heights are reset from MinHeight for every row still to place, so a second fit
				// does not build on the previous result.
				this.preFitRowHeights[rowIndex] = this.fittedRows[rowIndex].MinHeight;
				rowIndex++;
			}

			rowIndex = this.firstRowFitted;
			while (rowIndex < this.fittedRows.Count)
			{
				double rowHeight = this.preFitRowHeights[rowIndex];
				double cellHeight = 0;
				for (int colIndex = 0; colIndex < this.columns.Length; colIndex++)
				{
					PdfFlowTableCell cell = this.GetCell(rowIndex, colIndex);
					if (cell == null)
						continue;

					double cellWidth = 0;
					int lastColumn = System.Math.Min(colIndex + (int)cell.ColSpan, this.columns.Length);
					for (int tempColIndex = colIndex; tempColIndex < lastColumn; tempColIndex++)
					{
						cellWidth += this.calculatedColumnWidths[tempColIndex];
					}

					// The value SplitDockingPane returns for the cell's full spanned width is used
					// as the cell's needed height.
					cellHeight = cell.SplitDockingPane(cellWidth);

					if (this.excess.ContainsKey(cell))
					{
						cellSettings = this.excess[cell];
						cellSettings.resolvedWidth = cellWidth;
						cellSettings.resolvedHeight = 0;

						int lastRow = System.Math.Min(rowIndex + (int)cell.RowSpan, this.fittedRows.Count);
						for (int tempRowIndex = rowIndex; tempRowIndex < lastRow; tempRowIndex++)
						{
							cellSettings.resolvedHeight += this.preFitRowHeights[tempRowIndex];
						}

						if (cellSettings.resolvedHeight < cellHeight)
						{
							cellSettings.resolvedHeight = cellHeight;
						}

						// A merge spanning several rows does not push up its first row; its height
						// is handled by the pass below.
						if (cellSettings.rowSpan > 1)
							cellHeight = 0;
					}

					if (cellHeight > rowHeight)
						rowHeight = cellHeight;
				}

				if (rowHeight > this.preFitRowHeights[rowIndex])
					this.preFitRowHeights[rowIndex] = rowHeight;

				rowIndex++;
			}

			double height = 0;
			using (Dictionary<PdfFlowTableCell, MergedCellInfo>.ValueCollection.Enumerator settings = this.excess.Values.GetEnumerator())
			{
				while (settings.MoveNext())
				{
					cellSettings = settings.Current;
					height = 0;
					// Example: a merge over two rows of 30 whose content needs 80 has
					// resolvedHeight 80 against a sum of 60, so the last row grows to 50.
					for (rowIndex = cellSettings.row; rowIndex < cellSettings.row + cellSettings.rowSpan; rowIndex++)
					{
						height += this.preFitRowHeights[rowIndex];
					}

					if (cellSettings.resolvedHeight < height)
						cellSettings.resolvedHeight = height;
					else
						this.preFitRowHeights[cellSettings.row + cellSettings.rowSpan - 1] += (cellSettings.resolvedHeight - height);
				}
			}
		}

		/// <summary>
		/// Example: [10,20,30] with index 1 and height 0 becomes [10,0,20,30].
		/// </summary>
		private void InsertPreFitRowHeights(int index, double height)
		{
			double[] newArr = new double[this.preFitRowHeights.Length + 1];
			System.Array.Copy(this.preFitRowHeights, 0, newArr, 0, index);
			System.Array.Copy(this.preFitRowHeights, index, newArr, index + 1, this.preFitRowHeights.Length - index);
			newArr[index] = height;
			this.preFitRowHeights = newArr;
		}

		/// <summary>
		/// The inserted row starts with the same merge layout as the row it was split from.
		/// </summary>
		private void DuplicateRowSpans(int index)
		{
			byte[] newCellSpanArr = new byte[this.columns.Length];
			System.Array.Copy(this.mergedCellMatrix[index], newCellSpanArr, newCellSpanArr.Length);
			this.mergedCellMatrix.Insert(index + 1, newCellSpanArr);
		}

		/// <summary>
		/// Works on row index + 1, the copy made by DuplicateRowSpans. Where a run of covered slots
		/// has no origin before it, its first slot becomes an origin, so the copy starts its own
		/// merge parts. Example: [1,1,0,1] becomes [2,1,0,2].
		/// </summary>
		private void NormalizeRow(int index)
		{
			byte[] currentRowSpan = this.mergedCellMatrix[index + 1];

			bool isLastMergeEnded = true;
			for (int rowIndex = 0; rowIndex < currentRowSpan.Length; rowIndex++)
			{
				if (currentRowSpan[rowIndex] == 2)
				{
					isLastMergeEnded = false;
				}

				if (currentRowSpan[rowIndex] == 1 && isLastMergeEnded)
				{
					currentRowSpan[rowIndex] = 2;
					isLastMergeEnded = false;
				}

				if (currentRowSpan[rowIndex] == 0)
					isLastMergeEnded = true;
			}
		}

		/// <summary>
		/// Cuts each merge that crosses fitRowIndex into a part ending on that row and a part
		/// starting on the next. It rebuilds excess, and returns true if rows were split before or
		/// a new row was inserted here.
		/// </summary>
		private bool NewRowForCellMerge(int fitRowIndex, bool splitted, double fitHeight)
		{
			bool newRowCreated = splitted;
			Dictionary<PdfFlowTableCell, MergedCellInfo> newExcessCells = new Dictionary<PdfFlowTableCell, MergedCellInfo>();
			List<MergedCellInfo> extractedMergedCells = new List<MergedCellInfo>();
			var excessEnumerator = this.excess.GetEnumerator();
			KeyValuePair<PdfFlowTableCell, MergedCellInfo> mergedCell;
			MergedCellInfo mergedCellInfo;

			while (excessEnumerator.MoveNext())
			{
				mergedCell = excessEnumerator.Current;
				mergedCellInfo = mergedCell.Value;

				if (mergedCellInfo.row <= fitRowIndex &&
					fitRowIndex < mergedCellInfo.row + mergedCellInfo.rowSpan)
				{
					// A merge whose last row is fitRowIndex, but which starts earlier and had no
					// split, already ends on this page and is kept whole.
					if (fitRowIndex == mergedCellInfo.row + mergedCellInfo.rowSpan - 1 && fitRowIndex != mergedCellInfo.row && !splitted)
					{
						// last row
						newExcessCells[mergedCell.Key] = mergedCell.Value;
					}
					else
					{
						extractedMergedCells.Add(mergedCellInfo);
					}
				}
				else
				{
					// cell should be relocated
					if (mergedCellInfo.row > fitRowIndex && splitted)
					{
						mergedCellInfo.row++;
					}

					newExcessCells[mergedCell.Key] = mergedCell.Value;
				}
			}

			// Sorting by column puts the extracted merges in left-to-right order. The loop relies
			// on this when it matches the i-th merge with the i-th origin slot in the new row.
			extractedMergedCells.Sort(new ExcessCellComparer());

			for (int i = 0; i < extractedMergedCells.Count; i++)
			{
				MergedCellInfo cellMergedInfo = extractedMergedCells[i];

				if (cellMergedInfo.row <= fitRowIndex && fitRowIndex < cellMergedInfo.row + cellMergedInfo.rowSpan)
				{
					double cellHeightToFit = 0;
					int curRow;
					// The first part gets the heights of its rows up to fitRowIndex. Without a
					// split this is capped at the space left on the page.
					for (curRow = cellMergedInfo.row; curRow <= fitRowIndex; curRow++)
					{
						cellHeightToFit += this.preFitRowHeights[curRow];
					}

					if (!splitted && cellHeightToFit > fitHeight) // moving row problem
					{
						cellHeightToFit = fitHeight;
					}

					PdfFlowTableCell[] cellSplitted = cellMergedInfo.cell.DetachMethod(cellMergedInfo.resolvedWidth, cellHeightToFit);

					// If no usable first part comes back: with a split, the first part comes from
					// AttachMenu; otherwise the merge is kept whole and moves on unchanged.
					if (cellSplitted[0] == null || cellSplitted[0].QuoteDeployment)
					{
						// cannot merge
						if (splitted)
						{
							cellSplitted[0] = cellMergedInfo.cell.AttachMenu();
						}
						else
						{
							// can't merge
							newExcessCells[cellMergedInfo.cell] = cellMergedInfo;
							continue;
						}
					}

					MergedCellInfo firstPart = new MergedCellInfo();
					firstPart.cell = cellSplitted[0];
					firstPart.column = cellMergedInfo.column;
					firstPart.colSpan = cellMergedInfo.colSpan;
					firstPart.row = cellMergedInfo.row;
					// Example: a merge at row 2 spanning 3 rows, cut at row 3, gives a first part
					// over rows 2 to 3 and a second part at row 4 spanning 1. With a split the
					// second part spans 2, because the remainder row was inserted.
					firstPart.rowSpan = fitRowIndex - cellMergedInfo.row + 1;
					firstPart.resolvedWidth = cellMergedInfo.resolvedWidth;
					firstPart.resolvedHeight = cellHeightToFit;
				

					// setup row span and column span
					firstPart.cell.ColSpan = (uint)firstPart.colSpan;
					firstPart.cell.RowSpan = (uint)firstPart.rowSpan;

					MergedCellInfo secondPart = new MergedCellInfo();
					secondPart.cell = cellSplitted[1];
					secondPart.column = cellMergedInfo.column;
					secondPart.colSpan = cellMergedInfo.colSpan;
					secondPart.row = fitRowIndex + 1;
					secondPart.rowSpan = cellMergedInfo.rowSpan - firstPart.rowSpan;
					if (splitted || secondPart.rowSpan == 0)
						secondPart.rowSpan++; // very small row height can happen
					secondPart.resolvedWidth = cellMergedInfo.resolvedWidth;
					secondPart.resolvedHeight = cellMergedInfo.resolvedHeight - cellHeightToFit;
					// setup row span and column span
					secondPart.cell.ColSpan = (uint)secondPart.colSpan;
					secondPart.cell.RowSpan = (uint)secondPart.rowSpan;

					newExcessCells[firstPart.cell] = firstPart;
					newExcessCells[secondPart.cell] = secondPart;

					// Without a split, only the first cut merge inserts a row. The fit row shrinks
					// to the cut height, and the new row takes the fit row's other cells.
					if (!splitted && !newRowCreated)
					{
						newRowCreated = true;

						this.preFitRowHeights[fitRowIndex] = cellHeightToFit;
						this.DuplicateRowSpans(fitRowIndex);
						this.InsertPreFitRowHeights(fitRowIndex + 1, 0);
						this.fittedRows.Insert(fitRowIndex + 1, new PdfFlowTableRow());

						for (int i2 = 0; i2 < this.fittedRows[fitRowIndex].Cells.Count; i2++)
						{
							if (this.fittedRows[fitRowIndex].Cells[i2] != cellMergedInfo.cell)
							{
								this.fittedRows[fitRowIndex + 1].Cells.Add(this.fittedRows[fitRowIndex].Cells[i2]);
							}
						}
					}

					this.NormalizeRow(fitRowIndex);

					// The second part is inserted at the cell position of the matching origin slot
					// in the new row. Nulls pad the list if it has too few cells.
					byte[] newRowSpan = this.mergedCellMatrix[fitRowIndex + 1];
					int curCellIndex = -1;
					int curColumnIndex = 0;
					for (int i2 = 0; i2 < newRowSpan.Length; i2++)
					{
						if (newRowSpan[i2] == 2)
						{
							curCellIndex++;
							curColumnIndex++;
							if (i == curColumnIndex - 1)
							{
								while (curCellIndex > this.fittedRows[fitRowIndex + 1].Cells.Count)
								{
									// add padding
									this.fittedRows[fitRowIndex + 1].Cells.Add(null);
								}

								this.fittedRows[fitRowIndex + 1].Cells.Insert(curCellIndex, secondPart.cell);
							}
						}

						if (newRowSpan[i2] == 0)
							curCellIndex++;
					}

					// A merge starting on fitRowIndex has its cell swapped in place in the fit
					// row.
					if (cellMergedInfo.row == fitRowIndex)
					{
						int cellIndex = this.fittedRows[fitRowIndex].Cells.IndexOf(cellMergedInfo.cell);
						this.fittedRows[fitRowIndex].Cells[cellIndex] = firstPart.cell;
					}
					else
					{
						// The row holding the merge start may be one the user owns. It is replaced
						// with a copy made by CopyRow before its cell is swapped.
						PdfFlowTableRow newRow = this.fittedRows[cellMergedInfo.row].CopyRow();
						int cellIndex = this.fittedRows[cellMergedInfo.row].Cells.IndexOf(cellMergedInfo.cell);
						this.fittedRows[cellMergedInfo.row] = newRow;
						newRow.Cells[cellIndex] = firstPart.cell;
					}
				}
			}

			// Existing merges below the inserted row move down by one. Kept entries in
			// newExcessCells are the same objects, so they move too.
			if (!splitted && newRowCreated)
			{
				excessEnumerator = this.excess.GetEnumerator();
				while (excessEnumerator.MoveNext())
				{
					KeyValuePair<PdfFlowTableCell, MergedCellInfo> entry = excessEnumerator.Current;
					if (entry.Value.row > fitRowIndex)
					{
						entry.Value.row++;
					}
				}
			}

			this.excess = newExcessCells;

			return newRowCreated;
		}

		/// <summary>
		/// Returns the cell whose top-left slot is at this row and column. It returns null for a
		/// slot covered by a merge, and for a row with fewer cells than its free slots.
		/// </summary>
		private PdfFlowTableCell GetCell(int rowIndex, int columnIndex)
		{
			PdfFlowTableCell result = null;
			var dictEnumerator = this.excess.GetEnumerator();

			while (dictEnumerator.MoveNext())
			{
				var cellSettings = dictEnumerator.Current;

				if (rowIndex >= cellSettings.Value.row && rowIndex < cellSettings.Value.row + cellSettings.Value.rowSpan &&
					columnIndex >= cellSettings.Value.column && columnIndex < cellSettings.Value.column + cellSettings.Value.colSpan)
				{
					if (rowIndex == cellSettings.Value.row && columnIndex == cellSettings.Value.column)
						return cellSettings.Key;
					else
						return null;
				}
			}

			// physical rows can have less cells than columns so;
			if (rowIndex >= this.fittedRows.Count || columnIndex >= this.columns.Length)
				return null;

			// The column is turned into a list position by counting slots not covered by merges,
			// as in CreateMergedCells.
			int curCellID = -1;
			for (int i = 0; i <= columnIndex; i++)
			{
				if (this.mergedCellMatrix[rowIndex][i] != 1)
					curCellID++;
			}

			if (curCellID >= 0)
			{
				if (curCellID < this.fittedRows[rowIndex].Cells.Count)
				{
					result = this.fittedRows[rowIndex].Cells[curCellID];
				}
			}

			return result;
		}

		/// <summary>
		/// Counts the uncovered slots in the cell's row until the count reaches the cell's list
		/// position. It returns that position when the row has enough uncovered columns, and -1
		/// otherwise.
		/// </summary>
		internal int GetVirtualColumnIndex(PdfFlowTableCell cell)
		{
			int result = -1;

			int rowIndex = this.fittedRows.IndexOf(cell.Row);
			int cellIndex = cell.Row.Cells.IndexOf(cell);
			for (int i = 0; i < this.columns.Length; i++)
			{
				if (this.mergedCellMatrix[rowIndex][i] == 2 || this.mergedCellMatrix[rowIndex][i] == 0)
				{
					result++;
				}

				if (result == cellIndex)
					break;
			}

			if (result != cellIndex)
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// Cuts each cell of a row at availableHeight into a fitting part and a remaining part.
		/// Merged cells are not cut here; they go whole into the fitting row, and
		/// NewRowForCellMerge handles them later.
		/// </summary>
		internal PdfFlowTableRow[] SplitRow(PdfFlowTableRow fittingRow, double availableHeight)
		{
			PdfFlowTableRow fitRow = new PdfFlowTableRow();
			PdfFlowTableRow remainingRow = new PdfFlowTableRow();

			fitRow.Background = remainingRow.Background = fittingRow.Background;

			int fittingRowIndex = fittingRow.Table.fittedRows.IndexOf(fittingRow);
			bool isRowFittable = false;
			PdfFlowTableCell[] cellParts = null;
			for (int columnIndex = 0; columnIndex < this.columns.Length; columnIndex++)
			{
				PdfFlowTableCell curCell = this.GetCell(fittingRowIndex, columnIndex);

				if (curCell == null)
					continue;

				MergedCellInfo settings = null;

				double curColumnWidth = this.calculatedColumnWidths[columnIndex];
				if (this.excess.ContainsKey(curCell))
				{
					settings = this.excess[curCell];
					curColumnWidth = settings.resolvedWidth;
				}

				int curCellIndex = this.fittedRows[fittingRowIndex].Cells.IndexOf(curCell);

				if (fittingRow.Cells[curCellIndex] != null && settings == null)
				{
					// DetachMethod returns the part that fits in slot 0 and the rest in slot 1.
					cellParts = fittingRow.Cells[curCellIndex].DetachMethod(curColumnWidth, availableHeight);
				}
				else
				{
					// table content can have less number of columns so..
					cellParts = new PdfFlowTableCell[2];
				}

				if (cellParts[0] != null)
				{
					// The row counts as fittable if at least one first part has QuoteDeployment
					// unset.
					isRowFittable = isRowFittable || !cellParts[0].QuoteDeployment;
				}

				if (settings != null)
				{
					cellParts[0] = settings.cell;
				}

				fitRow.Cells.Add(cellParts[0]);
				if (settings == null)
				{
					remainingRow.Cells.Add(cellParts[1]);
				}
			}

			PdfFlowTableRow[] result = new PdfFlowTableRow[2];
			if (isRowFittable)
			{
				result[0] = fitRow;

				// The bottom border is removed from the fitting parts and the top border from the
				// remaining parts, so no line is drawn where the row was cut.
				for (int i = 0; i < fitRow.Cells.Count; i++)
				{
					if (fitRow.Cells[i] != null)
					{
						if (fitRow.Cells[i].Borders != null)
						{
							if (fitRow.Cells[i].Borders.Bottom != null)
							{
								fitRow.Cells[i].Borders.Bottom = null;
								fitRow.Cells[i].Borders.OpenMemory = false;
							}
						}
					}
				}

				result[1] = remainingRow;
				for (int i = 0; i < remainingRow.Cells.Count; i++)
				{
					if (remainingRow.Cells[i] != null)
					{
						if (remainingRow.Cells[i].Borders != null)
						{
							if (remainingRow.Cells[i].Borders.Top != null)
							{
								remainingRow.Cells[i].Borders.Top = null;
								remainingRow.Cells[i].Borders.EnableBookmark = false;
							}
						}
					}
				}
			}
			else
			{
				// When nothing fits, the original row is returned as the remainder, and each
				// cell's Row is pointed back at it.
				result[0] = null;
				result[1] = fittingRow;
				for (int i = 0; i < fittingRow.Cells.Count; i++)
				{
					if (fittingRow.Cells[i] != null)
						fittingRow.Cells[i].Row = fittingRow;
				}
			}

			return result;
		}

		internal override void DisconnectPciture(PdfStructureElement parentElement)
		{
			// The Table element is created once and reused. Header cells become TH and body cells
			// TD under their row elements. headerTable is read without a null check; top-level
			// tables always have one from their constructor.
			if (this.structureElement == null)
				this.structureElement = new PdfStructureElement("Table");

			parentElement.AppendChild(this.structureElement);

			for (int i = 0; i < this.headerTable.Rows.Count; i++)
			{
				this.headerTable.Rows[i].GetOrCreateStructureElement(this.structureElement);

				for (int j = 0; j < this.headerTable.Rows[i].Cells.Count; j++)
				{
					if (this.headerTable.Rows[i].Cells[j] != null)
						this.headerTable.Rows[i].Cells[j].SortContext(this.headerTable.Rows[i].StructureElement, new PdfStructureElement("TH"));
				}
			}

			for (int i = 0; i < this.rows.Count; i++)
			{
				this.rows[i].GetOrCreateStructureElement(this.structureElement);
				for (int j = 0; j < this.rows[i].Cells.Count; j++)
				{
					if (this.rows[i].Cells[j] != null)
						this.rows[i].Cells[j].SortContext(this.rows[i].StructureElement, new PdfStructureElement("TD"));
				}
			}
		}

		/// <summary>
		/// Describes one merge: its origin row in fittedRows, its physical column, its clamped
		/// spans, and the width and height RowReferenceSnap set for the whole span.
		/// </summary>
		private class MergedCellInfo
		{
			public MergedCellInfo()
			{
			}

			internal PdfFlowTableCell cell;
			internal int row;
			internal int column;
			internal int rowSpan;
			internal int colSpan;
			internal double resolvedWidth;
			internal double resolvedHeight;
		}

		/// <summary>
		/// Orders merges by column only; merges in the same column compare equal, and List.Sort may
		/// reorder them.
		/// </summary>
		private class ExcessCellComparer : IComparer<MergedCellInfo>
		{
			public int Compare(MergedCellInfo x, MergedCellInfo y)
			{
				if (x.column < y.column)
					return -1;

				if (x.column > y.column)
					return 1;

				return 0;
			}
		}
	}
}
