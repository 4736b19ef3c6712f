/*
 * Wraps a Document Intelligence word in a four-corner box and gives it the geometric tests used to
 * group words into text lines: same line, left of and right of. BoundingBox derives the size and
 * baseline angle from the corners, and LineSegment supplies the lengths, angles and point-to-line
 * distances.
 */
using Azure.AI.DocumentIntelligence;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;

namespace PriraTor.WebApps.Indexing.Helpers.Ocr
{
    [DebuggerDisplay("Angle={BaselineAngle} Text={Text}")]
    public sealed class AzFormsDocumentWord
    {
        readonly DocumentWord _word;

        public AzFormsDocumentWord(DocumentWord word)
        {
            _word = word;

            // The flat polygon is read as x,y pairs, with the third pair as lower-right and the
            // fourth as lower-left. That is why indices 6,7 come before 4,5, to fit the
            // constructor's upper-left, upper-right, lower-left, lower-right order. A polygon with
            // fewer than eight values fails here.
            BoundingBox = new BoundingBox(
              new Vector2(word.Polygon[0], word.Polygon[1]),
              new Vector2(word.Polygon[2], word.Polygon[3]),
              new Vector2(word.Polygon[6], word.Polygon[7]),
              new Vector2(word.Polygon[4], word.Polygon[5]));

            TopLine = new LineSegment(BoundingBox.UpperLeft, BoundingBox.UpperRight);
            BottomLine = new LineSegment(BoundingBox.LowerLeft, BoundingBox.LowerRight);
        }

        public string Text => _word.Content;

        public BoundingBox BoundingBox { get; }

        public LineSegment TopLine { get; }

        public LineSegment BottomLine { get; }

        public double Angle => BottomLine.Angle;

        /// <summary>
        /// The given word is the reference. Baselines more than 5 degrees apart fail. Otherwise the
        /// distances from this word's left corners to the lines through the reference's top and
        /// bottom edges are compared against half the reference's height.
        /// </summary>
        public bool IsOnSameLine(AzFormsDocumentWord word)
        {
            if (Math.Abs(BottomLine.Angle - word.BottomLine.Angle) > 5)
            {
                return false;
            }

            var topBottomDistance = word.TopLine.ShortestDistanceToPoint(BoundingBox.LowerLeft);
            var topTopDistance = word.TopLine.ShortestDistanceToPoint(BoundingBox.UpperLeft);
            var bottomBottomDistance = word.BottomLine.ShortestDistanceToPoint(BoundingBox.LowerLeft);
            var bottomTopDistance = word.BottomLine.ShortestDistanceToPoint(BoundingBox.UpperLeft);
            var treshold = (double)word.BoundingBox.Height * 0.5;

            // Take a reference of height 20, so the tolerance is 10. A word 30 units lower gives
            // topTop 30, bottomBottom 30 and bottomTop 10, so this branch returns false. A word on
            // the same row gives bottomTop 20 and topBottom 20, skips both branches and returns
            // true.
            if (bottomTopDistance < bottomBottomDistance)
            {
                if (topTopDistance < treshold || bottomBottomDistance < treshold)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if (topBottomDistance < topTopDistance)
                {
                    if (topTopDistance < treshold || bottomBottomDistance < treshold)
                    {
                        return true;
                    }
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when this word's lower-right corner is nearer the other word's lower-left than its
        /// own lower-left is. A word spanning x 0 to 50 against one starting at 60 gives 60 &gt;
        /// 10. Vertical position is not checked, so callers pair this with IsOnSameLine.
        /// </summary>
        public bool IsLeftOf(AzFormsDocumentWord word)
        {
            float d1 = Vector2.Distance(BoundingBox.LowerLeft, word.BoundingBox.LowerLeft);
            float d2 = Vector2.Distance(BoundingBox.LowerRight, word.BoundingBox.LowerLeft);

            return d1 > d2;
        }

        public bool IsRightOf(AzFormsDocumentWord word)
        {
            float d1 = Vector2.Distance(BoundingBox.LowerLeft, word.BoundingBox.LowerRight);
            float d2 = Vector2.Distance(BoundingBox.LowerRight, word.BoundingBox.LowerRight);

            return d2 > d1;
        }
    }

    public sealed class BoundingBox
    {
        /// <summary>
        /// Width and height take the longer of each pair of opposite edges, so a skewed box is
        /// measured along its sides rather than along the axes.
        /// </summary>
        public BoundingBox(Vector2 upperLeft, Vector2 upperRight, Vector2 lowerLeft, Vector2 lowerRight)
        {
            LowerLeft = lowerLeft;
            LowerRight = lowerRight;
            UpperLeft = upperLeft;
            UpperRight = upperRight;

            var topLine = new LineSegment(upperLeft, upperRight);
            var bottomLine = new LineSegment(lowerLeft, lowerRight);
            var leftLine = new LineSegment(upperLeft, lowerLeft);
            var rightLine = new LineSegment(upperRight, lowerRight);

            BaselineAngle = bottomLine.Angle;
            Width = Math.Max(topLine.Distance, bottomLine.Distance);
            Height = Math.Max(leftLine.Distance, rightLine.Distance);
        }

        public Vector2 UpperLeft { get; }

        public Vector2 UpperRight { get; }

        public Vector2 LowerLeft { get; }

        public Vector2 LowerRight { get; }

        public Vector2[] Points => new[] { UpperLeft, UpperRight, LowerRight, LowerLeft };

        public float Width { get; }

        public float Height { get; }

        public double BaselineAngle { get; }

        /// <summary>
        /// Multiplies every coordinate, so the box is scaled about the origin, and its width,
        /// height and angle are computed again.
        /// </summary>
        public BoundingBox Scale(float scale)
        {
            return new BoundingBox(
                UpperLeft * scale,
                UpperRight * scale,
                LowerLeft * scale,
                LowerRight * scale);
        }

        /// <summary>
        /// Returns the smallest axis-aligned rectangle that holds all four corners. Corners (10,5),
        /// (40,8), (9,20) and (39,23) give X 9, Y 5, width 31 and height 18.
        /// </summary>
        public RectangleF ToExtents()
        {
            var points = new[] { UpperLeft, UpperRight, LowerLeft, LowerRight };
            var xMin = points.Min(p => p.X);
            var xMax = points.Max(p => p.X);
            var yMin = points.Min(p => p.Y);
            var yMax = points.Max(p => p.Y);

            var width = xMax - xMin;
            var height = yMax - yMin;

            return new RectangleF(xMin, yMin, width, height);
        }
    }
}
