using System;
using System.ComponentModel;

// ReSharper disable InconsistentNaming

namespace Mivoza.Pdf.Graphics {
    /// <summary>
    /// Represents a PDF matrix.
    /// </summary>
    public partial class PdfMatrix {
        /// <summary>
        /// The six values are the PDF affine matrix [a b c d e f]; a point maps as x' = m11*x +
        /// m21*y + tx, y' = m12*x + m22*y + ty.
        /// </summary>
        private double _m11, _m12, _m21, _m22, _tx, _ty;

        /// <summary>
        /// Initializes a new instance of PdfMatrix class.
        /// </summary>
        public PdfMatrix() {
            // The default is the identity matrix, so transforming by it leaves points unchanged.
            _m11 = 1;
            _m12 = 0;
            _m21 = 0;
            _m22 = 1;
            _tx = 0;
            _ty = 0;
        }

        /// <summary>
        /// Initializes a new instance of PdfMatrix class.
        /// </summary>
        /// <param name="m11">The m11.</param>
        /// <param name="m12">The m12.</param>
        /// <param name="m21">The m21.</param>
        /// <param name="m22">The m22.</param>
        /// <param name="tx">The tx.</param>
        /// <param name="ty">The ty.</param>
        public PdfMatrix(double m11, double m12, double m21, double m22, double tx, double ty) {
            _m11 = m11;
            _m12 = m12;
            _m21 = m21;
            _m22 = m22;
            _tx = tx;
            _ty = ty;
        }

        /// <summary>
        /// Initializes a new instance of PdfMatrix class.
        /// </summary>
        /// <param name="arr">The values of the matrix with indexes in the following order: m11, m12, m21, m22, tx, ty.</param>
        internal PdfMatrix(double[] arr) {
            // The array must hold at least six values; a shorter one throws
            // IndexOutOfRangeException.
            _m11 = arr[0];
            _m12 = arr[1];
            _m21 = arr[2];
            _m22 = arr[3];
            _tx = arr[4];
            _ty = arr[5];
        }

        /// <summary>
        /// Initializes a new instance of PdfMatrix class.
        /// </summary>
        public PdfMatrix(PdfMatrix matrix)
            : this() {
            // A null source leaves the identity values set by the chained constructor, so no
            // exception is thrown.
            if (matrix != null) {
                _m11 = matrix.M11;
                _m12 = matrix.M12;
                _m21 = matrix.M21;
                _m22 = matrix.M22;
                _tx = matrix.TX;
                _ty = matrix.TY;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix M11.
        /// </summary>
        public double M11 {
            get {
                return (_m11);
            }
            set {
                _m11 = value;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix M12.
        /// </summary>
        public double M12 {
            get {
                return (_m12);
            }
            set {
                _m12 = value;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix M21.
        /// </summary>
        public double M21 {
            get {
                return (_m21);
            }
            set {
                _m21 = value;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix M22.
        /// </summary>
        public double M22 {
            get {
                return (_m22);
            }
            set {
                _m22 = value;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix TX.
        /// </summary>
        public double TX {
            get {
                return (_tx);
            }
            set {
                _tx = value;
            }
        }

        /// <summary>
        /// Gets or sets value of matrix TY.
        /// </summary>
        public double TY {
            get {
                return (_ty);
            }
            set {
                _ty = value;
            }
        }

        /// <summary>
        /// Gets X Scale.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double XScale {
            get {
                // Without rotation or skew the scale is just |m11|, which avoids a square root;
                // for example (2, 0) gives 2.
                if (_m12 == 0.0) {
                    return _m11 > 0 ? _m11 : -_m11;
                }

                if (_m11 == 0.0) {
                    return _m12 > 0 ? _m12 : -_m12;
                }

                // Length of the transformed unit x vector; for example (3, 4) gives 5.
                return (Math.Sqrt((_m11 * _m11) + (_m12 * _m12)));
            }
        }

        /// <summary>
        /// Gets Y Scale.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double YScale {
            get {
                // Same as XScale, but for the transformed unit y vector (m21, m22).
                if (_m21 == 0.0) {
                    return _m22 > 0 ? _m22 : -_m22;
                }

                if (_m22 == 0.0) {
                    return _m21 > 0 ? _m21 : -_m21;
                }

                return (Math.Sqrt((_m21 * _m21) + (_m22 * _m22)));
            }
        }

        /// <summary>
        /// Gets average expansion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double Expansion {
            get {
                // Square root of |determinant|, which is the geometric mean of the two axis
                // scales; Scale(2, 8) gives 4.
                return (Math.Sqrt(Math.Abs((_m11 * _m22) - (_m12 * _m21))));
            }
        }

        internal bool IsAxisAligned {
            get {
                // The threshold is double machine epsilon, so rounding noise from Rotate(0) or
                // Rotate(90) still counts as aligned.
                if (Math.Abs(_m12) < 2.2204460492503131E-16 && Math.Abs(_m21) < 2.2204460492503131E-16) {
                    return true;
                }

                // A 90 or 270 degree rotation swaps the axes but still keeps rectangles axis
                // aligned.
                return Math.Abs(_m11) < 2.2204460492503131E-16 && Math.Abs(_m22) < 2.2204460492503131E-16;
            }
        }

        /// <summary>
        /// Invert matrix.
        /// </summary>
        public void Invert() {
            // A singular matrix (determinant 0) gives an infinite factor here, and the results
            // become infinity or NaN without any exception.
            double det = 1 / ((_m11 * _m22) - (_m12 * _m21));
            double n11 = _m22 * det;
            double n12 = -_m12 * det;
            double n21 = -_m21 * det;
            double n22 = _m11 * det;
            // The new offset is the old offset moved through the inverted linear part and negated,
            // so Invert then transform returns the original point.
            double ntx = -_tx * n11 - _ty * n21;
            double nty = -_tx * n12 - _ty * n22;
            _m11 = n11;
            _m12 = n12;
            _m21 = n21;
            _m22 = n22;
            _tx = ntx;
            _ty = nty;
        }

        /// <summary>
        /// Multiply with specific matrix.
        /// </summary>
        public void Multiply(PdfMatrix matrix) {
            Multiply(matrix, false);
        }

        /// <summary>
        /// Multiply with specific matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="append">true to append matrix to this one; false to prepend matrix to this one.</param>
        public void Multiply(PdfMatrix matrix, bool append) {
            double mult11;
            double mult12;
            double mult21;
            double mult22;
            double multTx;
            double multTy;
            // With prepend the given matrix is applied to points first and this matrix second,
            // which is how Translate, Rotate and Scale behave.
            if (!append) {
                // Each result is computed into locals before any field changes, because every
                // formula reads the old field values.
                mult11 = _m11 * matrix._m11 + _m21 * matrix._m12;
                mult12 = _m12 * matrix._m11 + _m22 * matrix._m12;
                multTx = _m11 * matrix._tx + _m21 * matrix._ty + _tx;

                mult21 = _m11 * matrix._m21 + _m21 * matrix._m22;
                mult22 = _m12 * matrix._m21 + _m22 * matrix._m22;
                multTy = _m12 * matrix._tx + _m22 * matrix._ty + _ty;
            } else {
                // With append this matrix is applied first and the given matrix second; the offset
                // is carried through the given matrix.
                mult11 = _m11 * matrix._m11 + _m12 * matrix._m21;
                mult12 = _m11 * matrix._m12 + _m12 * matrix._m22;

                mult21 = _m21 * matrix._m11 + _m22 * matrix._m21;
                mult22 = _m21 * matrix._m12 + _m22 * matrix._m22;

                multTx = _tx * matrix._m11 + _ty * matrix._m21 + matrix._tx;
                multTy = _tx * matrix._m12 + _ty * matrix._m22 + matrix._ty;
            }

            _m11 = mult11;
            _m12 = mult12;

            _m21 = mult21;
            _m22 = mult22;

            _tx = multTx;
            _ty = multTy;
        }

        /// <summary>
        /// Translate matrix by specific factors.
        /// </summary>
        /// <param name="tx">The tx.</param>
        /// <param name="ty">The ty.</param>
        public void Translate(double tx, double ty) {
            var m = new PdfMatrix(1, 0, 0, 1, tx, ty);
            // The translation is prepended, so it acts in the current coordinate space: after
            // Scale(2, 2), Translate(1, 0) moves points 2 units.
            Multiply(m);
        }

        /// <summary>
        /// Rotate matrix by specific angle.
        /// </summary>
        /// <param name="angle">The angle (in degrees).</param>
        public void Rotate(double angle) {
            var cosVal = Math.Cos((Math.PI*angle)/180.0);
            var sinVal = Math.Sin((Math.PI*angle)/180.0);

            // Positive angles turn counter-clockwise in PDF's y-up space; at 90 degrees this is
            // (0, 1, -1, 0).
            var m = new PdfMatrix(cosVal, sinVal, -sinVal, cosVal, 0, 0);
            Multiply(m);
        }

        /// <summary>
        /// Scale matrix by specific factors.
        /// </summary>
        /// <param name="sx">A scale value for the x coordinate.</param>
        /// <param name="sy">A scale value for the y coordinate.</param>
        public void Scale(double sx, double sy) {
            var m = new PdfMatrix(sx, 0, 0, sy, 0, 0);
            Multiply(m);
        }

        /// <summary>
        /// Transform points by current matrix.
        /// </summary>
        /// <param name="points">The source and destination points.</param>
        public void TransformPoints(PdfPoint[] points) {
            // Each PdfPoint object is changed in place, so references held elsewhere see the new
            // coordinates.
            for (var ind = 0; ind < points.Length; ind++) {
                TransformPointInPlace(points[ind]);
            }
        }

        /// <summary>
        /// Transform points by current matrix.
        /// </summary>
        /// <param name="points">The source and destination coordinates.</param>
        public void TransformPoints(double[] points) {
            // The values are read as x,y pairs; an odd trailing value is left unchanged.
            for (var ind = 0; ind < points.Length - 1; ind = ind + 2) {
                var newX = _m11 * points[ind] + _m21 * points[ind + 1] + _tx;
                var newY = _m12 * points[ind] + _m22 * points[ind + 1] + _ty;

                points[ind] = newX;
                points[ind + 1] = newY;
            }
        }

        /// <summary>
        /// Transforms vectors by current matrix.
        /// </summary>
        /// <param name="points">The points.</param>
        public void TransformVectors(PdfPoint[] points) {
            for (var ind = 0; ind < points.Length; ind++) {
                // Vectors ignore tx and ty, and each array slot is replaced with a new PdfPoint
                // object.
                points[ind] = TransformVector(points[ind]);
            }
        }

        /// <summary>
        /// Transform point by current matrix.
        /// </summary>
        /// <param name="x">The x source point.</param>
        /// <param name="y">The y source point</param>
        public PdfPoint TransformPoint(double x, double y) {
            var point = new PdfPoint(x, y);
            TransformPointInPlace(point);
            return point;
        }

        /// <summary>
        /// Transform point by current matrix.
        /// </summary>
        /// <param name="x">The source and edstination x coordinate.</param>
        /// <param name="y">The source and edstination y coordinate.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void TransformPoint(ref float x, ref float y) {
            var newX = _m11 * x + _m21 * y + _tx;
            var newY = _m12 * x + _m22 * y + _ty;

            // Values are computed in double and then narrowed to float, so very large results may
            // lose precision.
            x = (float)newX;
            y = (float)newY;
        }

        /// <summary>
        /// Transform point by current matrix.
        /// </summary>
        /// <param name="x">The source and edstination x coordinate.</param>
        /// <param name="y">The source and edstination y coordinate.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void TransformPoint(ref double x, ref double y) {
            var newX = _m11 * x + _m21 * y + _tx;
            var newY = _m12 * x + _m22 * y + _ty;

            x = newX;
            y = newY;
        }

        /// <summary>
        /// Returns if the matrix is scaled.
        /// </summary>
        /// <returns>True if the matrix is scaled; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsScaled() {
            // True when the off-diagonal terms are under 1/1000 of the diagonal ones, which means
            // scale only with no real rotation.
            return (Math.Abs(M12 * 1000) < Math.Abs(M11)) && (Math.Abs(M21 * 1000) < Math.Abs(M22));
        }

        /// <summary>
        /// Returns of the matrix is with 90 rotation.
        /// </summary>
        /// <returns>True if the matrix is with 90 rotation; otherwise false.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Is90Rotated() {
            // The reverse test is true near a 90 or 270 degree rotation, where the diagonal terms
            // are negligible.
            return (Math.Abs(M11 * 1000) < Math.Abs(M12)) && (Math.Abs(M22 * 1000) < Math.Abs(M21));
        }

        /// <summary>
        /// Transform point by current matrix.
        /// </summary>
        public PdfPoint TransformPoint(PdfPoint point) {
            return TransformPoint(point._x, point._y);
        }

        /// <summary>
        /// Transform vector by current matrix (without offset).
        /// </summary>
        public PdfPoint TransformVector(double x, double y) {
            return new PdfPoint { X = _m11 * x + _m21 * y, Y = _m12 * x + _m22 * y };
        }

        /// <summary>
        /// Transform vector by current matrix (without offset).
        /// </summary>
        public PdfPoint TransformVector(PdfPoint point) {
            return TransformVector(point.X, point.Y);
        }

        /// <summary>
        /// Transforms point by inverted matrix.
        /// </summary>
        public PdfPoint InverseTransformPoint(PdfPoint point) {
            return InverseTransformPoint(point.X, point.Y);
        }

        /// <summary>
        /// Transforms point by inverted matrix.
        /// </summary>
        public PdfPoint InverseTransformPoint(double x, double y) {
            var transformedPoint = new PdfPoint();
            // Cramer's rule on the 2x2 linear part after the offset is removed; a zero determinant
            // gives infinity or NaN.
            transformedPoint.X = (_m22 * (x - _tx) - _m21 * (y - _ty)) / (_m22 * _m11 - _m21 * _m12);
            // Y is solved from whichever equation has a nonzero coefficient, using the X already
            // found.
            if (_m21 != 0) {
                transformedPoint.Y = (x - _tx - _m11 * transformedPoint.X) / _m21;
            } else {
                transformedPoint.Y = (y - _ty - _m12 * transformedPoint.X) / _m22;
            }

            return transformedPoint;
        }

        /// <summary>
        /// Transforms points by inverted matrix.
        /// </summary>
        public void InverseTransformPoints(PdfPoint[] points) {
            for (var ind = 0; ind < points.Length; ind++) {
                points[ind] = InverseTransformPoint(points[ind]);
            }
        }

        /// <summary>
        /// Creates move matrix.
        /// </summary>
        /// <param name="tx">X offset.</param>
        /// <param name="ty">Y offset.</param>
        public static PdfMatrix TranslatedMatrix(double tx, double ty) {
            return new PdfMatrix(1, 0, 0, 1, tx, ty);
        }

        /// <summary>
        /// Creates rotate matrix.
        /// </summary>
        /// <param name="angle">Angle of rotation in degrees.</param>
        public static PdfMatrix RotatedMatrix(double angle) {
            var cosVal = Math.Cos((Math.PI * angle) / 180.0);
            var sinVal = Math.Sin((Math.PI * angle) / 180.0);

            return new PdfMatrix(cosVal, sinVal, -sinVal, cosVal, 0, 0);
        }

        /// <summary>
        /// Creates scale matrix.
        /// </summary>
        /// <param name="sx">The x scale coefficient.</param>
        /// <param name="sy">The y scale coefficient.</param>
        public static PdfMatrix ScaledMatrix(double sx, double sy) {
            return new PdfMatrix(sx, 0, 0, sy, 0, 0);
        }

        /// <summary>
        /// Transforms the rectangle by current matrix.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double[] TransformRectangle(double x1, double y1, double x2, double y2) {
            var res = new[] { x1, y1, x2, y2 };
            // A reversed rectangle (x1 > x2) is returned unchanged without being transformed; y
            // order is not checked.
            if (x1 > x2) {
                return res;
            }

            // All four corners are transformed because rotation or skew can make any corner the
            // extreme one; the result is their bounding box.
            var point1 = TransformPoint(x1, y1);
            var point2 = TransformPoint(x1, y2);
            var point3 = TransformPoint(x2, y2);
            var point4 = TransformPoint(x2, y1);
            res[0] = Math.Min(Math.Min(point1.X, point2.X), Math.Min(point3.X, point4.X));
            res[1] = Math.Min(Math.Min(point1.Y, point2.Y), Math.Min(point3.Y, point4.Y));
            res[2] = Math.Max(Math.Max(point1.X, point2.X), Math.Max(point3.X, point4.X));
            res[3] = Math.Max(Math.Max(point1.Y, point2.Y), Math.Max(point3.Y, point4.Y));
            return res;
        }

        internal double ComputeRotationAngle() {
            // Angle in radians of the transformed x axis; the identity matrix gives 0.
            return Math.Atan2(_m12, _m11);
        }

        internal PdfPoint ComputeScaleFactor() {
            var ptSize = new PdfPoint[1];
            var ptSize2 = new PdfPoint[1];
            // A pure rotation by the same angle is built, so dividing by its output leaves only
            // the scale part per axis.
            var rotAngle = ComputeRotationAngle() * 180.0 / Math.PI;
            var adjusted = new PdfMatrix();
            adjusted.Rotate((float)rotAngle);
            ptSize[0] = new PdfPoint(1, 1);
            adjusted.TransformVectors(ptSize);

            ptSize2[0] = new PdfPoint(1, 1);
            TransformVectors(ptSize2);

            var ret = new PdfPoint(1, 1);
            // A zero component in the rotated unit vector gives a factor of 1, which avoids
            // division by zero.
            ret.X =  ptSize[0].X == 0 ? 1 : Math.Abs(ptSize2[0].X / ptSize[0].X);
            ret.Y = ptSize[0].Y == 0 ? 1 : Math.Abs(ptSize2[0].Y / ptSize[0].Y);

            // If one axis collapses to zero, the other axis factor is used for it.
            if (ret.Y == 0) {
                ret.Y = ret.X;
            }

            if (ret.X == 0) {
                ret.X = ret.Y;
            }

            return ret;
        }

        /// <summary>
        /// Returns a scale factor of the current matrix.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PdfPoint GetScaleFactor() {
            var ptSize = new[] { new PdfPoint(1, 0) };
            TransformVectors(ptSize);

            // Length of the transformed (1, 0), which is the scale along the x axis.
            var scl1 = Math.Sqrt(ptSize[0].X * ptSize[0].X + ptSize[0].Y * ptSize[0].Y);

            // Values within 1e-7 of 1 snap to exactly 1.0 so rounding noise does not count as
            // scaling.
            if (Math.Abs(1 - scl1) < 1e-07) {
                scl1 = 1.0;
            }

            var ptSize2 = new[] { new PdfPoint(0, 1) };
            TransformVectors(ptSize2);

            var scl2 = Math.Sqrt(ptSize2[0].X * ptSize2[0].X + ptSize2[0].Y * ptSize2[0].Y);

            if (Math.Abs(1 - scl2) < 1e-07) {
                scl2 = 1.0;
            }

            return new PdfPoint(scl1, scl2);
        }

        /// <summary>
        /// Internal fields are used directly so a transform does not go through the property
        /// accessors.
        /// </summary>
        internal void TransformPointInPlace(PdfPoint point) {
            var newX = _m11 * point._x + _m21 * point._y + _tx;
            var newY = _m12 * point._x + _m22 * point._y + _ty;

            point._x = newX;
            point._y = newY;
        }
    }
}
