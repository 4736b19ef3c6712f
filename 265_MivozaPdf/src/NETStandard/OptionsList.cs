/*
 * Holds drawing helpers and a set of Data Matrix encoding pieces. OptionsList draws lines, filled
 * rectangles and aligned text through a PdfGraphics that must be assigned first. ToolbarScope,
 * PathList and ConnectionType override AspectLayout.GenerateContext to turn input bytes into
 * codewords: ASCII with digit pairs, pure digit pairs, and a 231-prefixed, length-tagged block
 * with a position-dependent addition. ProjectType builds the module placement map by a diagonal
 * walk, AspectTree and PageStack hold symbol size figures, and DeviceConverter is a bit set packed
 * into 32-bit words.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System;using System.IO;using System.Text;using Graphics;

    internal class OptionsList
	{
		internal OptionsList(){
			
		}
		/// <summary>
		/// Target surface for every drawing method; they call it directly, so it must be set before
		/// any of them is used.
		/// </summary>
		internal PdfGraphics BuildDrive{
            get
            {
                return this.graphics;
            }
            set
            {
                this.graphics = value;
            }
        }

		private PdfGraphics graphics;

		internal void ListStore(double x1, double y1, double x2, double y2, PdfColor lineColor){
			// A fixed 0.3-wide pen in the given color.
			PdfPen pen = new PdfPen(lineColor, 0.3f);
			this.graphics.DrawLine(pen, x1,y1,x2,y2);
		}

		internal void FindEditor(double x, double y, double width, double height, PdfColor color){
			// A zero width draws nothing; every other width is passed on to DrawRectangle.
			if(width == 0){
				return;
			}
			PdfBrush b = new PdfBrush(color);
			// With no pen, only the fill is painted.
			this.graphics.DrawRectangle(null, b, x, y, width, height, 0);
		}

		internal void QuoteVector(string strText,PdfFont font, double x, double y, double width,double height,double cellHeight,PdfStringVerticalAlign vAlign,PdfColor fontColor,PdfColor fillColor)
		{
			// Same as the full overload, with the horizontal alignment fixed to Center.
			QuoteVector(strText, font, x, y, width, height, cellHeight, PdfStringHorizontalAlign.Center, vAlign, fontColor,fillColor);
		}

		/// <summary>
		/// Draws text in a cell, with a background strip behind it for top or bottom alignment;
		/// fillColor may be null, which leaves brCell null.
		/// </summary>
		internal void QuoteVector(string strText,PdfFont font, double x, double y, double width,double height,double cellHeight,PdfStringHorizontalAlign hAlign,PdfStringVerticalAlign vAlign,PdfColor fontColor,PdfColor fillColor){
			PdfBrush br = new PdfBrush(fontColor);
			PdfBrush brCell = null;
			if(fillColor!=null){
				brCell = new PdfBrush(fillColor);
			}
			double fontSize = font.Size;

			PdfStringAppearanceOptions appOptions = new PdfStringAppearanceOptions(font, null, br);
			PdfStringLayoutOptions layoutOptions = new PdfStringLayoutOptions();
			layoutOptions.HorizontalAlign = hAlign;
			layoutOptions.VerticalAlign = vAlign;
			// The X anchor depends on the alignment: for x 100 and width 40, Center uses 120,
			// Right 140, and Left or any other value 100.
			switch (hAlign)
			{
				case PdfStringHorizontalAlign.Center:
					layoutOptions.X = x + (width / 2);                    
					break;
				case PdfStringHorizontalAlign.Right:                    
					layoutOptions.X = x + width;;
					break;
				case PdfStringHorizontalAlign.Left:
				default:
					layoutOptions.X = x;
					break;
			}
			// The strip is cellHeight wide and fontSize tall, centered on the cell: with x 100,
			// width 40 and cellHeight 10 it starts at 115. Other vertical alignments draw no strip
			// and do not set Y here.
			if (vAlign == PdfStringVerticalAlign.Top){
				this.graphics.DrawRectangle(null, brCell, x + (width / 2) - (cellHeight / 2) ,y, cellHeight,fontSize,0);
				layoutOptions.Y = y;
			}
			if (vAlign == PdfStringVerticalAlign.Bottom){
				this.graphics.DrawRectangle(null, brCell, x + (width / 2) - (cellHeight / 2), y + height - (fontSize), cellHeight, fontSize, 0);
				// The text anchor sits a tenth of the font size above the cell's bottom edge.
				layoutOptions.Y = y + height - (fontSize * 0.1);
			}
			this.graphics.DrawString(strText, appOptions, layoutOptions);
		}

	}

	internal class ToolbarScope : AspectLayout
	{
		internal ToolbarScope(){

		}

		/// <summary>
		/// A byte below 127 becomes value + 1, except that two adjacent digits merge into one
		/// codeword, 130 + their two-digit number. Bytes from 127 up become 235 followed by value -
		/// 127. Example: "12A" gives 142, 66, and byte 200 gives 235, 73. Null input returns null.
		/// </summary>
		internal override byte[] GenerateContext(byte[] baWithPads)
		{
			if(baWithPads == null)
			{
				return null;
			}
			MemoryStream msDataMatrix = new MemoryStream();

			for(int i = 0; i < baWithPads.Length; i++)
			{
				if(baWithPads[i] < 127)
				{
					bool isDigit = false;

					// Both this byte and the next must be ASCII digits; a lone digit, including
					// one at the end, takes the single-byte path.
					if((baWithPads[i] >= 0x30 && baWithPads[i] <= 0x39) && (i + 1 < baWithPads.Length && baWithPads[i + 1] >= 0x30 && baWithPads[i + 1] <= 0x39))
					{
						byte data = (byte)(130 + (baWithPads[i] - 0x30) * 10 + (baWithPads[i + 1] - 0x30));
						msDataMatrix.WriteByte(data);
						// Skips the second digit, which the pair has already used.
						i++;
						isDigit = true; // For Digit Double.
					}

					if(!isDigit)
					{
						msDataMatrix.WriteByte((byte)(baWithPads[i] + 1)); // Add 1 to each value.
					}
				}
				else
				{
					msDataMatrix.WriteByte(235);
					msDataMatrix.WriteByte((byte)(baWithPads[i] - 128 + 1));
				}
			}

			return msDataMatrix.ToArray();
		}
	}

	internal class ConnectionType : AspectLayout
	{
		internal ConnectionType(){

		}

		/// <summary>
		/// Adds a position-based value to one byte and wraps at 256. For templat 1, (149 * 2) % 255
		/// + 1 = 44, so 230 becomes 274 - 256 = 18.
		/// </summary>
		private byte BuildDrive(int hira, int templat)
		{
			int itemRandom = ((149 * (templat + 1)) % 255) + 1;
			int tmpValue = hira + itemRandom;
			if (tmpValue <= 255)
			{
				return (byte)tmpValue;
			}
			return (byte)(tmpValue - 256);
		}

		/// <summary>
		/// Builds 231, a length field and the data, then runs BuildDrive over every byte after the
		/// first, using the byte's array index.
		/// </summary>
		internal override byte[] GenerateContext(byte[] baData)
		{
			if (baData == null)
			{
				return null;
			}

			int basePadCount = 1;

			// Lengths up to 249 fit in one length byte; longer data needs two.
			if (baData.Length > 249)
			{
				basePadCount++;
			}

			byte[] baWithPads = new byte[1 + basePadCount + baData.Length];

			baWithPads[0] = 231;

			if (baData.Length <= 249)
			{
				baWithPads[1] = (byte)(baData.Length);
			}
			else
			{
				// Example: 300 bytes give 300 / 250 + 249 = 250 and 300 % 250 = 50.
				baWithPads[1] = (byte)(baData.Length / 250 + 249);
				baWithPads[2] = (byte)(baData.Length % 250);
			}
			Array.Copy(baData, 0, baWithPads, 1 + basePadCount, baData.Length);

			// The loop starts at 1, so the leading 231 stays unchanged, while the length bytes are
			// transformed like the data.
			for (int i = 1; i < baWithPads.Length; i++)
			{
				baWithPads[i] = this.BuildDrive(baWithPads[i], i);
			}
			return baWithPads;
		}
	}

	/// <summary>
	/// Base type for the encoders; the default GenerateContext returns null, so only a subclass
	/// gives a real result.
	/// </summary>
	internal class AspectLayout
	{
		public AspectLayout(){
		}

		internal virtual byte[] GenerateContext(byte[] baWithPads)
		{
			return null;
		}
	}
	
	/// <summary>
	/// Maps each module of an nRow by nCol area to the codeword and bit that fill it.
	/// </summary>
	internal class ProjectType
	{
		private int nCol;
		private int nRow;

		// define array for placement patterns: a value of 0 means unvisited.
		private int[] array = null;

		// constructor.
		internal ProjectType(){

		}

		// utility function to define one module position of an encoding pattern.
		private void FindEditor(int row, int col, int patternNo, int sequenceNo)
		{
			// position is off the lower/left side: move it up/right.
			if (row < 0)
			{
				// Example with nRow 8: row -1 becomes 7, and col shifts by 4 - (12 % 8) = 0.
				row = row + this.nRow;
				col = col + 4 - (((this.nRow + 4) % 8));
			}
			if (col < 0)
			{
				// Same wrap for columns: with nCol 10, col -1 becomes 9 and row shifts by 4 - (14
				// % 8) = -2.
				col = col + this.nCol;
				row = row + 4 - (((this.nCol + 4) % 8));
			}
			// define module position with 2-digit code.
			this.array[row * this.nCol + col] = (10 * patternNo) + sequenceNo;
		}

		// Utility calling FindEditor() for each of 8 "standard" module positions around 
		//the current bar.
		private void QuoteVector(int row, int col, int patternNo)
		{
			// Each entry is 10 * codeword + bit, with bits 1 to 8, so codeword 3 bit 8 is 38. The
			// cell (row, col) takes bit 8, and the other seven lie above and to the left of it.
			this.FindEditor(row - 2, col - 2, patternNo, 1);
			this.FindEditor(row - 2, col - 1, patternNo, 2);
			this.FindEditor(row - 1, col - 2, patternNo, 3);
			this.FindEditor(row - 1, col - 1, patternNo, 4);
			this.FindEditor(row - 1, col, patternNo, 5);
			this.FindEditor(row, col - 2, patternNo, 6);
			this.FindEditor(row, col - 1, patternNo, 7);
			this.FindEditor(row, col, patternNo, 8);
		}

		/// <summary>
		/// Fixed eight-module layouts for the corners. RemoveFunction triggers each one from a
		/// distinct start position and nCol remainder.
		/// </summary>
		private void GenerateAction(int patternNo) //BORDER CASE: corner bar.
		{
			this.FindEditor(this.nRow - 1, 0, patternNo, 1);
			this.FindEditor(this.nRow - 1, 1, patternNo, 2);
			this.FindEditor(this.nRow - 1, 2, patternNo, 3);
			this.FindEditor(0, this.nCol - 2, patternNo, 4);
			this.FindEditor(0, this.nCol - 1, patternNo, 5);
			this.FindEditor(1, this.nCol - 1, patternNo, 6);
			this.FindEditor(2, this.nCol - 1, patternNo, 7);
			this.FindEditor(3, this.nCol - 1, patternNo, 8);
		}

		private void DisconnectDeployment(int patternNo)  //BORDER CASE: corner bar.
		{
			this.FindEditor(this.nRow - 3, 0, patternNo, 1);
			this.FindEditor(this.nRow - 2, 0, patternNo, 2);
			this.FindEditor(this.nRow - 1, 0, patternNo, 3);
			this.FindEditor(0, this.nCol - 4, patternNo, 4);
			this.FindEditor(0, this.nCol - 3, patternNo, 5);
			this.FindEditor(0, this.nCol - 2, patternNo, 6);
			this.FindEditor(0, this.nCol - 1, patternNo, 7);
			this.FindEditor(1, this.nCol - 1, patternNo, 8);
		}

		private void CloneAssistant(int patternNo)  //BORDER CASE: corner bar.
		{
			this.FindEditor(this.nRow - 3, 0, patternNo, 1);
			this.FindEditor(this.nRow - 2, 0, patternNo, 2);
			this.FindEditor(this.nRow - 1, 0, patternNo, 3);
			this.FindEditor(0, this.nCol - 2, patternNo, 4);
			this.FindEditor(0, this.nCol - 1, patternNo, 5);
			this.FindEditor(1, this.nCol - 1, patternNo, 6);
			this.FindEditor(2, this.nCol - 1, patternNo, 7);
			this.FindEditor(3, this.nCol - 1, patternNo, 8);
		}

		private void IncreaseQueue(int patternNo)  //BORDER CASE: corner bar.
		{
			this.FindEditor(this.nRow - 1, 0, patternNo, 1);
			this.FindEditor(this.nRow - 1, this.nCol - 1, patternNo, 2);
			this.FindEditor(0, this.nCol - 3, patternNo, 3);
			this.FindEditor(0, this.nCol - 2, patternNo, 4);
			this.FindEditor(0, this.nCol - 1, patternNo, 5);
			this.FindEditor(1, this.nCol - 3, patternNo, 6);
			this.FindEditor(1, this.nCol - 2, patternNo, 7);
			this.FindEditor(1, this.nCol - 1, patternNo, 8);
		}

		internal int[] RemoveFunction(int nRow, int nCol)
		{
			// State is reset on each call, so one instance can be reused; a later call replaces
			// array rather than writing into the one returned earlier.
			this.nCol = nCol;
			this.nRow = nRow;
			this.array = new int[this.nRow * this.nCol];

			// initialise array (set all values to 0).
			for (int r = 0 ; r < this.nRow ; r++)
			{
				for (int c = 0 ; c < this.nCol ; c++)
				{
					this.array[r * this.nCol + c] = 0;
				}
			}

			// patternNo counts codewords from 1 and grows by one for each eight-module placement,
			// corners included. Stored codes therefore start at 11, so the 1 written at the end
			// cannot be mistaken for a codeword.
			int patternNo = 1;
			int currentRow = 4, currentColumn = 0;

			// diagonal walk across the codeword array, i.e. step with this slope -1/2.

			do
			{
				// special case: first corner.
				if (currentRow == this.nRow && currentColumn == 0)
				{
					this.GenerateAction(patternNo);
					patternNo++;
				}

				// special case: second corner.
				if (currentRow == this.nRow - 2 && currentColumn == 0 && (this.nCol % 4) != 0)
				{
					// nCol % 4 != 0 and nCol % 8 == 4 rule each other out, so at most one of the
					// second and third corners fires for a given start.
					this.DisconnectDeployment(patternNo);
					patternNo++;
				}

				// special case: third corner.
				if (currentRow == this.nRow - 2 && currentColumn == 0 && (this.nCol % 8) == 4)
				{
					this.CloneAssistant(patternNo);
					patternNo++;
				}

				// special case: fourth corner.
				if (currentRow == this.nRow + 4 && currentColumn == 2 && (this.nCol % 8) == 0)
				{
					this.IncreaseQueue(patternNo);
					patternNo++;
				}

				// upward walk across codeword array.
				do
				{
					// If not visited and in range of the array
					if (currentRow < this.nRow && currentColumn >= 0 && this.array[currentRow * this.nCol + currentColumn] == 0)
					{
						// Only unvisited cells inside the array start a placement, so a cell
						// already taken by a corner or by a wrapped position is skipped.
						this.QuoteVector(currentRow, currentColumn, patternNo);
						patternNo++;
					}

					// slope -1/2: two steps up, two steps right.
					currentRow = currentRow - 2;
					currentColumn = currentColumn + 2;

				} // end do { ... } while (...)

				while (currentRow >= 0 && currentColumn < this.nCol);   // until out of the array's bounds.

				// move to next starting point on walk.
				currentRow++;
				// Together with the row step above, this moves the start one row down and three
				// columns right for the downward pass.
				currentColumn += 3;

				// downward walk across codeword array.
				do
				{
					// If not visited and in range of the array.
					if (currentRow >= 0 && currentColumn < this.nCol && this.array[currentRow * this.nCol + currentColumn] == 0)
					{
						this.QuoteVector(currentRow, currentColumn, patternNo);
						patternNo++;
					}

					//slope 1/2: two steps down, two steps left.
					currentRow = currentRow + 2;
					currentColumn = currentColumn - 2;
				}
				while (currentRow < this.nRow && currentColumn >= 0);   // until out of the array's bounds.

				// move to next starting point on walk.
				currentRow += 3;
				// The next upward pass starts three rows down and one column right.
				currentColumn++;
			}
			// until entire array has got visited.
			while (currentRow < this.nRow || currentColumn < this.nCol);


			// if corner in the bottom right is still unfilled...
			if (this.array[this.nRow * this.nCol - 1] == 0)
			{
				// set it to 1.
				this.array[this.nRow * this.nCol - 1] = 1;

				// and the one diagonally above and left of that corner.
				this.array[(this.nRow * this.nCol) - (this.nCol) - 2] = 1;
			}

			return this.array;
		}
	}
	
	internal class PathList : AspectLayout
	{
		internal PathList(){

		}

		internal override byte[] GenerateContext(byte[] baWithPads)
		{
			if(baWithPads == null)
			{
				return null;
			}

			byte[] newBaWithPads = baWithPads;

			if(newBaWithPads.Length % 2 == 1)
			{
				newBaWithPads = new byte[baWithPads.Length + 1];
				newBaWithPads[0] = 0x30; // 0
				Array.Copy(baWithPads, 0, newBaWithPads, 1, baWithPads.Length);
			}

			byte[] baDataMatrix = new byte[newBaWithPads.Length / 2];
			for(int i = 0; i < baDataMatrix.Length; i++)
			{
				if(newBaWithPads[2 * i] < 0x30 || newBaWithPads[2 * i] > 0x39)
				{
					throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i).ToString());
				}
				if(newBaWithPads[2 * i + 1] < 0x30 || newBaWithPads[2 * i + 1] > 0x39)
				{
					throw new PdfBarcodeException("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + (2 * i + 1).ToString());
				}

				baDataMatrix[i] = (byte)((newBaWithPads[2 * i] - 0x30) * 10 + (newBaWithPads[2 * i + 1] - 0x30) + 130);
			}

			return baDataMatrix;
		}
	}

	/// <summary>
	/// Holds symbol dimensions and codeword counts; the derived properties give per-region and
	/// total data sizes.
	/// </summary>
	internal class AspectTree
	{
		private int nCol;
		private int nRow;
		private int nRegionRows;
		private int nRegionCols;
		private int nMappingCol;
		private int nMappingRow;

		private int numDataCodewords;
		private int numECCodewords;

		internal AspectTree(int nCol, int nRow, int nRegionRows, int nRegionCols, int nMappingCol, int nMappingRow, int numDataCodewords, int numECCodewords)
		{
			this.nCol = nCol;
			this.nRow = nRow;
			this.nRegionRows = nRegionRows;
			this.nRegionCols = nRegionCols;
			this.nMappingCol = nMappingCol;
			this.nMappingRow = nMappingRow;
			this.numDataCodewords = numDataCodewords;
			this.numECCodewords = numECCodewords;
		}

		internal int IncreaseQueue
		{
			get
			{
				return this.nCol;
			}
		}

		internal int RemoveFunction
		{
			get
			{
				return this.nRow;
			}
		}

		internal int ClearQueue
		{
			get
			{
				// Removes two modules per region, then divides: nCol 32 with 2 region columns
				// gives (32 - 4) / 2 = 14 per region.
				return (this.nCol - (2 * this.nRegionCols)) / this.nRegionCols;
			}
		}

		internal int ConnectGroup
		{
			get
			{
				return (this.nRow - (2 * this.nRegionRows)) / this.nRegionRows;
			}
		}
	
		internal int AttachXmlFile
		{
			get
			{
				return this.nRegionRows;
			}
		}

		internal int IncreaseControl
		{
			get
			{
				return this.nRegionCols;
			}
		}

		internal int CloneDevice
		{
			get
			{
				// Total data columns across all regions, e.g. 14 * 2 = 28.
				return this.ClearQueue * this.nRegionCols;
			}
		}

		internal int QuoteOutline
		{
			get
			{
				// Total data rows across all regions, derived the same way as the columns.
				return this.ConnectGroup * this.nRegionRows;
			}
		}

		internal int DisableEmulator
		{
			get
			{
				return this.nMappingCol;
			}
		}

		internal int AttachContext
		{
			get
			{
				return this.nMappingRow;
			}
		}

		internal int TestContext
		{
			get
			{
				return this.numDataCodewords;
			}
		}

		internal int ChangeBookmark
		{
			get
			{
				return this.numECCodewords;
			}
		}
	}

	internal class PageStack
    {
        private byte mode;
        private byte bpp;
        private byte numEcCodewords;
        private byte numDataCodewords;
        private byte numRsBlocks;
        private byte horizontalEncoding;
        private byte verticalEncoding;
        private byte matrixSide;

        public PageStack(byte mode,
                              byte bpp,
                              byte numEcCodewords,
                              byte numDataCodewords,
                              byte numRsBlocks,
                              byte horizontalEncoding,
                              byte verticalEncoding,
                              byte matrixSide)
        {
            this.bpp = bpp;
            this.mode = mode;
            this.horizontalEncoding = horizontalEncoding;
            this.verticalEncoding = verticalEncoding;
            this.matrixSide = matrixSide;
            this.numRsBlocks = numRsBlocks;
            this.numEcCodewords = numEcCodewords;
            this.numDataCodewords = numDataCodewords;
        }

        public byte Bpp
        {
            get
            {
                return bpp;
            }
        }

        public byte Mode
        {
            get
            {
                return this.mode;
            }
        }

        public byte ClearQueue
        {
            get
            {
                // Computed in int and cast: bpp 4, mode 10 and numEcCodewords 12 give 28. The cast
                // keeps only the low 8 bits of the result.
                return (byte)(bpp * mode - numEcCodewords);
            }
        }

        public byte NumEcCodewords
        {
            get
            {
                return this.numEcCodewords;
            }
        }

        public byte NumDataCodewords
        {
            get
            {
                return this.numDataCodewords;
            }
        }

        public byte NumRsBlocks
        {
            get
            {
                return this.numRsBlocks;
            }
        }

        public byte HorizontalEncoding
        {
            get
            {
                return this.horizontalEncoding;
            }
        }

        public byte VerticalEncoding
        {
            get
            {
                return this.verticalEncoding;
            }
        }

        public byte MatrixSide
        {
            get
            {
                return this.matrixSide;
            }
        }
    }
	
	/// <summary>
	/// Bit set of nCol bits. Bit i lives in word i &gt;&gt; 5 at position i &amp; 31, so bit 37 is
	/// bit 5 of word 1.
	/// </summary>
	internal sealed class DeviceConverter
    {
		internal int[] array;
        internal int nCol;

		internal DeviceConverter(int nCol)
        {
            // Any size below 1 is rejected before the word array is allocated.
            if(nCol < 1)
            {
                throw new ArgumentException("Array size must be greater than 1.");
            }
            this.nCol = nCol;
			this.array = MakeArray(nCol);
		}

		internal int GetSize()
		{
			return this.nCol;
		}

		internal bool Get(int index)
		{
			return (this.array[index >> 5] & (1 << (index & 0x1F))) != 0;
		}

		internal void Set(int index)
		{
			this.array[index >> 5] |= 1 << (index & 0x1F);
		}
		
		internal void Flip(int index)
		{
			this.array[index >> 5] ^= 1 << (index & 0x1F);
		}

		/// <summary>
		/// Overwrites the whole 32-bit word that holds index, setting 32 bits at once.
		/// </summary>
		internal void SetBulk(int index, int value)
		{
			this.array[index >> 5] = value;
		}

		internal void Clear()
		{
			int arraysize = this.array.Length ;
			for (int i = 0 ; i < arraysize ; i++)
			{
				this.array[i] = 0;
			}
		}

		/// <summary>
		/// Checks that every bit in the half-open range [start, end) equals value; start &gt; end
		/// throws.
		/// </summary>
		internal bool IsRange(int start, int end, bool value)
		{
			if (end < start)
			{
				throw new ArgumentException();
			}

			if (end == start)
			{
				return true; // empty range matches
			}

			end--; // will be easier to treat this as the last actually set bit -- inclusive 
			var firstInt = start >> 5;
			var lastInt = end >> 5;

			for (int i = firstInt; i <= lastInt; i++)
			{
				// Only the first and last words need a partial mask: for start 3 and end 8, the
				// mask covers bits 3 to 7, i.e. 0xF8.
				int firstBit = i > firstInt ? 0 : start & 0x1F;
				int lastBit = i < lastInt ? 31 : end & 0x1F;
				int mask;
				if (firstBit == 0 && lastBit == 31)
				{
					// A full word uses -1, which has all 32 bits set.
					mask = -1;
				}
				else
				{
					mask = 0;
					for (int j = firstBit; j <= lastBit; j++)
					{
						mask |= 1 << j;
					}
				}


				if ((this.array[i] & mask) != (value ? mask : 0))
				{
					return false;
				}
			}
			return true;
		}

		internal int[] GetBitArray(){
			return this.array;
		}
		/// <summary>
		/// Bit i of the result is old bit nCol - 1 - i. A new array is filled, so no bit is read
		/// after it has been overwritten.
		/// </summary>
		internal void Reverse() {
            int[] newBits = new int[this.array.Length];
			for (int i = 0, j = this.nCol - 1; i < this.nCol; i++, j--)
			{
				if (Get(j))
				{
					newBits[i >> 5] |= 1 << (i & 0x1F);
				}
			}
			this.array = newBits;
		}

		private static int[] MakeArray(int nCol) {
            // Rounds nCol up to whole 32-bit words: 32 gives 1 word and 33 gives 2.
            int size = nCol >> 5;
            if ((nCol & 0x1F) != 0)
            {
                size++;
            }
            return new int[size];
        }

        /// <summary>
        /// Prints X for set and '.' for clear bits, with a space before each group of 8; ten clear
        /// bits print as " ........ ..".
        /// </summary>
        public string ListStore()
        {
            StringBuilder result = new StringBuilder(this.nCol);
            for (int i = 0; i < this.nCol; i++)
            {
                if ((i & 0x07) == 0)
                {
                    result.Append(' ');
                }
                result.Append(Get(i) ? 'X' : '.');
            }
            return result.ToString();
        }
    }
}
