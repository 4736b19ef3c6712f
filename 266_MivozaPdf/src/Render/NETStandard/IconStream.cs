/*
 * Rasterizes PDF shadings into pixel buffers: function-based, axial, radial, free-form triangle
 * mesh and lattice mesh. Each kind has overloads for int and byte strip surfaces, which hold one
 * array per row, and for single-array surfaces. The function, axial and radial renderers map every
 * device pixel back through an inverted matrix into shading space; axial and radial look their
 * colors up in a 256-entry table built first. The mesh renderers need CommandManager.QuoteOutline
 * to accept the shading before they read vertices, then hand each triangle to FillTriangle, which
 * finds edge crossings with IntersectEdge and interpolates the vertex colors. Pixels outside the
 * shading's domain or extent keep their existing content.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Rendering.Core;
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	/// <summary>
	/// Holds no instance state: every method is static and the constructor does nothing. Int
	/// surfaces receive pixels whose bytes read as 0xAARRGGBB on a little-endian machine, while
	/// byte surfaces receive R, G, B, A in that order.
	/// </summary>
	internal class IconStream
	{
		#region Constants

		/// <summary>
		/// Number of entries in the color lookup tables built by the axial and radial renderers;
		/// each entry takes four bytes, so a table is 1024 bytes. Pixel positions are scaled by 255
		/// and clamped to RESOLUTION - 1 before they index the table.
		/// </summary>
		internal const int RESOLUTION = 256;

		#endregion

		#region Constructors

		public IconStream() { }

		#endregion

		#region Methods

		/// <summary>
		/// Builds the transform that takes a device pixel back into the shading's own coordinate
		/// space, where the shading function is defined. It inverts the shading's Matrix entry (a
		/// default-constructed matrix when that entry is missing or not an array) and the device
		/// matrix separately, on new PdfMatrix objects built from them. It then multiplies the two
		/// inverses with Multiply's flag set to true.
		/// </summary>
		private static PdfMatrix GetInverseShadingMatrix(GraphicShading shading, PdfMatrix matrix)
		{
			var combinedMatrix = new PdfMatrix();

			// The Matrix entry must be an array; its first six numbers are taken in order as the
			// matrix components.
			if (shading.CosShading[PdfNames.Matrix] is PdfCosArray mtx)
			{
				combinedMatrix = new PdfMatrix(mtx.GetElementAsNumber(0), mtx.GetElementAsNumber(1), mtx.GetElementAsNumber(2), mtx.GetElementAsNumber(3), mtx.GetElementAsNumber(4), mtx.GetElementAsNumber(5));
			}

			var inverseShadingMatrix = new PdfMatrix(combinedMatrix);
			inverseShadingMatrix.Invert();

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			// Merging both inverses here lets callers map device coordinates into shading space
			// with one TransformPoint call per pixel.
			inverseMatrix.Multiply(inverseShadingMatrix, true);

			return inverseMatrix;
		}

		/// <summary>
		/// Finds where the horizontal scanline crosses the edge from (vertexX1, vertexY1) to
		/// (vertexX2, vertexY2) and writes that x into currentX. It returns false when the edge is
		/// horizontal or the scanline lies outside the edge's y range. The range test is inclusive
		/// at both ends, so a scanline through a shared vertex counts on both edges that meet
		/// there. Example: the edge (0,0) to (10,20) and scanline 5 give currentX = 0 + 10 * 5 / 20
		/// = 2.5.
		/// </summary>
		private static bool IntersectEdge(int currentScanLine, double vertexX1, double vertexY1, double vertexX2, double vertexY2, ref double currentX)
		{
			// Rejecting horizontal edges also keeps the division by vertexY2 - vertexY1 below from
			// dividing by zero.
			if (vertexY2 == vertexY1)
			{
				return false;
			}

			// The endpoints may arrive in either order, so the y range is tested against whichever
			// endpoint is lower.
			if (vertexY2 < vertexY1)
			{
				if (currentScanLine < vertexY2 || currentScanLine > vertexY1)
				{
					return false;
				}
			}
			else
			{
				if (currentScanLine < vertexY1 || currentScanLine > vertexY2)
				{
					return false;
				}
			}

			// Linear interpolation along the edge. currentX is written only on this path and stays
			// untouched whenever the method returns false.
			currentX = vertexX1 + ((vertexX2 - vertexX1) * (currentScanLine - vertexY1) / (vertexY2 - vertexY1));
			return true;
		}

		/// <summary>
		/// Evaluates the shading function at every pixel of a strip surface whose rows are separate
		/// int arrays. The top-left corner (x, y) of each pixel is mapped through the inverse
		/// matrix into shading space. If it lands inside the Domain rectangle, both coordinates go
		/// to CalculateColor, the result is converted to RGB and packed with alpha into one int.
		/// The function runs once per visible pixel, unlike the table-driven axial and radial
		/// renderers.
		/// </summary>
		internal static void RenderFunctionShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
		{
			PdfMatrix inverseMatrix = GetInverseShadingMatrix(shading, matrix);
			if (inverseMatrix == null)
			{
				return;
			}

			// Domain lists xMin, xMax, yMin and yMax. A Domain array with fewer than four entries
			// cancels the draw, while a missing Domain falls back to the unit square [0,1] x
			// [0,1].
			PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
			if (domain != null && domain.Length < 4)
			{
				return;
			}

			double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
			double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
			double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
			double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;

			// The loops cover the whole surface, not only the area the shading maps to, so the
			// cost grows with width * height.
			int width = surface.Width;
			int height = surface.Height;

			double[] functionInput = new double[2];
			double[] outputColor;

			// ConvertToRgb fills the first three slots of color; color[3] is set to alpha once,
			// before the loop.
			byte[] color = new byte[4];
			color[3] = (byte)alpha;

			var bitmap = surface.Bitmap;

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					// The point is transformed as floats, so the domain comparison works at float
					// precision.
					inverseMatrix.TransformPoint(ref xf, ref yf);

					if (xf >= xMin && xf <= xMax && yf >= yMin && yf <= yMax)
					{
						functionInput[0] = xf;
						functionInput[1] = yf;

						outputColor = shading.CalculateColor(functionInput);

						shading.ColorSpace.ConvertToRgb(outputColor, 0, color, 0);

						// Packs the pixel as 0xAARRGGBB: alpha 255 with RGB (10, 20, 30) gives the
						// bytes FF 0A 14 1E from high to low.
						bitmap[y][x] = (alpha << 24) + (color[0] << 16) + (color[1] << 8) + color[2];
					}
				}
			}
		}

		/// <summary>
		/// Same per-pixel evaluation as the int strip overload, but each row is a byte array with
		/// four bytes per pixel, so pixel x starts at byte x * 4.
		/// </summary>
		internal static void RenderFunctionShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
		{
			PdfMatrix inverseMatrix = GetInverseShadingMatrix(shading, matrix);
			if (inverseMatrix == null)
			{
				return;
			}

			PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
			if (domain != null && domain.Length < 4)
			{
				return;
			}

			double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
			double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
			double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
			double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;

			int width = surface.Width;
			int height = surface.Height;

			double[] functionInput = new double[2];
			double[] outputColor;

			byte[] color = new byte[4];
			color[3] = (byte)alpha;

			var bitmap = surface.Bitmap;

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					inverseMatrix.TransformPoint(ref xf, ref yf);

					if (xf >= xMin && xf <= xMax && yf >= yMin && yf <= yMax)
					{
						functionInput[0] = xf;
						functionInput[1] = yf;

						outputColor = shading.CalculateColor(functionInput);

						shading.ColorSpace.ConvertToRgb(outputColor, 0, color, 0);

						// Copies the RGB bytes and the preset alpha byte into the row in R, G, B,
						// A order.
						Buffer.BlockCopy(color, 0, bitmap[y], x * 4, 4);
					}
				}
			}
		}

		/// <summary>
		/// Draws an axial gradient along the line from (x0, y0) to (x1, y1) given by Coords onto an
		/// int strip surface. It first samples the shading function 256 times across Domain to
		/// build a lookup table of ready-to-copy pixels. For every device pixel it then projects
		/// the shading-space point onto the axis to get a table index. Indexes before the start or
		/// past the end are clamped to the first or last entry, or leave the pixel untouched,
		/// depending on the Extend flags.
		/// </summary>
		internal static void RenderAxialShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
		{
			// Coords needs at least four numbers; a shorter array, or a value that is not an
			// array, draws nothing.
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 4)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double x1 = coords.GetElementAsNumber(2);
			double y1 = coords.GetElementAsNumber(3);

			double domainStart = 0;
			double domainEnd = 1;

			// Domain sets the parameter range the table samples; with fewer than two entries the
			// default 0 to 1 is kept.
			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			int width = surface.Width;
			int height = surface.Height;

			// length is the squared length of the axis, the divisor that turns a dot product into
			// a position from 0 to 1. For Coords (0, 0, 100, 0), length is 10000.
			double xLenght = x1 - x0;
			double yLenght = y1 - y0;
			double length = (xLenght * xLenght) + (yLenght * yLenght);

			// Only the device matrix is inverted here; the axial math works directly in the
			// coordinate space of Coords.
			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();


			var bitmap = surface.Bitmap;

			// The table writes colorValues[0] to byte 2 and colorValues[2] to byte 0 of each
			// entry. As a result, an entry copied into an int row reads as 0xAARRGGBB on a
			// little-endian machine.
			int alphaIndex = 3;
			int blueIndex = 2;
			int greenIndex = 1;
			int redIndex = 0;

			double[] functionInput = new double[1];
			double[] outputColor;

			byte[] array = new byte[RESOLUTION * 4];
			byte[] colorValues = new byte[3];

			for (int i = 0; i < RESOLUTION; i++)
			{
				// Entry i samples domainStart + (domainEnd - domainStart) * i / 256. For Domain
				// [0, 1], entry 128 samples 0.5 and the last entry samples 255/256, not 1.
				functionInput[0] = ((domainEnd - domainStart) * i / 256) + domainStart;
				outputColor = shading.CalculateColor(functionInput);
				shading.ColorSpace.ConvertToRgb(outputColor, 0, colorValues, 0);
				array[(4 * i) + alphaIndex] = (byte)alpha;
				array[(4 * i) + blueIndex] = colorValues[0];
				array[(4 * i) + greenIndex] = colorValues[1];
				array[(4 * i) + redIndex] = colorValues[2];
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					inverseMatrix.TransformPoint(ref xf, ref yf);

					// Projects the point onto the axis: ((p - p0) · (p1 - p0)) / |p1 - p0|² is 0
					// at the start point and 1 at the end, and it is then scaled by 255 and
					// truncated toward zero. For Coords (0, 0, 100, 0), x = 50 gives 127.5, which
					// becomes index 127. x = -0.2 gives -0.51, which truncates to 0 without
					// needing Extend.
					int valueIndex = (int)((((xf - x0) * xLenght) + ((yf - y0) * yLenght)) / length * 255);

					// A point before the start takes the first color only when Extend[0] is set;
					// otherwise the pixel keeps its existing content.
					if (valueIndex < 0)
					{
						if (!shading.Extend[0])
						{
							continue;
						}

						valueIndex = 0;
					}
					else
					if (valueIndex >= RESOLUTION)
					{
						// A point past the end takes the last entry, index 255, only when
						// Extend[1] is set.
						if (!shading.Extend[1])
						{
							continue;
						}

						valueIndex = RESOLUTION - 1;
					}

					// Buffer.BlockCopy counts bytes even though the row is an int array, so byte
					// offset x * 4 lands on pixel x.
					Buffer.BlockCopy(array, valueIndex * 4, bitmap[y], x * 4, 4);
				}
			}
		}

		/// <summary>
		/// Axial gradient for a byte strip surface. The math matches the int strip overload; only
		/// the byte order of the table entries differs.
		/// </summary>
		internal static void RenderAxialShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
		{
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 4)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double x1 = coords.GetElementAsNumber(2);
			double y1 = coords.GetElementAsNumber(3);

			double domainStart = 0;
			double domainEnd = 1;

			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			int width = surface.Width;
			int height = surface.Height;

			double xLenght = x1 - x0;
			double yLenght = y1 - y0;
			double length = (xLenght * xLenght) + (yLenght * yLenght);

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			var bitmap = surface.Bitmap;

			// Entries are stored R, G, B, A, so every copied entry lands in the byte row in that
			// order.
			int alphaIndex = 3;
			int blueIndex = 2;
			int greenIndex = 1;
			int redIndex = 0;


			double[] functionInput = new double[1];
			double[] outputColor;

			byte[] array = new byte[RESOLUTION * 4];
			byte[] colorValues = new byte[3];

			for (int i = 0; i < RESOLUTION; i++)
			{
				functionInput[0] = ((domainEnd - domainStart) * i / 256) + domainStart;
				outputColor = shading.CalculateColor(functionInput);
				shading.ColorSpace.ConvertToRgb(outputColor, 0, colorValues, 0);
				array[(4 * i) + alphaIndex] = (byte)alpha;
				array[(4 * i) + redIndex] = colorValues[0];
				array[(4 * i) + greenIndex] = colorValues[1];
				array[(4 * i) + blueIndex] = colorValues[2];
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					inverseMatrix.TransformPoint(ref xf, ref yf);

					int valueIndex = (int)((((xf - x0) * xLenght) + ((yf - y0) * yLenght)) / length * 255);

					if (valueIndex < 0)
					{
						if (!shading.Extend[0])
						{
							continue;
						}

						valueIndex = 0;
					}
					else
					if (valueIndex >= RESOLUTION)
					{
						if (!shading.Extend[1])
						{
							continue;
						}

						valueIndex = RESOLUTION - 1;
					}

					Buffer.BlockCopy(array, valueIndex * 4, bitmap[y], x * 4, 4);
				}
			}
		}

		/// <summary>
		/// Draws a radial gradient between the start circle (x0, y0, r0) and the end circle (x1,
		/// y1, r1) from Coords. For each pixel it solves for the parameter t of the circle that
		/// passes through the point, whose center is c0 + t(c1 - c0) and whose radius is r0 + t(r1
		/// - r0). It picks one root and indexes a 256-entry color table like the axial renderer's.
		/// Pixels with no valid circle, or with t outside 0 to 1 and no matching Extend flag, stay
		/// unchanged.
		/// </summary>
		internal static void RenderRadialShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
		{
			// Coords needs six numbers: the center and radius of each circle.
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 6)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double r0 = coords.GetElementAsNumber(2);
			double x1 = coords.GetElementAsNumber(3);
			double y1 = coords.GetElementAsNumber(4);
			double r1 = coords.GetElementAsNumber(5);

			double domainStart = 0;
			double domainEnd = 1;

			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			// r is the leading coefficient of the quadratic, |c1 - c0|² - (r1 - r0)². It is zero
			// when the center distance equals the radius difference, which makes the equation
			// linear. For concentric circles with r0 = 0 and r1 = 100 it is -10000.
			double xLength = x1 - x0;
			double yLength = y1 - y0;
			double r = (xLength * xLength) + (yLength * yLength) - ((r1 - r0) * (r1 - r0));

			int width = surface.Width;
			int height = surface.Height;

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			// Becomes true when the start circle is larger and wholly contains the end circle; the
			// test uses the center distance truncated to an int. For r0 = 100, r1 = 20 and centers
			// 30 apart, 30 < 80 sets it, and the smaller root is then preferred below.
			bool isOuterCircleSmall = false;

			if (r0 > r1)
			{
				if (((int)Math.Sqrt(((x0 - x1) * (x0 - x1)) + ((y0 - y1) * (y0 - y1)))) < r0 - r1)
				{
					isOuterCircleSmall = true;
				}
			}

			var bitmap = surface.Bitmap;

			// Table bytes are laid out B, G, R, A, so an entry copied into an int row reads as
			// 0xAARRGGBB on a little-endian machine.
			int alphaIndex = 3;
			int blueIndex = 0;
			int greenIndex = 1;
			int redIndex = 2;

			double[] functionInputs = new double[1];
			double[] functionOutput;

			byte[] array = new byte[RESOLUTION * 4];
			byte[] colorValues = new byte[3];

			for (int i = 0; i < RESOLUTION; i++)
			{
				functionInputs[0] = ((domainEnd - domainStart) * i / 256) + domainStart;
				functionOutput = shading.CalculateColor(functionInputs);
				shading.ColorSpace.ConvertToRgb(functionOutput, 0, colorValues, 0);
				array[(4 * i) + alphaIndex] = (byte)alpha;
				array[(4 * i) + redIndex] = colorValues[0];
				array[(4 * i) + greenIndex] = colorValues[1];
				array[(4 * i) + blueIndex] = colorValues[2];
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					inverseMatrix.TransformPoint(ref xf, ref yf);

					double t;

					double dx = xf - x0;
					double dy = yf - y0;

					// Let d = p - c0, D = c1 - c0 and dr = r1 - r0. Expanding |d - tD|² = (r0 +
					// t·dr)² gives r·t² + c·t + q = 0, where c = -2(d·D + r0·dr) and q = |d|² -
					// r0².
					double c = -2 * ((dx * xLength) + (dy * yLength) + (r0 * (r1 - r0)));
					double q = (dx * dx) + (dy * dy) - (r0 * r0);

					// With a zero leading coefficient, only the linear equation c·t + q = 0 is
					// left to solve.
					if (r == 0)
					{
						t = -q / c;
					}
					else
					{
						// A negative discriminant means no circle of the family passes through the
						// point, so the pixel is skipped.
						double discriminant = (c * c) - (4 * r * q);

						if (discriminant < 0)
						{
							continue;
						}

						double dta = Math.Sqrt(discriminant);

						double t0;
						double t1;
						// The formulas swap when r is negative, because dividing by a negative 2r
						// reverses the order, so t1 is always the larger root. Example for
						// concentric circles r0 = 0, r1 = 100 and the point (50, 0): c = 0, q =
						// 2500, the discriminant is 1e8 and dta is 10000, which gives t0 = -0.5
						// and t1 = 0.5.
						if (r > 0)
						{
							t0 = (-c - dta) / (2 * r);
							t1 = (-c + dta) / (2 * r);
						}
						else
						{
							t0 = (-c + dta) / (2 * r);
							t1 = (-c - dta) / (2 * r);
						}

						// Normally the larger t wins, so the circle reached latest along t is the
						// one drawn. t0 is used instead only when t1 lies past the end and
						// Extend[1] is off. When the start circle contains the end circle the
						// preference flips: t0 is used unless it lies before the start and
						// Extend[0] is off.
						if (isOuterCircleSmall)
						{
							if (t0 < 0 && !shading.Extend[0])
							{
								t = t1;
							}
							else
							{
								t = t0;
							}
						}
						else
						{
							if (t1 > 1 && !shading.Extend[1])
							{
								t = t0;
							}
							else
							{
								t = t1;
							}
						}

						// A negative radius at the chosen t describes no circle, so the pixel is
						// skipped. This check runs only in the quadratic branch.
						if (r0 + (t * (r1 - r0)) < 0)
						{
							continue;
						}
					}

					// Continuing the concentric example, t = 0.5 gives index 127, the entry
					// sampled at the middle of Domain.
					int valueIndex = (int)(t * 255);

					// An index below 0, or at least RESOLUTION, is clamped only when the matching
					// Extend flag is set; without it the pixel keeps its content.
					if (valueIndex < 0)
					{
						if (!shading.Extend[0])
						{
							continue;
						}

						valueIndex = 0;
					}

					if (valueIndex >= RESOLUTION)
					{
						if (!shading.Extend[1])
						{
							continue;
						}

						valueIndex = RESOLUTION - 1;
					}

					// Byte offset x * 4 selects pixel x in the int row.
					Buffer.BlockCopy(array, valueIndex * 4, bitmap[y], x * 4, 4);
				}
			}
		}

		/// <summary>
		/// Radial gradient for a byte strip surface. It repeats the root solving and selection of
		/// the int overload and differs only in storing table entries as R, G, B, A.
		/// </summary>
		internal static void RenderRadialShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
		{
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 6)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double r0 = coords.GetElementAsNumber(2);
			double x1 = coords.GetElementAsNumber(3);
			double y1 = coords.GetElementAsNumber(4);
			double r1 = coords.GetElementAsNumber(5);

			double domainStart = 0;
			double domainEnd = 1;

			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			double xLength = x1 - x0;
			double yLength = y1 - y0;
			double r = (xLength * xLength) + (yLength * yLength) - ((r1 - r0) * (r1 - r0));

			int width = surface.Width;
			int height = surface.Height;

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			bool isOuterCircleSmall = false;

			if (r0 > r1)
			{
				if (((int)Math.Sqrt(((x0 - x1) * (x0 - x1)) + ((y0 - y1) * (y0 - y1)))) < r0 - r1)
				{
					isOuterCircleSmall = true;
				}
			}

			var bitmap = surface.Bitmap;

			int alphaIndex = 3;
			int blueIndex = 2;
			int greenIndex = 1;
			int redIndex = 0;

			double[] functionInputs = new double[1];
			double[] functionOutput;

			byte[] array = new byte[RESOLUTION * 4];
			byte[] colorValues = new byte[3];

			for (int i = 0; i < RESOLUTION; i++)
			{
				functionInputs[0] = ((domainEnd - domainStart) * i / 256) + domainStart;
				functionOutput = shading.CalculateColor(functionInputs);
				shading.ColorSpace.ConvertToRgb(functionOutput, 0, colorValues, 0);
				array[(4 * i) + alphaIndex] = (byte)alpha;
				array[(4 * i) + redIndex] = colorValues[0];
				array[(4 * i) + greenIndex] = colorValues[1];
				array[(4 * i) + blueIndex] = colorValues[2];
			}

			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var xf = (float)x;
					var yf = (float)y;
					inverseMatrix.TransformPoint(ref xf, ref yf);

					double t;

					double dx = xf - x0;
					double dy = yf - y0;

					double c = -2 * ((dx * xLength) + (dy * yLength) + (r0 * (r1 - r0)));
					double q = (dx * dx) + (dy * dy) - (r0 * r0);

					if (r == 0)
					{
						t = -q / c;
					}
					else
					{
						double discriminant = (c * c) - (4 * r * q);

						if (discriminant < 0)
						{
							continue;
						}

						double dta = Math.Sqrt(discriminant);

						double t0;
						double t1;
						if (r > 0)
						{
							t0 = (-c - dta) / (2 * r);
							t1 = (-c + dta) / (2 * r);
						}
						else
						{
							t0 = (-c + dta) / (2 * r);
							t1 = (-c - dta) / (2 * r);
						}

						// Example where the start circle contains the end: r0 = 100 and r1 = 20,
						// both centered at the origin, with the point (60, 0). Then r = -6400, c =
						// 16000, q = -6400 and dta = 9600, so t0 = 0.5 and t1 = 2. Choosing t0
						// gives radius 60, which passes through the point. t1 would give radius
						// -60.
						if (isOuterCircleSmall)
						{
							if (t0 < 0 && !shading.Extend[0])
							{
								t = t1;
							}
							else
							{
								t = t0;
							}
						}
						else
						{
							if (t1 > 1 && !shading.Extend[1])
							{
								t = t0;
							}
							else
							{
								t = t1;
							}
						}

						if (r0 + (t * (r1 - r0)) < 0)
						{
							continue;
						}
					}

					int valueIndex = (int)(t * 255);

					if (valueIndex < 0)
					{
						if (!shading.Extend[0])
						{
							continue;
						}

						valueIndex = 0;
					}

					if (valueIndex >= RESOLUTION)
					{
						if (!shading.Extend[1])
						{
							continue;
						}

						valueIndex = RESOLUTION - 1;
					}

					Buffer.BlockCopy(array, valueIndex * 4, bitmap[y], x * 4, 4);
				}
			}
		}


		/// <summary>
		/// Draws a free-form triangle mesh onto an int strip surface. Once QuoteOutline accepts the
		/// shading, it repeatedly reads one vertex with ChangeBookmark, passing the device matrix,
		/// and fills the triangle that vertex forms with earlier ones. It stops when CloneDevice
		/// reports true. The int returned with each vertex decides which earlier vertices it joins.
		/// </summary>
		internal static void RenderFreeFormShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
		{
			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			// The three slots hold the current triangle; they start as fresh PluginProvider
			// objects, so the array never holds null.
			var vertex = new PluginProvider[3] { new PluginProvider(), new PluginProvider(), new PluginProvider() };

			while (!commandManager.CloneDevice)
			{
				// A new object is made for every vertex because slots are reassigned by reference.
				// Reading into a reused object would also change vertices the triangle still
				// holds.
				var newVertex = new PluginProvider();
				int result = commandManager.ChangeBookmark(newVertex, matrix);

				if (result == 0)
				{
					vertex[0] = newVertex;
					// Result 0 starts a new triangle: the two extra reads refill the objects
					// already in slots 1 and 2.
					for (int i = 1; i < 3; i++)
					{
						commandManager.ChangeBookmark(vertex[i], matrix);
					}
				}
				else
				{
					// Any nonzero result shares an edge with the previous triangle (A, B, C). With
					// the new vertex D, result 1 gives (B, C, D) and any other value gives (A, C,
					// D).
					if (result == 1)
					{
						vertex[0] = vertex[1];
					}

					vertex[1] = vertex[2];
					vertex[2] = newVertex;
				}

				// The triangle is filled as soon as its slots are set; FillTriangle skips one
				// whose vertices all share one y.
				FillTriangle(surface, alpha, vertex);
			}
		}

		/// <summary>
		/// Same vertex-stream walk as the int overload, filling the triangles into a byte strip
		/// surface.
		/// </summary>
		internal static void RenderFreeFormShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
		{
			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			var vertex = new PluginProvider[3] { new PluginProvider(), new PluginProvider(), new PluginProvider() };

			while (!commandManager.CloneDevice)
			{
				var newVertex = new PluginProvider();
				int result = commandManager.ChangeBookmark(newVertex, matrix);

				if (result == 0)
				{
					vertex[0] = newVertex;
					for (int i = 1; i < 3; i++)
					{
						commandManager.ChangeBookmark(vertex[i], matrix);
					}
				}
				else
				{
					if (result == 1)
					{
						vertex[0] = vertex[1];
					}

					vertex[1] = vertex[2];
					vertex[2] = newVertex;
				}

				FillTriangle(surface, alpha, vertex);
			}
		}

		/// <summary>
		/// Draws a lattice mesh, whose vertices arrive in rows of VerticesPerRow, onto an int strip
		/// surface. Each cell between two consecutive rows is split into two triangles. Two rows
		/// live in one array, and each new row is read over the older of the two. The method
		/// returns once ReduceEmulator fails to supply a row.
		/// </summary>
		internal static void RenderLatticeShading(GraphicShading shading, PdfStripRenderingSurface<int> surface, PdfMatrix matrix, int alpha)
		{
			var verticesPerRow = (int)shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
			// A cell needs at least two vertices per row, and a missing entry reads as 0 and draws
			// nothing. The upper bound keeps verticesPerRow * 2 within int range.
			if (verticesPerRow < 2 || verticesPerRow > int.MaxValue / 2)
			{
				return;
			}

			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			// The first and second halves each hold one row; which half is newer alternates on
			// every pass.
			var vertices = new PluginProvider[verticesPerRow * 2];

			for (int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = new PluginProvider();
			}

			// Reads the first row into the first half; without it no cell can be formed.
			if (!commandManager.ReduceEmulator(vertices, 0, verticesPerRow, matrix))
			{
				return;
			}

			// flag selects the half holding the row read earlier (curBase); prevBase is the other
			// half, which the next read overwrites with the newest row. With verticesPerRow = 3,
			// pass one reads row 2 into slots 3-5 while row 1 sits in 0-2. Pass two flips, so row
			// 3 overwrites slots 0-2.
			int flag = 0;
			while (true)
			{
				int curBase = flag * verticesPerRow;
				int prevBase = (1 - flag) * verticesPerRow;

				// This failed read is the loop's only exit, so drawing also ends at the first row
				// that cannot be read whole.
				if (!commandManager.ReduceEmulator(vertices, prevBase, verticesPerRow, matrix))
				{
					return;
				}

				var triangleVertices = new PluginProvider[3];

				// Cell k is filled as (older k, newer k-1, older k-1) and (older k, newer k-1,
				// newer k), splitting the quad along the diagonal from older k to newer k-1. With
				// three vertices per row, each row pair gives four triangles.
				for (int k = 1; k < verticesPerRow; k++)
				{
					triangleVertices[0] = vertices[curBase + k];
					triangleVertices[1] = vertices[prevBase + k - 1];
					triangleVertices[2] = vertices[curBase + k - 1];
					FillTriangle(surface, alpha, triangleVertices);

					// Only slot 2 changes, so the second triangle shares its diagonal with the
					// first.
					triangleVertices[2] = vertices[prevBase + k];
					FillTriangle(surface, alpha, triangleVertices);
				}

				flag = 1 - flag;
			}
		}

		/// <summary>
		/// Lattice mesh on a byte strip surface, with the same two-row buffer and cell splitting as
		/// the int overload.
		/// </summary>
		internal static void RenderLatticeShading(GraphicShading shading, PdfStripRenderingSurface<byte> surface, PdfMatrix matrix, int alpha)
		{
			var verticesPerRow = (int)shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
			if (verticesPerRow < 2 || verticesPerRow > int.MaxValue / 2)
			{
				return;
			}

			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			var vertices = new PluginProvider[verticesPerRow * 2];

			for (int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = new PluginProvider();
			}

			if (!commandManager.ReduceEmulator(vertices, 0, verticesPerRow, matrix))
			{
				return;
			}

			int flag = 0;
			while (true)
			{
				int curBase = flag * verticesPerRow;
				int prevBase = (1 - flag) * verticesPerRow;

				if (!commandManager.ReduceEmulator(vertices, prevBase, verticesPerRow, matrix))
				{
					return;
				}

				var triangleVertices = new PluginProvider[3];

				for (int k = 1; k < verticesPerRow; k++)
				{
					triangleVertices[0] = vertices[curBase + k];
					triangleVertices[1] = vertices[prevBase + k - 1];
					triangleVertices[2] = vertices[curBase + k - 1];
					FillTriangle(surface, alpha, triangleVertices);

					triangleVertices[2] = vertices[prevBase + k];
					FillTriangle(surface, alpha, triangleVertices);
				}

				flag = 1 - flag;
			}
		}

		/// <summary>
		/// Scan-converts one triangle into an int strip surface, interpolating color across it. In
		/// each PluginProvider, captionHandle is used as x and lastColor as y. filterSet,
		/// userDataCollection and line are the red, green and blue values, each scaled by 255 when
		/// written. For every scanline between the lowest and highest y, it finds the edge
		/// crossings, interpolates color at each crossing, then walks the span between them and
		/// interpolates color per pixel.
		/// </summary>
		private static void FillTriangle(PdfStripRenderingSurface<int> surface, int alpha, PluginProvider[] vertices)
		{
			double minY = vertices[0].lastColor;
			double maxY = vertices[0].lastColor;
			for (int i = 1; i < 3; i++)
			{
				if (minY > vertices[i].lastColor)
				{
					minY = vertices[i].lastColor;
				}
				if (maxY < vertices[i].lastColor)
				{
					maxY = vertices[i].lastColor;
				}
			}

			// A triangle whose vertices all share one y covers no scanline and is skipped.
			if (minY == maxY)
			{
				return;
			}

			// The scanline range widens to whole rows with floor and ceiling, then is clamped to
			// rows 0 through height - 1.
			int scanlinePos = (int)Math.Floor(minY);
			int scanlineEnd = (int)Math.Ceiling(maxY);
			if (scanlinePos < 0)
			{
				scanlinePos = 0;
			}

			int width = surface.Width;
			int height = surface.Height;

			byte[] color = new byte[4];

			// There are three slots because a scanline through a vertex can meet all three edges.
			// The span is filled only when exactly two crossings were found.
			double[] crossing = new double[3];
			double[] crossR = new double[3];
			double[] crossG = new double[3];
			double[] crossB = new double[3];

			// Bytes ordered B, G, R, A make each pixel read as 0xAARRGGBB in the int row on a
			// little-endian machine.
			int alphaIndex = 3;
			int blueIndex = 0;
			int greenIndex = 1;
			int redIndex = 2;

			var bitmap = surface.Bitmap;

			color[alphaIndex] = (byte)alpha;

			if (scanlineEnd >= height)
			{
				scanlineEnd = height - 1;
			}

			for (int scanline = scanlinePos; scanline <= scanlineEnd; scanline++)
			{
				int crossingCount = 0;

				for (int j = 0; j < 3; j++)
				{
					PluginProvider vertex1 = vertices[j];
					PluginProvider vertex2 = vertices[(j + 1) % 3];

					if (IntersectEdge(scanline, vertex1.captionHandle, vertex1.lastColor, vertex2.captionHandle, vertex2.lastColor, ref crossing[crossingCount]))
					{
						// Each crossing's color is interpolated along its edge by the same y
						// fraction used for x. The divisor is nonzero because IntersectEdge
						// already rejected horizontal edges.
						crossR[crossingCount] = vertex1.filterSet + ((vertex2.filterSet - vertex1.filterSet) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossG[crossingCount] = vertex1.userDataCollection + ((vertex2.userDataCollection - vertex1.userDataCollection) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossB[crossingCount] = vertex1.line + ((vertex2.line - vertex1.line) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossingCount++;
					}
				}

				if (crossingCount == 2)
				{
					int x0;
					int x1;
					int start;
					int end;

					// Orders the two crossings left to right, widens them to whole pixels and
					// records which crossing's color belongs at the left end.
					if (crossing[0] < crossing[1])
					{
						x0 = (int)Math.Floor(crossing[0]);
						x1 = (int)Math.Ceiling(crossing[1]);
						start = 0;
						end = 1;
					}
					else
					{
						x0 = (int)Math.Floor(crossing[1]);
						x1 = (int)Math.Ceiling(crossing[0]);
						start = 1;
						end = 0;
					}

					int xPos = x0;
					int xEnd = x1;

					// Clipping changes only the loop bounds. Colors are still measured from the
					// unclipped x0, so a span clipped at the left keeps its gradient.
					if (xPos < 0)
					{
						xPos = 0;
					}

					if (xEnd > width)
					{
						xEnd = width;
					}

					// Per-pixel color step; for a span from x0 = 10 to x1 = 20 with red going from
					// 0 to 1, rInc is 0.1.
					double rInc = (crossR[end] - crossR[start]) / (x1 - x0);
					double gInc = (crossG[end] - crossG[start]) / (x1 - x0);
					double bInc = (crossB[end] - crossB[start]) / (x1 - x0);

					double r = crossR[start] + ((xPos - x0) * rInc);
					double g = crossG[start] + ((xPos - x0) * gInc);
					double b = crossB[start] + ((xPos - x0) * bInc);

					// The color advances before each write, so pixel i gets the start color plus
					// (i - x0 + 1) steps. In the example, pixel 10 gets red 0.1 and pixel 19 gets
					// red 1.0.
					for (int i = xPos; i < xEnd; i++)
					{
						r += rInc;
						g += gInc;
						b += bInc;

						// Scales each 0-to-1 channel to a byte with rounding: 0.5 becomes 127.5 +
						// 0.5 = 128.
						color[redIndex] = (byte)((r * 255) + 0.5);
						color[greenIndex] = (byte)((g * 255) + 0.5);
						color[blueIndex] = (byte)((b * 255) + 0.5);

						Buffer.BlockCopy(color, 0, bitmap[scanline], i * 4, 4);
					}
				}
			}
		}

		/// <summary>
		/// Same scan conversion as the int strip FillTriangle, for a byte strip surface whose
		/// pixels are stored R, G, B, A.
		/// </summary>
		private static void FillTriangle(PdfStripRenderingSurface<byte> surface, int alpha, PluginProvider[] vertexList)
		{
			double minY = vertexList[0].lastColor;
			double maxY = vertexList[0].lastColor;

			for (int i = 1; i < 3; i++)
			{
				if (minY > vertexList[i].lastColor)
				{
					minY = vertexList[i].lastColor;
				}
				if (maxY < vertexList[i].lastColor)
				{
					maxY = vertexList[i].lastColor;
				}
			}

			if (minY == maxY)
			{
				return;
			}

			int scanlinePos = (int)Math.Floor(minY);
			int scanlineEnd = (int)Math.Ceiling(maxY);
			if (scanlinePos < 0)
			{
				scanlinePos = 0;
			}

			int width = surface.Width;
			int height = surface.Height;

			byte[] color = new byte[4];

			double[] crossing = new double[3];
			double[] crossR = new double[3];
			double[] crossG = new double[3];
			double[] crossB = new double[3];

			int redIndex = 0;
			int greenIndex = 1;
			int blueIndex = 2;
			int alphaIndex = 3;
			var bitmap = surface.Bitmap;

			color[alphaIndex] = (byte)alpha;

			// Clamps the last scanline to the surface's bottom row.
			if (scanlineEnd >= height)
			{
				scanlineEnd = height - 1;
			}

			for (int scanline = scanlinePos; scanline <= scanlineEnd; scanline++)
			{
				int crossingCount = 0;
				for (int j = 0; j < 3; j++)
				{
					PluginProvider vertex1 = vertexList[j];
					PluginProvider vertex2 = vertexList[(j + 1) % 3];
					if (IntersectEdge(scanline, vertex1.captionHandle, vertex1.lastColor, vertex2.captionHandle, vertex2.lastColor, ref crossing[crossingCount]))
					{
						crossR[crossingCount] = vertex1.filterSet + ((vertex2.filterSet - vertex1.filterSet) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossG[crossingCount] = vertex1.userDataCollection + ((vertex2.userDataCollection - vertex1.userDataCollection) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossB[crossingCount] = vertex1.line + ((vertex2.line - vertex1.line) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossingCount++;
					}
				}

				if (crossingCount == 2)
				{
					int x0;
					int x1;
					int start;
					int end;

					if (crossing[0] < crossing[1])
					{
						x0 = (int)Math.Floor(crossing[0]);
						x1 = (int)Math.Ceiling(crossing[1]);
						start = 0;
						end = 1;
					}
					else
					{
						x0 = (int)Math.Floor(crossing[1]);
						x1 = (int)Math.Ceiling(crossing[0]);
						start = 1;
						end = 0;
					}

					int xPos = x0;
					int xEnd = x1;

					if (xPos < 0)
					{
						xPos = 0;
					}

					if (xEnd > width)
					{
						xEnd = width;
					}

					double rInc = (crossR[end] - crossR[start]) / (x1 - x0);
					double gInc = (crossG[end] - crossG[start]) / (x1 - x0);
					double bInc = (crossB[end] - crossB[start]) / (x1 - x0);

					double r = crossR[start] + ((xPos - x0) * rInc);
					double g = crossG[start] + ((xPos - x0) * gInc);
					double b = crossB[start] + ((xPos - x0) * bInc);

					for (int i = xPos; i < xEnd; i++)
					{
						r += rInc;
						g += gInc;
						b += bInc;

						color[redIndex] = (byte)((r * 255) + 0.5);
						color[greenIndex] = (byte)((g * 255) + 0.5);
						color[blueIndex] = (byte)((b * 255) + 0.5);

						// Pixel i of the scanline starts at byte i * 4 of that row's array.
						Buffer.BlockCopy(color, 0, bitmap[scanline], i * 4, 4);
					}
				}
			}
		}

		/// <summary>
		/// Function-shading overload for a surface stored in one array, row after row, so pixel (x,
		/// y) sits at index y * width + x. It draws on PdfIntRenderingSurface and
		/// PdfByteRenderingSurface; any other surface type returns without drawing.
		/// </summary>
		internal static void RenderFunctionShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
		{
			PdfMatrix inverseMatrix = GetInverseShadingMatrix(shading, matrix);
			if (inverseMatrix == null)
			{
				return;
			}

			PdfCosArray domain = shading.CosShading[PdfNames.Domain] as PdfCosArray;
			if (domain != null && domain.Length < 4)
			{
				return;
			}

			double xMin = domain != null ? domain.GetElementAsNumber(0) : 0;
			double xMax = domain != null ? domain.GetElementAsNumber(1) : 1;
			double yMin = domain != null ? domain.GetElementAsNumber(2) : 0;
			double yMax = domain != null ? domain.GetElementAsNumber(3) : 1;

			int width = surface.Width;
			int height = surface.Height;

			double[] functionInput = new double[2];
			double[] outputColor;

			byte[] color = new byte[4];
			color[3] = (byte)alpha;


			// Int surfaces take one packed 0xAARRGGBB value per pixel.
			if (surface is PdfIntRenderingSurface same)
			{
				var bitmap = same.Bitmap;

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						var xf = (float)x;
						var yf = (float)y;
						inverseMatrix.TransformPoint(ref xf, ref yf);

						if (xf >= xMin && xf <= xMax && yf >= yMin && yf <= yMax)
						{
							functionInput[0] = xf;
							functionInput[1] = yf;

							outputColor = shading.CalculateColor(functionInput);

							shading.ColorSpace.ConvertToRgb(outputColor, 0, color, 0);

							bitmap[(y * width) + x] = (alpha << 24) + (color[0] << 16) + (color[1] << 8) + color[2];
						}
					}
				}

				return;
			}

			// Byte surfaces take four bytes per pixel, so the byte offset is four times the pixel
			// index; for width 100, pixel (3, 2) starts at byte 812.
			if (surface is PdfByteRenderingSurface opposite)
			{
				var bitmap = opposite.Bitmap;

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						var xf = (float)x;
						var yf = (float)y;
						inverseMatrix.TransformPoint(ref xf, ref yf);

						if (xf >= xMin && xf <= xMax && yf >= yMin && yf <= yMax)
						{
							functionInput[0] = xf;
							functionInput[1] = yf;

							outputColor = shading.CalculateColor(functionInput);

							shading.ColorSpace.ConvertToRgb(outputColor, 0, color, 0);

							Buffer.BlockCopy(color, 0, bitmap, ((y * width) + x) * 4, 4);
						}
					}
				}
			}
		}

		/// <summary>
		/// Axial overload for single-array surfaces. It picks the array and the byte order from the
		/// surface type, then runs the same table build and projection as the strip overloads.
		/// </summary>
		internal static void RenderAxialShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
		{
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 4)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double x1 = coords.GetElementAsNumber(2);
			double y1 = coords.GetElementAsNumber(3);

			double domainStart = 0;
			double domainEnd = 1;

			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			int width = surface.Width;
			int height = surface.Height;

			double xLenght = x1 - x0;
			double yLenght = y1 - y0;
			double length = (xLenght * xLenght) + (yLenght * yLenght);

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			// bitmap stays null for other surface types, and the whole drawing below is then
			// skipped.
			Array bitmap = null;

			int alphaIndex = 0;
			int blueIndex = 0;
			int greenIndex = 0;
			int redIndex = 0;

			// Int surfaces get entries ordered B, G, R, A, and byte surfaces get R, G, B, A.
			if (surface is PdfIntRenderingSurface same)
			{
				bitmap = same.Bitmap;
				alphaIndex = 3;
				blueIndex = 0;
				greenIndex = 1;
				redIndex = 2;
			}
			else if (surface is PdfByteRenderingSurface opposite)
			{
				redIndex = 0;
				greenIndex = 1;
				blueIndex = 2;
				alphaIndex = 3;
				bitmap = opposite.Bitmap;
			}

			if (bitmap != null)
			{
				double[] functionInput = new double[1];
				double[] outputColor;

				byte[] array = new byte[RESOLUTION * 4];
				byte[] colorValues = new byte[3];

				for (int i = 0; i < RESOLUTION; i++)
				{
					// Same sampling as the strip overloads: 256 steps of (domainEnd - domainStart)
					// / 256, starting at domainStart.
					functionInput[0] = ((domainEnd - domainStart) * i / 256) + domainStart;

					outputColor = shading.CalculateColor(functionInput);

					shading.ColorSpace.ConvertToRgb(outputColor, 0, colorValues, 0);
					array[(4 * i) + alphaIndex] = (byte)alpha;
					array[(4 * i) + redIndex] = colorValues[0];
					array[(4 * i) + greenIndex] = colorValues[1];
					array[(4 * i) + blueIndex] = colorValues[2];
				}

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						var xf = (float)x;
						var yf = (float)y;
						inverseMatrix.TransformPoint(ref xf, ref yf);

						int valueIndex = (int)((((xf - x0) * xLenght) + ((yf - y0) * yLenght)) / length * 255);

						if (valueIndex < 0)
						{
							if (!shading.Extend[0])
							{
								continue;
							}

							valueIndex = 0;
						}
						else
						if (valueIndex >= RESOLUTION)
						{
							if (!shading.Extend[1])
							{
								continue;
							}

							valueIndex = RESOLUTION - 1;
						}

						// Row-major byte offset of pixel (x, y). Buffer.BlockCopy serves both int
						// and byte arrays because it counts bytes.
						Buffer.BlockCopy(array, valueIndex * 4, bitmap, ((y * width) + x) * 4, 4);
					}
				}
			}
		}

		/// <summary>
		/// Radial overload for single-array surfaces. It combines the root solving of the strip
		/// overloads with the flat indexing and type-based byte order of the flat axial overload.
		/// </summary>
		internal static void RenderRadialShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
		{
			if (!(shading.CosShading[PdfNames.Coords] is PdfCosArray coords) || coords.Length < 6)
			{
				return;
			}

			double x0 = coords.GetElementAsNumber(0);
			double y0 = coords.GetElementAsNumber(1);
			double r0 = coords.GetElementAsNumber(2);
			double x1 = coords.GetElementAsNumber(3);
			double y1 = coords.GetElementAsNumber(4);
			double r1 = coords.GetElementAsNumber(5);

			double domainStart = 0;
			double domainEnd = 1;

			if (shading.CosShading[PdfNames.Domain] is PdfCosArray domain)
			{
				if (domain.Length > 1)
				{
					domainStart = domain.GetElementAsNumber(0);
					domainEnd = domain.GetElementAsNumber(1);
				}
			}

			double xLength = x1 - x0;
			double yLength = y1 - y0;
			double r = (xLength * xLength) + (yLength * yLength) - ((r1 - r0) * (r1 - r0));

			int width = surface.Width;
			int height = surface.Height;

			var inverseMatrix = new PdfMatrix(matrix);
			inverseMatrix.Invert();

			bool isOuterCircleSmall = false;


			// Same containment test as the strip overloads, made before the surface type is known.
			if (r0 > r1)
			{
				if (((int)Math.Sqrt(((x0 - x1) * (x0 - x1)) + ((y0 - y1) * (y0 - y1)))) < r0 - r1)
				{
					isOuterCircleSmall = true;
				}
			}

			Array bitmap = null;

			int alphaIndex = 0;
			int blueIndex = 0;
			int greenIndex = 0;
			int redIndex = 0;

			if (surface is PdfIntRenderingSurface same)
			{
				bitmap = same.Bitmap;
				alphaIndex = 3;
				blueIndex = 0;
				greenIndex = 1;
				redIndex = 2;
			}
			else if (surface is PdfByteRenderingSurface opposite)
			{
				redIndex = 0;
				greenIndex = 1;
				blueIndex = 2;
				alphaIndex = 3;
				bitmap = opposite.Bitmap;
			}

			if (bitmap != null)
			{
				double[] functionInputs = new double[1];
				double[] functionOutput;

				byte[] array = new byte[RESOLUTION * 4];
				byte[] colorValues = new byte[3];

				for (int i = 0; i < RESOLUTION; i++)
				{
					functionInputs[0] = ((domainEnd - domainStart) * i / 256) + domainStart;
					functionOutput = shading.CalculateColor(functionInputs);
					shading.ColorSpace.ConvertToRgb(functionOutput, 0, colorValues, 0);
					array[(4 * i) + alphaIndex] = (byte)alpha;
					array[(4 * i) + redIndex] = colorValues[0];
					array[(4 * i) + greenIndex] = colorValues[1];
					array[(4 * i) + blueIndex] = colorValues[2];
				}

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						var xf = (float)x;
						var yf = (float)y;
						inverseMatrix.TransformPoint(ref xf, ref yf);

						double t;

						double dx = xf - x0;
						double dy = yf - y0;

						double c = -2 * ((dx * xLength) + (dy * yLength) + (r0 * (r1 - r0)));
						double q = (dx * dx) + (dy * dy) - (r0 * r0);

						if (r == 0)
						{
							t = -q / c;
						}
						else
						{
							double discriminant = (c * c) - (4 * r * q);

							if (discriminant < 0)
							{
								continue;
							}

							double dta = Math.Sqrt(discriminant);

							double t0;
							double t1;
							if (r > 0)
							{
								t0 = (-c - dta) / (2 * r);
								t1 = (-c + dta) / (2 * r);
							}
							else
							{
								t0 = (-c + dta) / (2 * r);
								t1 = (-c - dta) / (2 * r);
							}

							if (isOuterCircleSmall)
							{
								if (t0 < 0 && !shading.Extend[0])
								{
									t = t1;
								}
								else
								{
									t = t0;
								}
							}
							else
							{
								if (t1 > 1 && !shading.Extend[1])
								{
									t = t0;
								}
								else
								{
									t = t1;
								}
							}

							if (r0 + (t * (r1 - r0)) < 0)
							{
								continue;
							}
						}

						// The index is t * 255 truncated, so t = 1 maps to 255, the last table
						// entry.
						int valueIndex = (int)(t * 255);

						if (valueIndex < 0)
						{
							if (!shading.Extend[0])
							{
								continue;
							}

							valueIndex = 0;
						}

						if (valueIndex >= RESOLUTION)
						{
							if (!shading.Extend[1])
							{
								continue;
							}

							valueIndex = RESOLUTION - 1;
						}

						Buffer.BlockCopy(array, valueIndex * 4, bitmap, ((y * width) + x) * 4, 4);
					}
				}
			}
		}

		/// <summary>
		/// Free-form mesh overload for single-array surfaces. Vertex handling matches the strip
		/// overloads, and FillTriangle picks the byte order from the surface type.
		/// </summary>
		internal static void RenderFreeFormShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
		{
			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			var vertex = new PluginProvider[3] { new PluginProvider(), new PluginProvider(), new PluginProvider() };

			while (!commandManager.CloneDevice)
			{
				var newVertex = new PluginProvider();
				int result = commandManager.ChangeBookmark(newVertex, matrix);

				if (result == 0)
				{
					vertex[0] = newVertex;
					for (int i = 1; i < 3; i++)
					{
						commandManager.ChangeBookmark(vertex[i], matrix);
					}
				}
				else
				{
					if (result == 1)
					{
						vertex[0] = vertex[1];
					}

					vertex[1] = vertex[2];
					vertex[2] = newVertex;
				}

				FillTriangle(surface, alpha, vertex);
			}
		}

		/// <summary>
		/// Lattice mesh overload for single-array surfaces. It reuses the two-row buffer and passes
		/// each triangle to the flat FillTriangle.
		/// </summary>
		internal static void RenderLatticeShading(GraphicShading shading, PdfRenderingSurface surface, PdfMatrix matrix, int alpha)
		{
			var verticesPerRow = (int)shading.CosShading.GetKeyValueAsNumber(PdfNames.VerticesPerRow, 0);
			if (verticesPerRow < 2 || verticesPerRow > int.MaxValue / 2)
			{
				return;
			}

			var commandManager = new CommandManager();

			if (!commandManager.QuoteOutline(shading))
			{
				return;
			}

			var vertices = new PluginProvider[verticesPerRow * 2];

			for (int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = new PluginProvider();
			}

			if (!commandManager.ReduceEmulator(vertices, 0, verticesPerRow, matrix))
			{
				return;
			}

			int flag = 0;
			while (true)
			{
				int curBase = flag * verticesPerRow;
				int prevBase = (1 - flag) * verticesPerRow;

				if (!commandManager.ReduceEmulator(vertices, prevBase, verticesPerRow, matrix))
				{
					return;
				}

				var triangleVertices = new PluginProvider[3];

				for (int k = 1; k < verticesPerRow; k++)
				{
					triangleVertices[0] = vertices[curBase + k];
					triangleVertices[1] = vertices[prevBase + k - 1];
					triangleVertices[2] = vertices[curBase + k - 1];
					FillTriangle(surface, alpha, triangleVertices);

					triangleVertices[2] = vertices[prevBase + k];
					FillTriangle(surface, alpha, triangleVertices);
				}

				flag = 1 - flag;
			}
		}

		/// <summary>
		/// Flat-array version of the triangle scan converter. It picks the array and byte order
		/// from the surface type and writes pixel (i, scanline) at byte offset (scanline * width +
		/// i) * 4.
		/// </summary>
		private static void FillTriangle(PdfRenderingSurface surface, int alpha, PluginProvider[] vertices)
		{
			double minY = vertices[0].lastColor;
			double maxY = vertices[0].lastColor;
			for (int i = 1; i < 3; i++)
			{
				if (minY > vertices[i].lastColor)
				{
					minY = vertices[i].lastColor;
				}
				if (maxY < vertices[i].lastColor)
				{
					maxY = vertices[i].lastColor;
				}
			}

			if (minY == maxY)
			{
				return;
			}

			int scanlinePos = (int)Math.Floor(minY);
			int scanlineEnd = (int)Math.Ceiling(maxY);
			if (scanlinePos < 0)
			{
				scanlinePos = 0;
			}

			int width = surface.Width;

			int height = surface.Height;

			byte[] color = new byte[4];

			double[] crossing = new double[3];
			double[] crossR = new double[3];
			double[] crossG = new double[3];
			double[] crossB = new double[3];

			Array bitmap = null;

			int alphaIndex = 0;
			int blueIndex = 0;
			int greenIndex = 0;
			int redIndex = 0;

			if (surface is PdfIntRenderingSurface same)
			{
				bitmap = same.Bitmap;
				alphaIndex = 3;
				blueIndex = 0;
				greenIndex = 1;
				redIndex = 2;
			}
			else if (surface is PdfByteRenderingSurface opposite)
			{
				redIndex = 0;
				greenIndex = 1;
				blueIndex = 2;
				alphaIndex = 3;
				bitmap = opposite.Bitmap;
			}

			// Alpha is written once at its byte position for the chosen layout; only the three
			// color bytes change per pixel.
			color[alphaIndex] = (byte)alpha;

			if (scanlineEnd >= height)
			{
				scanlineEnd = height - 1;
			}

			for (int scanline = scanlinePos; scanline <= scanlineEnd; scanline++)
			{
				int crossingCount = 0;

				for (int j = 0; j < 3; j++)
				{
					PluginProvider vertex1 = vertices[j];
					PluginProvider vertex2 = vertices[(j + 1) % 3];

					if (IntersectEdge(scanline, vertex1.captionHandle, vertex1.lastColor, vertex2.captionHandle, vertex2.lastColor, ref crossing[crossingCount]))
					{
						crossR[crossingCount] = vertex1.filterSet + ((vertex2.filterSet - vertex1.filterSet) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossG[crossingCount] = vertex1.userDataCollection + ((vertex2.userDataCollection - vertex1.userDataCollection) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossB[crossingCount] = vertex1.line + ((vertex2.line - vertex1.line) * (scanline - vertex1.lastColor) / (vertex2.lastColor - vertex1.lastColor));
						crossingCount++;
					}
				}

				if (crossingCount == 2)
				{
					int x0;
					int x1;
					int start;
					int end;

					if (crossing[0] < crossing[1])
					{
						x0 = (int)Math.Floor(crossing[0]);
						x1 = (int)Math.Ceiling(crossing[1]);
						start = 0;
						end = 1;
					}
					else
					{
						x0 = (int)Math.Floor(crossing[1]);
						x1 = (int)Math.Ceiling(crossing[0]);
						start = 1;
						end = 0;
					}

					int xPos = x0;
					int xEnd = x1;

					if (xPos < 0)
					{
						xPos = 0;
					}

					if (xEnd > width)
					{
						xEnd = width;
					}

					double rInc = (crossR[end] - crossR[start]) / (x1 - x0);
					double gInc = (crossG[end] - crossG[start]) / (x1 - x0);
					double bInc = (crossB[end] - crossB[start]) / (x1 - x0);

					double r = crossR[start] + ((xPos - x0) * rInc);
					double g = crossG[start] + ((xPos - x0) * gInc);
					double b = crossB[start] + ((xPos - x0) * bInc);

					for (int i = xPos; i < xEnd; i++)
					{
						r += rInc;
						g += gInc;
						b += bInc;

						color[redIndex] = (byte)((r * 255) + 0.5);
						color[greenIndex] = (byte)((g * 255) + 0.5);
						color[blueIndex] = (byte)((b * 255) + 0.5);

						// Row-major byte offset; for width 100, the pixel at column 5 of scanline
						// 3 starts at byte 1220.
						Buffer.BlockCopy(color, 0, bitmap, ((scanline * width) + i) * 4, 4);
					}
				}
			}
		}

		#endregion
	}
}
