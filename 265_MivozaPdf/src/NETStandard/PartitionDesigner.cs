/*
 * Holds the fixed size parameters of one symbol layout: overall rows and columns, how many regions
 * split each direction, and the data, error and block codeword counts. Every field is set once in
 * the constructor and only read afterwards. The derived properties recompute per-region and total
 * sizes on each call.
 */
namespace Mivoza.Pdf.NETStandard
{
    internal class PartitionDesigner
    {
        int symbolRows;
        int symbolColumns;
        int columnRegions;
        int rowRegions;
        int dataCodewords;
        int errorCodewords;
        int blockCount;
        int blockSize;

        internal PartitionDesigner(int symbolRows, int symbolColumns, int columnRegions, int rowRegions, int dataCodewords, int errorCodewords, int blockCount, int blockSize)
        {
            this.symbolRows = symbolRows;
            this.symbolColumns = symbolColumns;
            this.columnRegions = columnRegions;
            this.rowRegions = rowRegions;
            this.dataCodewords = dataCodewords;
            this.errorCodewords = errorCodewords;
            this.blockCount = blockCount;
            this.blockSize = blockSize;
        }

        internal int SymbolRows
        {
            get { return this.symbolRows; }
        }

        internal int SymbolColumns
        {
            get { return this.symbolColumns; }
        }

        internal int OpenMemory
        {
            // Each region gives up two rows and the remainder is split with integer division: 14
            // rows in 1 region give 12, and 32 rows in 2 regions give (32 - 4) / 2 = 14.
            get { return (this.symbolRows - 2 * this.rowRegions) / this.rowRegions; }
        }

        internal int RemovePlugin
        {
            // RemovePlugin is the same calculation for columns, using columnRegions.
            get { return (this.symbolColumns - 2 * this.columnRegions) / this.columnRegions; }
        }

        internal int ColumnRegions
        {
            get { return this.columnRegions; }
        }

        internal int RowRegions
        {
            get { return this.rowRegions; }
        }

        internal int UncheckTreeNode
        {
            // The per-region count times the region count, so 14 * 2 = 28 in the two-region
            // example; DisposeAddin does the same for columns.
            get { return this.OpenMemory * this.rowRegions; }
        }

        internal int DisposeAddin
        {
            get { return this.RemovePlugin * this.columnRegions; }
        }

        internal int DataCodewords
        {
            get { return this.dataCodewords; }
        }

        internal int ErrorCodewords
        {
            get { return this.errorCodewords; }
        }

        internal int BlockCount
        {
            get { return this.blockCount; }
        }

        internal int BlockSize
        {
            get { return this.blockSize; }
        }
    }
}
