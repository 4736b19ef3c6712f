/*
 * Scores a module matrix against four penalty rules and provides the mask predicate
 * GetDataMaskBit, all as static functions over ActivatorResolver. Each rule reads the jagged array
 * from DeployDatabase as [row][column], using DeleteBuilder as the row count and DisconnectOutline
 * as the column count. Each rule returns a score of zero or more. Rules 1 to 3 look at runs, 2x2
 * blocks and finder-like sequences, and rule 4 looks at the share of modules equal to 1. The
 * methods only read the matrix, so they can be called in any order.
 */
using System;

namespace Mivoza.Pdf.NETStandard
{
    internal sealed class ReferenceScope
    {
        /// <summary>
        /// A private constructor keeps outside code from creating instances; every other member is
        /// static.
        /// </summary>
        private ReferenceScope() { }

        /// Apply some penalties to adjacent modules, if they exist.
        internal static int ApplyMaskPenaltyRule1(ActivatorResolver matrix)
        {
            // Adds the row pass to the column pass, so a run of five in one row and a run of five
            // in one column score 3 each, 6 in total.
            return ApplyMaskPenaltyRule1Internal(matrix, true) + ApplyMaskPenaltyRule1Internal(matrix, false);
        }

        /// Find 2x2 blocks of modules having the same color.
        internal static int ApplyMaskPenaltyRule2(ActivatorResolver matrix)
        {
            int result = 0;
            sbyte[][] moduleValues = matrix.DeployDatabase();
            int n2 = matrix.DisconnectOutline();

            // Both loops stop one short of the last row and column because each block also reads
            // the next row and the next column. Overlapping blocks count separately, so a 3x3
            // square of one colour holds four 2x2 blocks and scores 12.
            for (int y = matrix.DeleteBuilder(), loopCount = 0; loopCount < y - 1; loopCount++)
            {
                for (int resolverVersion = 0; resolverVersion < n2 - 1; resolverVersion++)
                {
                    int currentColor = moduleValues[loopCount][resolverVersion];
                    if (currentColor == moduleValues[loopCount][resolverVersion + 1]
                        && currentColor == moduleValues[loopCount + 1][resolverVersion]
                        && currentColor == moduleValues[loopCount + 1][resolverVersion + 1])
                    {
                        result += 3;
                    }
                }
            }
            return result;
        }

        /// Find patterns similar to {dark, light, dark, dark, dark, light, dark}; 
        /// preceded or followed by at least four consecutive light modules
        internal static int ApplyMaskPenaltyRule3(ActivatorResolver matrix)
        {
            int result = 0;
            sbyte[][] moduleValues = matrix.DeployDatabase();
            int n2 = matrix.DisconnectOutline();

            for (int y = matrix.DeleteBuilder(), loopCount = 0; loopCount < y; loopCount++)
            {
                for (int resolverVersion = 0; resolverVersion < n2; resolverVersion++)
                {
                    // The bounds test comes first so the && chain stops before indexing past the
                    // end of the row. The pattern matches the values 1,0,1,1,1,0,1 along the row,
                    // starting at this column.
                    if (resolverVersion + 6 < n2
                        && moduleValues[loopCount][resolverVersion] == 1
                        && moduleValues[loopCount][resolverVersion + 1] == 0
                        && moduleValues[loopCount][resolverVersion + 2] == 1
                        && moduleValues[loopCount][resolverVersion + 3] == 1
                        && moduleValues[loopCount][resolverVersion + 4] == 1
                        && moduleValues[loopCount][resolverVersion + 5] == 0
                        && moduleValues[loopCount][resolverVersion + 6] == 1)
                    {
                        // Four 0 modules after the pattern (columns +7 to +10) or four before it
                        // (−1 to −4) are enough; when both hold, the position still scores 40 only
                        // once.
                        if ((resolverVersion + 10 < n2
                             && moduleValues[loopCount][resolverVersion + 7] == 0
                             && moduleValues[loopCount][resolverVersion + 8] == 0
                             && moduleValues[loopCount][resolverVersion + 9] == 0
                             && moduleValues[loopCount][resolverVersion + 10] == 0)
                            || (resolverVersion - 4 >= 0
                                && moduleValues[loopCount][resolverVersion - 1] == 0
                                && moduleValues[loopCount][resolverVersion - 2] == 0
                                && moduleValues[loopCount][resolverVersion - 3] == 0
                                && moduleValues[loopCount][resolverVersion - 4] == 0))
                        {
                            result += 40;
                        }
                    }
                    // The same test runs down the column from this row, so one position can score
                    // both horizontally and vertically, 80 in all.
                    if (loopCount + 6 < y
                        && moduleValues[loopCount][resolverVersion] == 1
                        && moduleValues[loopCount + 1][resolverVersion] == 0
                        && moduleValues[loopCount + 2][resolverVersion] == 1
                        && moduleValues[loopCount + 3][resolverVersion] == 1
                        && moduleValues[loopCount + 4][resolverVersion] == 1
                        && moduleValues[loopCount + 5][resolverVersion] == 0
                        && moduleValues[loopCount + 6][resolverVersion] == 1)
                    {
                        if ((loopCount + 10 < y
                             && moduleValues[loopCount + 7][resolverVersion] == 0
                             && moduleValues[loopCount + 8][resolverVersion] == 0
                             && moduleValues[loopCount + 9][resolverVersion] == 0
                             && moduleValues[loopCount + 10][resolverVersion] == 0)
                            || (loopCount - 4 >= 0
                                && moduleValues[loopCount - 1][resolverVersion] == 0
                                && moduleValues[loopCount - 2][resolverVersion] == 0
                                && moduleValues[loopCount - 3][resolverVersion] == 0
                                && moduleValues[loopCount - 4][resolverVersion] == 0))
                        {
                            result += 40;
                        }
                    }
                }
            }
            return result;
        }

        internal static int ApplyMaskPenaltyRule4(ActivatorResolver matrix)
        {
            int count = 0;
            sbyte[][] moduleValues = matrix.DeployDatabase();
            int n2 = matrix.DisconnectOutline();
            int y, loopCount;
            for (y = matrix.DeleteBuilder(), loopCount = 0; loopCount < y; loopCount++)
            {
                for (int resolverVersion = 0; resolverVersion < n2; resolverVersion++)
                {
                    // Only the value 1 is counted; every other value counts toward the rest of the
                    // total.
                    if (moduleValues[loopCount][resolverVersion] == 1)
                    {
                        count++;
                    }
                }
            }

            int total = matrix.DeleteBuilder() * matrix.DisconnectOutline();
            // The percentage is truncated to int before Math.Abs and then divided by 5 with
            // integer division, so each full 5 percent away from 50 adds 10. For 21x21 = 441
            // modules with 250 ones: 56.69 − 50 = 6.69 → 6 → 1 → 10. With 200 ones: 45.35 − 50 =
            // −4.65 → −4 → 4 → 0.
            return Math.Abs((int)(count / (double)total * 100d - 50d)) / 5 * 10;
        }

        /// <summary>
        /// Tests mask pattern maskPattern at one position and returns true where the formula
        /// gives zero. y plays the row and x the column in the formulas.
        /// Unknown patterns return false, either through OrderSolution or the default branch.
        /// </summary>
        internal static bool GetDataMaskBit(int maskPattern, int x, int y)
        {
            // A pattern that OrderSolution rejects returns false before any formula runs.
            if (!ActionLayout.OrderSolution(maskPattern))
                return false;
            int target, temp;
            switch (maskPattern)
            {
                case 0:
                    // Pattern 0 is true where row plus column is even; for example, x=1, y=1 gives
                    // 2 & 1 = 0.
                    target = (y + x) & 1;
                    break;
                case 1:
                    target = y & 1;
                    break;
                case 2:
                    target = x % 3;
                    break;
                case 3:
                    target = (y + x) % 3;
                    break;
                case 4:
                    // Both divisions are integer ones: y=2, x=3 gives (1 + 1) & 1 = 0, so the
                    // result is true.
                    target = ((y >> 1) + x / 3) & 1;
                    break;
                case 5:
                    temp = y * x;
                    // For positions of zero or more, both terms are zero or more, so the sum is 0
                    // only when y*x is a multiple of 6. For example, y=3, x=2 gives 0 + 0 = 0.
                    target = (temp & 1) + temp % 3;
                    break;
                case 6:
                    temp = y * x;
                    // Unlike pattern 5, the sum is cut to its low bit: y=1, x=1 gives (1 + 1) & 1
                    // = 0, so the result is true.
                    target = ((temp & 1) + temp % 3) & 1;
                    break;
                case 7:
                    temp = y * x;
                    // + binds tighter than &, so the last term is (y +
                    // x) & 1.
                    target = (temp % 3 + (y + x & 1)) & 1;
                    break;
                default:
                    target = 1;
                    break;
            }
            return target == 0;
        }

        /// <summary>
        /// Rule 1: a run of five equal modules scores 3 and each further module adds 1, so a run of
        /// 7 scores 5. isHorizontal true scans rows and false scans columns.
        /// </summary>
        private static int ApplyMaskPenaltyRule1Internal(ActivatorResolver matrix, bool isHorizontal)
        {
            int result = 0;
            int colorCount = 0; //run length
            // Starting at -1 means that, unless a module holds -1, the first module begins a new
            // run with a count of 1.
            int prevColor = -1;

            int len1 = isHorizontal ? matrix.DeleteBuilder() : matrix.DisconnectOutline();
            int len2 = isHorizontal ? matrix.DisconnectOutline() : matrix.DeleteBuilder();
            sbyte[][] moduleValues = matrix.DeployDatabase();

            for (int i = 0; i < len1; i++)
            {
                for (int j = 0; j < len2; j++)
                {
                    // Vertical scans swap the indexes, so i walks columns and j walks rows.
                    int currentColor = isHorizontal ? moduleValues[i][j] : moduleValues[j][i];
                    if (currentColor == prevColor)
                    {
                        colorCount++;

                        // Points are added while the run grows, so a run is counted even when the
                        // line ends in the middle of it; a run of 4 scores nothing.
                        if (colorCount == 5)
                        {
                            result += 3;
                        }
                        else if (colorCount > 5)
                        {
                            result++;
                        }
                    }
                    else
                    {
                        colorCount = 1;
                        prevColor = currentColor;
                    }
                }
                // Only the count is reset, so the next line's first module gets a count of 1
                // whether or not it matches prevColor, and runs never carry across lines.
                colorCount = 0;
            }

            return result;
        }

    }
}
