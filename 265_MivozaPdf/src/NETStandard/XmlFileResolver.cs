/*
 * Builds a placement map for a rowCount by columnCount grid. Each cell holds 10 * codeword + bit,
 * where codewords count from 1 and bits run from 1 to 8; cells that no shape covers stay 0.
 * DisconnectDomain is the only entry point. It sets the rowCount, columnCount and placement fields
 * that every Place helper reads, then walks the grid in alternating diagonal sweeps, placing
 * eight-cell shapes and corner shapes at set positions.
 */
namespace Mivoza.Pdf.NETStandard
{
    class XmlFileResolver
    {
        int rowCount;
        int columnCount;
        int[] placement;

        internal XmlFileResolver()
        {
        }

        /// <summary>
        /// Negative coordinates wrap to the far edge and shift the other axis by 4 - (size + 4) %
        /// 8. With rowCount 10 the shift is -2, so row -1, column 3 lands at row 9, column 1.
        /// </summary>
        void PlaceModule(int row, int column, int codeword, int bit)
        {
            if (row < 0)
            {
                row += this.rowCount;
                column = column + 4 - (this.rowCount + 4) % 8;
            }
            if (column < 0)
            {
                column += this.columnCount;
                row = row + 4 - (this.columnCount + 4) % 8;
            }
            this.placement[row * this.columnCount + column] = 10 * codeword + bit;
        }

        /// <summary>
        /// Places a codeword's eight bits as two cells two rows up, three cells one row up and
        /// three cells in the row itself, with bit 8 at (row, column).
        /// </summary>
        void PlaceUtah(int row, int column, int codeword)
        {
            PlaceModule(row - 2, column - 2, codeword, 1);
            PlaceModule(row - 2, column - 1, codeword, 2);
            PlaceModule(row - 1, column - 2, codeword, 3);
            PlaceModule(row - 1, column - 1, codeword, 4);
            PlaceModule(row - 1, column, codeword, 5);
            PlaceModule(row, column - 2, codeword, 6);
            PlaceModule(row, column - 1, codeword, 7);
            PlaceModule(row, column, codeword, 8);
        }

        /// <summary>
        /// Each corner shape splits one codeword between the bottom-left and top-right edges, using
        /// fixed in-range coordinates so that no wrapping occurs.
        /// </summary>
        void PlaceCorner1(int codeword)
        {
            PlaceModule(this.rowCount - 1, 0, codeword, 1);
            PlaceModule(this.rowCount - 1, 1, codeword, 2);
            PlaceModule(this.rowCount - 1, 2, codeword, 3);
            PlaceModule(0, columnCount - 2, codeword, 4);
            PlaceModule(0, columnCount - 1, codeword, 5);
            PlaceModule(1, columnCount - 1, codeword, 6);
            PlaceModule(2, columnCount - 1, codeword, 7);
            PlaceModule(3, columnCount - 1, codeword, 8);
        }

        void PlaceCorner2(int codeword)
        {
            PlaceModule(this.rowCount - 3, 0, codeword, 1);
            PlaceModule(this.rowCount - 2, 0, codeword, 2);
            PlaceModule(this.rowCount - 1, 0, codeword, 3);
            PlaceModule(0, columnCount - 4, codeword, 4);
            PlaceModule(0, columnCount - 3, codeword, 5);
            PlaceModule(0, columnCount - 2, codeword, 6);
            PlaceModule(0, columnCount - 1, codeword, 7);
            PlaceModule(1, columnCount - 1, codeword, 8);
        }

        void PlaceCorner3(int codeword)
        {
            PlaceModule(this.rowCount - 3, 0, codeword, 1);
            PlaceModule(this.rowCount - 2, 0, codeword, 2);
            PlaceModule(this.rowCount - 1, 0, codeword, 3);
            PlaceModule(0, columnCount - 2, codeword, 4);
            PlaceModule(0, columnCount - 1, codeword, 5);
            PlaceModule(1, columnCount - 1, codeword, 6);
            PlaceModule(2, columnCount - 1, codeword, 7);
            PlaceModule(3, columnCount - 1, codeword, 8);
        }

        void PlaceCorner4(int codeword)
        {
            PlaceModule(this.rowCount - 1, 0, codeword, 1);
            PlaceModule(this.rowCount - 1, columnCount - 1, codeword, 2);
            PlaceModule(0, columnCount - 3, codeword, 3);
            PlaceModule(0, columnCount - 2, codeword, 4);
            PlaceModule(0, columnCount - 1, codeword, 5);
            PlaceModule(1, columnCount - 3, codeword, 6);
            PlaceModule(1, columnCount - 2, codeword, 7);
            PlaceModule(1, columnCount - 1, codeword, 8);
        }

        internal int[] DisconnectDomain(int rowCount, int columnCount)
        {
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            placement = new int[rowCount * columnCount];
            int row = 0;
            int column;

            // Zero marks a free cell, and both sweeps test for it before placing.
            for (; row < rowCount; row++)
            {
                for (column = 0; column < columnCount; column++)
                {
                    placement[row * columnCount + column] = 0;
                }
            }

            int codeword = 1;
            row = 4;
            column = 0;

            do
            {
                if (row == rowCount && column == 0)
                {
                    PlaceCorner1(codeword++);
                }

                // Corner2 and Corner3 share a start position but exclude each other, since
                // columnCount % 8 == 4 implies columnCount % 4 == 0.
                if (row == rowCount - 2 && column == 0 && columnCount % 4 != 0)
                {
                    PlaceCorner2(codeword++);

                }
                if (row == rowCount - 2 && column == 0 && columnCount % 8 == 4)
                {
                    PlaceCorner3(codeword++);
                }

                if (row == rowCount + 4 && column == 2 && columnCount % 8 == 0)
                {
                    PlaceCorner4(codeword++);
                }

                do
                {
                    // In the upward-right sweep, a shape is placed only on an in-range,
                    // still-empty cell, and the sweep steps two rows up and two columns right
                    // until it leaves the top or right edge.
                    if (row < rowCount && column >= 0 && placement[row * columnCount + column] == 0)
                    {
                        PlaceUtah(row, column, codeword++);
                    }
                    row -= 2;
                    column += 2;
                } while (row >= 0 && column < columnCount);

                // Turns from up-right to down-left by moving one row down and three columns right.
                row++;
                column += 3;

                do
                {
                    if (row >= 0 && column < columnCount && placement[row * columnCount + column] == 0)
                    {
                        PlaceUtah(row, column, codeword++);
                    }
                    row += 2;
                    column -= 2;
                } while (row < rowCount && column >= 0);
                // The next diagonal starts three rows down and one column right, and the outer
                // loop ends once both row and column are past their last index.
                row += 3;
                column++;
            } while (row < rowCount || column < columnCount);

            // If the bottom-right cell is still empty, it and the cell at row rowCount - 2, column
            // columnCount - 2 get 1, which no codeword entry can equal because those are at least
            // 11.
            if (placement[rowCount * columnCount - 1] == 0)
            {
                placement[rowCount * columnCount - 1] = 1;
                placement[rowCount * columnCount - columnCount - 2] = 1;
            }

            return placement;
        }
    }
}
