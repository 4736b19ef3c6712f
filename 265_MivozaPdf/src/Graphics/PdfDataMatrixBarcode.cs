/*
 * Turns the bytes from GetData into a DataMatrix symbol drawn as dark modules. GetDataWords picks
 * an encoder, either set explicitly or detected from the bytes, and produces data codewords.
 * SelectWrapper matches their count to an entry of the static size table. ErrorCorrect pads the
 * codewords to that entry's capacity and appends Reed-Solomon codewords, interleaving them across
 * blocks for the larger sizes. Render then draws the border pattern of every data region and sets
 * each data module from a placement matrix. GetActualWidth and GetActualHeight repeat the encoding
 * and size selection on every call, so nothing is cached and property changes take effect on the
 * next measure or render.
 */
#region using

using Mivoza.Pdf.NETStandard;

#endregion

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents a DataMatrix barcode.
    /// </summary>
    public class PdfDataMatrixBarcode : Pdf2DBarcode
    {
        #region Private Fields

        /// <summary>
        /// Passed as the last argument of every ActionSite.SortCommand call, together with the
        /// field size 256.
        /// </summary>
        private const int GaloisFieldPolynomial = 301;

        private DataMatrixBarcodeSize barcodeSize;
        private DataMatrixEncoding dataEncoding;

        /// <summary>
        /// Size table searched by SelectWrapper, eight numbers per entry. The first 24 entries have
        /// equal first two values, growing in order, and the last six have unequal ones. Auto
        /// selection takes the first entry in array order whose DataCodewords is at least the data
        /// word count, so order matters. An explicit BarcodeSize is cast straight to an index into
        /// this array, so the enum order must follow the table.
        /// </summary>
        private static PartitionDesigner[] symbolSizes = new PartitionDesigner[]
        {
            new PartitionDesigner(10, 10, 1, 1, 3, 5, 1, 3),
            new PartitionDesigner(12, 12, 1, 1, 5, 7, 1, 5),
            new PartitionDesigner(14, 14, 1, 1, 8, 10, 1, 8),
            new PartitionDesigner(16, 16, 1, 1, 12, 12, 1, 12),
            new PartitionDesigner(18, 18, 1, 1, 18, 14, 1, 18),
            new PartitionDesigner(20, 20, 1, 1, 22, 18, 1, 22),
            new PartitionDesigner(22, 22, 1, 1, 30, 20, 1, 30),
            new PartitionDesigner(24, 24, 1, 1, 36, 24, 1, 32),
            new PartitionDesigner(26, 26, 1, 1, 44, 28, 1, 44),
            new PartitionDesigner(32, 32, 2, 2, 62, 36, 1, 62),
            new PartitionDesigner(36, 36, 2, 2, 86, 42, 1, 86),
            new PartitionDesigner(40, 40, 2, 2, 114, 48, 1, 114),
            new PartitionDesigner(44, 44, 2, 2, 144, 56, 1, 144),
            new PartitionDesigner(48, 48, 2, 2, 174, 68, 1, 174),
            new PartitionDesigner(52, 52, 2, 2, 204, 84, 2, 102),
            new PartitionDesigner(64, 64, 4, 4, 280, 112, 2, 140),
            new PartitionDesigner(72, 72, 4, 4, 368, 144, 4, 92),
            new PartitionDesigner(80, 80, 4, 4, 456, 192, 4, 114),
            new PartitionDesigner(88, 88, 4, 4, 576, 224, 4, 144),
            new PartitionDesigner(96, 96, 4, 4, 696, 272, 4, 174),
            new PartitionDesigner(104, 104, 4, 4, 816, 336, 6, 136),
            new PartitionDesigner(120, 120, 6, 6, 1050, 408, 6, 175),
            new PartitionDesigner(132, 132, 6, 6, 1304, 496, 8, 163),
            new PartitionDesigner(144, 144, 6, 6, 1558, 620, 10, 156),
            new PartitionDesigner(8, 18, 1, 1, 5, 7, 1, 5),
            new PartitionDesigner(8, 32, 2, 1, 10, 11, 1, 10),
            new PartitionDesigner(12, 26, 1, 1, 16, 14, 1, 16),
            new PartitionDesigner(12, 36, 2, 1, 22, 18, 1, 22),
            new PartitionDesigner(16, 36, 2, 1, 32, 24, 1, 32),
            new PartitionDesigner(16, 48, 2, 1, 49, 28, 1, 49)
        };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of PdfDataMatrixBarcode class.
        /// </summary>
        public PdfDataMatrixBarcode() : base()
        {
            // Size defaults to automatic selection but encoding defaults to ASCII, so the content
            // detection in GetEncodingType only runs once DataEncoding is set to Auto.
            barcodeSize = DataMatrixBarcodeSize.Auto;
            dataEncoding = DataMatrixEncoding.ASCII;
            // One module of quiet zone on every side.
            QuietZones.Left = QuietZones.Right = QuietZones.Top = QuietZones.Bottom = 1;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the size of barcode.
        /// </summary>
        public DataMatrixBarcodeSize BarcodeSize
        {
            get { return barcodeSize; }
            // No validation here: a size too small for the data only shows up as zero width and
            // height, or as an exception from Render.
            set { barcodeSize = value; }
        }

        /// <summary>
        /// <para>Gets or sets data encoding. </para>
        /// <para>If data contain only numeric characters then the barcode can be encoded in a more compact way by setting DataEncoding to <see cref="DataMatrixEncoding.Numeric" />.</para>
        /// </summary>
        public DataMatrixEncoding DataEncoding
        {
            get { return dataEncoding; }
            set { dataEncoding = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns actual barcode width.
        /// </summary>
        /// <returns></returns>
        protected override double GetActualWidth()
        {
            // Stays 0 when SelectWrapper finds no size that holds the data; Render throws in that
            // same case instead.
            var width = 0d;
            var dataWords = GetDataWords();
            var barcodeWrapper = SelectWrapper(dataWords);

            if (barcodeWrapper != null)
            {
                // Symbol columns plus the EditToolbox and SearchTextFile module counts, all scaled
                // by xDimension. Example: 10 columns with 1 and 1 at xDimension 2 gives (10 + 2) *
                // 2 = 24.
                width = barcodeWrapper.SymbolColumns * xDimension + (EditToolbox + SearchTextFile) * xDimension;
            }

            return width;
        }

        /// <summary>
        /// Returns actual barcode height.
        /// </summary>
        /// <returns></returns>
        protected override double GetActualHeight()
        {
            var height = 0d;
            var dataWords = GetDataWords();
            var barcodeWrapper = SelectWrapper(dataWords);

            if (barcodeWrapper != null)
            {
                // Same scheme as the width, using SymbolRows and the ChangeStub and FreeDialog
                // module counts.
                height = barcodeWrapper.SymbolRows * xDimension + (ChangeStub + FreeDialog) * xDimension;
            }

            return height;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Solves randomizing algorithm.
        /// </summary>
        /// <param name="padCodeword"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public byte Randomize253State(int padCodeword, int position)
        {
            // DataMatrix 253-state randomizing of pad codewords. Position is zero-based, so
            // position + 1 is the one-based codeword position. Example: pad 129 at position 5
            // gives (149 * 6) % 253 + 1 = 136, and 129 + 136 = 265 exceeds 254, so 265 - 254 = 11
            // is returned.
            var pseudoRandom = ((149 * (position + 1)) % 253) + 1;
            var naivetyValue = padCodeword + pseudoRandom;
            if (naivetyValue <= 254)
            {
                return (byte)naivetyValue;
            }
            return (byte)(naivetyValue - 254);
        }

        /// <summary>
        /// Selects a best type of encoding.
        /// </summary>
        /// <returns></returns>
        private DataMatrixEncoding GetEncodingType()
        {
            // Fallback only; every branch below reassigns it.
            var encoding = DataMatrixEncoding.ASCII;

            // Any explicit choice other than Auto is used as is, without checking that the data
            // suits it.
            if (dataEncoding != DataMatrixEncoding.Auto)
            {
                encoding = dataEncoding;
            }
            else
            {
                // Stays true for empty data, so empty input is detected as Numeric.
                bool isNumeric = true;
                bool mixedData = false;
                int highHit = 0;

                var ba = GetData();

                for (int i = 0; i < ba.Length; i++)
                {
                    // Any byte outside 48..57, the ASCII digits '0' to '9', rules out Numeric.
                    if (ba[i] < 48 || ba[i] > 57)
                    {
                        isNumeric = false;
                    }
                    // Bytes above 127 are counted, and the fourth one ends the scan with Base256.
                    // Such a byte is never a digit, so Numeric is already excluded by then. Up to
                    // three of them still give ASCII.
                    if (ba[i] > 127)
                    {
                        highHit++;
                        if (highHit > 3)
                        {
                            mixedData = true;
                            break;
                        }
                    }
                }

                if (isNumeric)
                {
                    encoding = DataMatrixEncoding.Numeric;
                }
                else if (mixedData)
                {
                    encoding = DataMatrixEncoding.Base256;
                }
                else
                {
                    encoding = DataMatrixEncoding.ASCII;
                }
            }
            return encoding;
        }

        /// <summary>
        /// Gets encoder for selected type.
        /// </summary>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private ProjectContext CreateEncoder(DataMatrixEncoding encoding)
        {
            ProjectContext encoder = null;
            // GetEncodingType never yields Auto. Base256 and Numeric get dedicated encoders, while
            // ASCII and every value not named here fall to CommandTree.
            switch (encoding)
            {
                case DataMatrixEncoding.Base256:
                    encoder = new PageScope();
                    break;
                case DataMatrixEncoding.Numeric:
                    encoder = new ResourceSerializer();
                    break;
                default:
                    encoder = new CommandTree();
                    break;
            }
            return encoder;
        }

        /// <summary>
        /// Encodes data in selected way.
        /// </summary>

        private byte[] GetDataWords()
        {
            DataMatrixEncoding encoding = GetEncodingType();
            ProjectContext encoder = CreateEncoder(encoding);

            // AllocatePath receives the whole GetData result. Its return value is the codeword
            // array that SelectWrapper measures and ErrorCorrect pads.
            return encoder.AllocatePath(GetData());
        }

        /// <summary>
        /// Selects a best barcode size for passed data words.
        /// </summary>
        /// <param name="dataWords"></param>
        /// <returns></returns>
        private PartitionDesigner SelectWrapper(byte[] dataWords)
        {
            PartitionDesigner barcodeWrapper = null;
            // An explicit size is kept only if its capacity covers the data; otherwise null is
            // returned so callers can report failure.
            if (barcodeSize != DataMatrixBarcodeSize.Auto)
            {
                barcodeWrapper = symbolSizes[(int)barcodeSize];
                if (dataWords.Length > barcodeWrapper.DataCodewords)
                {
                    barcodeWrapper = null;
                }
            }
            else
            {
                // Auto mode does a linear scan in table order and returns null when no entry is
                // large enough. Example: with capacities 3, 5 and 8 in that order, 6 data words
                // select the third entry.
                for (int testedBarcodeSizeWrapper = 0; testedBarcodeSizeWrapper < symbolSizes.Length; testedBarcodeSizeWrapper++)
                {
                    if (dataWords.Length <= symbolSizes[testedBarcodeSizeWrapper].DataCodewords)
                    {
                        barcodeWrapper = symbolSizes[testedBarcodeSizeWrapper];
                        break;
                    }
                }
            }
            return barcodeWrapper;
        }

        /// <summary>
        /// Pads data words up to the capacity of the symbol.
        /// </summary>
        /// <param name="dataWords"></param>
        /// <param name="barcodeWrapper"></param>
        /// <returns></returns>
        private byte[] PadData(byte[] dataWords, PartitionDesigner barcodeWrapper)
        {
            // Returned as the same instance when the data already fills the capacity;
            // SelectWrapper ensures it never exceeds it.
            byte[] paddedData = dataWords;

            if (dataWords.Length < barcodeWrapper.DataCodewords)
            {
                paddedData = new byte[barcodeWrapper.DataCodewords];
                System.Array.Copy(dataWords, 0, paddedData, 0, dataWords.Length);
                for (int i = dataWords.Length; i < paddedData.Length; i++)
                {
                    // The first pad codeword is the plain value 129 (0x81); later ones go through
                    // Randomize253State with their own index. Example: 3 data words in a
                    // 5-codeword symbol get 129 at index 3, and at index 4 (149 * 5) % 253 + 1 =
                    // 240, 129 + 240 = 369, minus 254 gives 115.
                    if (i == dataWords.Length)
                    {
                        paddedData[i] = 0x81;
                    }
                    else
                    {
                        paddedData[i] = Randomize253State(0x81, i);
                    }
                }
            }

            return paddedData;
        }

        /// <summary>
        /// Creates Reed-Solomon encoded data.
        /// </summary>
        /// <param name="dataWords"></param>
        /// <param name="barcodeWrapper"></param>
        /// <returns></returns>
        private byte[] ErrorCorrect(byte[] dataWords, PartitionDesigner barcodeWrapper)
        {
            byte[] result = null;

            var paddedData = PadData(dataWords, barcodeWrapper);

            // With a single block, SortCommand gets the padded data, the error codeword count,
            // field size 256 and the polynomial. All but the last element of its result are
            // appended after the data.
            if (barcodeWrapper.BlockCount == 1)
            {
                var ecc = ActionSite.SortCommand(paddedData, barcodeWrapper.ErrorCodewords, 256, GaloisFieldPolynomial);
                result = new byte[paddedData.Length + ecc.Length - 1];
                System.Array.Copy(paddedData, 0, result, 0, paddedData.Length);
                System.Array.Copy(ecc, 0, result, paddedData.Length, ecc.Length - 1);
            }
            else
            {
                // Only the 144 x 144 size sets this flag, which shortens the encoded length of the
                // last two blocks below.
                var isEncodingLastCw = barcodeWrapper.SymbolRows == 144 && barcodeWrapper.SymbolColumns == 144;

                var dataBlocks = new byte[barcodeWrapper.BlockCount][];
                var eccBlocks = new byte[barcodeWrapper.BlockCount][];
                int maxDataBlockLength = barcodeWrapper.BlockSize;
                // Error codewords are split evenly across the blocks.
                int eccBlockLength = barcodeWrapper.ErrorCodewords / barcodeWrapper.BlockCount;

                for (int blockCount = 0; blockCount < barcodeWrapper.BlockCount; blockCount++)
                {
                    dataBlocks[blockCount] = new byte[maxDataBlockLength];
                }

                // De-interleaves the data: codeword k goes to block k % BlockCount at slot k /
                // BlockCount. Example with 2 blocks: codewords 0, 2, 4 fill block 0 and 1, 3, 5
                // fill block 1. Slots past the end of the padded data stay zero.
                for (int inlineData = 0; inlineData < maxDataBlockLength; inlineData++)
                {
                    for (int blockCount = 0; blockCount < barcodeWrapper.BlockCount; blockCount++)
                    {
                        int generalTick = inlineData * barcodeWrapper.BlockCount + blockCount;
                        if (generalTick < paddedData.Length)
                        {
                            dataBlocks[blockCount][inlineData] = paddedData[generalTick];
                        }
                    }
                }

                for (int blockCount = 0; blockCount < barcodeWrapper.BlockCount; blockCount++)
                {
                    var dataBlockLength = dataBlocks[blockCount].Length;
                    if (isEncodingLastCw)
                    {
                        // Only the last two blocks are shortened, so only their first BlockSize -
                        // 1 bytes reach SortCommand.
                        if (blockCount >= barcodeWrapper.BlockCount - 2)
                        {
                            dataBlockLength = dataBlockLength - 1;
                        }
                    }
                    eccBlocks[blockCount] = ActionSite.SortCommand(dataBlocks[blockCount], dataBlockLength, eccBlockLength, 256, GaloisFieldPolynomial);
                }

                var ecc = new byte[barcodeWrapper.ErrorCodewords];

                // Error codewords are interleaved the same way: byte i of block b lands at i *
                // BlockCount + b.
                for (int inlineData = 0; inlineData < eccBlockLength; inlineData++)
                {
                    for (int blockCount = 0; blockCount < barcodeWrapper.BlockCount; blockCount++)
                    {
                        ecc[inlineData * barcodeWrapper.BlockCount + blockCount] = eccBlocks[blockCount][inlineData];
                    }
                }
                // The result is all padded data in its original order, followed by the interleaved
                // error codewords.
                result = new byte[paddedData.Length + ecc.Length];
                System.Array.Copy(paddedData, 0, result, 0, paddedData.Length);
                System.Array.Copy(ecc, 0, result, paddedData.Length, ecc.Length);
            }

            return result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Renders barcode.
        /// </summary>
        protected internal override void Render()
        {
            var dataWords = GetDataWords();

            var barcodeWrapper = SelectWrapper(dataWords);

            if (barcodeWrapper == null)
            {
                // Rendering stops here with an exception, while the size getters return 0 for the
                // same data.
                throw new PdfBarcodeException("The data can not be encoded as a DataMatrix barcode.");
            }

            var encodedCodeWords = ErrorCorrect(dataWords, barcodeWrapper);

            var matrixHelper = new XmlFileResolver();
            // The matrix is read row-major, with DisposeAddin entries per row and UncheckTreeNode
            // rows. Entry 0 means blank, 1 means always dark, and any other value names a codeword
            // and a bit, decoded below.
            var matrix = matrixHelper.DisconnectDomain(barcodeWrapper.UncheckTreeNode, barcodeWrapper.DisposeAddin);

            var moduleWidth = xDimension;
            var moduleHeight = xDimension;
            double positionX = left;
            double positionY = windowID;

            // The background covers the full Width by Height, quiet zones included, and is drawn
            // first so the modules lie on top of it.
            if (backgroundColor != null)
            {
                variableAvailable.ExtractProcess(positionX, positionY, Width, Height, backgroundColor);
            }

            // Moves past the EditToolbox and ChangeStub module counts to the corner of the first
            // region.
            positionX += EditToolbox * xDimension;
            positionY += ChangeStub * xDimension;

            //Render fixed-pattern. L-Shape borders and dashed borders
            var dataRegionWidth = ((barcodeWrapper.RemovePlugin + 2) * moduleWidth);
            // Each data region spans RemovePlugin by OpenMemory data modules plus a one-module
            // border on each side.
            var dataRegionHeight = ((barcodeWrapper.OpenMemory + 2) * moduleHeight);
            // For every region, a solid left column and a solid bottom row cover the region's full
            // size, and dashes are drawn on the top row and the right column.
            for (var currentVerticalRegions = 0; currentVerticalRegions < barcodeWrapper.RowRegions; currentVerticalRegions++)
            {
                for (var currentHorizontalRegions = 0; currentHorizontalRegions < barcodeWrapper.ColumnRegions; currentHorizontalRegions++)
                {
                    //left solid-line
                    variableAvailable.ExtractProcess(positionX + currentHorizontalRegions * dataRegionWidth, positionY + currentVerticalRegions * dataRegionHeight, moduleWidth, dataRegionHeight, barColor);

                    //bottom solid-line
                    variableAvailable.ExtractProcess(positionX + currentHorizontalRegions * dataRegionWidth, positionY + currentVerticalRegions * dataRegionHeight + dataRegionHeight - moduleHeight, dataRegionWidth, moduleHeight, barColor);

                    for (var dataModulesHorizontal = 0; dataModulesHorizontal < barcodeWrapper.RemovePlugin; dataModulesHorizontal++)
                    {
                        //top dashed-line
                        if (dataModulesHorizontal % 2 == 1)
                        {
                            // Odd i darkens the module i + 1 columns from the region's left edge,
                            // giving columns 2, 4, 6 and so on; column 0 comes from the left solid
                            // line.
                            variableAvailable.ExtractProcess(positionX + currentHorizontalRegions * dataRegionWidth + moduleWidth + dataModulesHorizontal * moduleWidth, positionY + currentVerticalRegions * dataRegionHeight, moduleWidth, moduleHeight, barColor);
                        }
                    }

                    for (var dataModulesVertical = 0; dataModulesVertical < barcodeWrapper.OpenMemory; dataModulesVertical++)
                    {
                        //right dashed-line
                        if (dataModulesVertical % 2 == 1)
                        {
                            // Odd i darkens row i of the region's last column, giving rows 1, 3, 5
                            // and so on.
                            variableAvailable.ExtractProcess(positionX + currentHorizontalRegions * dataRegionWidth + dataRegionWidth - moduleWidth, positionY + currentVerticalRegions * dataRegionHeight + dataModulesVertical * moduleHeight, moduleWidth, moduleHeight, barColor);
                        }
                    }
                }
            }

            // Resets to the first data module, one module in from the corner of the first region.
            positionX = left + EditToolbox * xDimension + moduleWidth;
            positionY = windowID + ChangeStub * xDimension + moduleHeight;

            for (var symbolHeight = 0; symbolHeight < barcodeWrapper.UncheckTreeNode; symbolHeight++)
            {
                for (var symbolWidth = 0; symbolWidth < barcodeWrapper.DisposeAddin; symbolWidth++)
                {
                    var currentElement = matrix[symbolHeight * barcodeWrapper.DisposeAddin + symbolWidth];
                    if (currentElement == 0)
                    {
                        continue;
                    }

                    double currentDataModuleX = (positionX + symbolWidth * moduleWidth);
                    double currentDataModuleY = (positionY + symbolHeight * moduleHeight);

                    //offset for multiple data regions
                    currentDataModuleX += ((symbolWidth / barcodeWrapper.RemovePlugin) * 2 * moduleWidth);
                    // Each completed region adds two border modules of offset in each direction.
                    // Example: with 14 data columns per region, column 14 moves right by 2
                    // modules, past the right border of the first region and the left border of
                    // the second.
                    currentDataModuleY += ((symbolHeight / barcodeWrapper.OpenMemory) * 2 * moduleHeight);

                    if (currentElement == 1)
                    {
                        variableAvailable.ExtractProcess(currentDataModuleX, currentDataModuleY, moduleWidth, moduleHeight, barColor);
                    }
                    else
                    {
                        // Example: 23 selects codeword index 1, the second codeword, and bit 3.
                        // The test shifts by 8 - 3 = 5, so bit 1 is the most significant bit and
                        // bit 8 the least.
                        var cwIndex = currentElement / 10 - 1;
                        var bitIndex = currentElement % 10;

                        if (((byte)((encodedCodeWords[cwIndex] >> (8 - bitIndex))) & 0x01) == 1)
                        {
                            variableAvailable.ExtractProcess(currentDataModuleX, currentDataModuleY, moduleWidth, moduleHeight, barColor);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
