using System;
using System.ComponentModel;
using System.IO;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides means to reduce the byte size of JPEG and PNG images by optimizing it's data, so to speak.
	/// </summary>
	public static class ImageReduce
	{
		/// <summary>
		/// Reduces and optionally changes a JPEG from the <paramref name="inputFileName"/> and saves it as <paramref name="outputFileName"/>.
		/// </summary>
		/// <param name="imagXpress"><see cref="ImagXpress"/> instance.</param>
		/// <param name="inputFileName">Input file name containing a JPEG image.</param>
		/// <param name="outputFileName">Output file name that will contain the reduced JPEG image.</param>
		/// <param name="qualityFactor">Use this optional parameter to set the quality factor of the output image. Defaults to 22.</param>
		/// <param name="transformMode">Use this optional parameter to also change the mode of the output image. Defaults to <see cref="TransformMode.None"/>.</param>
		/// <seealso cref="ImagXpress.Result"/>
		public static void JpegReduce(ImagXpress imagXpress, string inputFileName, string outputFileName, int qualityFactor = 22, TransformMode transformMode = TransformMode.None)
		{
			// The null checks must run before ValidateNonInternetPath, which calls ToUpper on the
			// value and would fail on null.
			ValidateWorkspace(imagXpress);
			ValidateNonNullArgument("inputFileName", inputFileName);
			ValidateNonInternetPath("inputFileName", inputFileName);
			ValidateNonNullArgument("outputFileName", outputFileName);
			ValidateNonInternetPath("outputFileName", outputFileName);
			ValidateQualityFactor(qualityFactor);
			ValidateTransformMode(transformMode);

			// Read the whole input image into memory.
			var inputInfo = new System.IO.FileInfo(inputFileName);
			byte[] outputJpegData = new Byte[0];
			// The buffer is sized from FileInfo.Length. A missing file throws here, before any
			// stream is opened. The array and the int cast below both limit the input to what fits
			// in an int.
			byte[] inputJpegData = new byte[inputInfo.Length];
			using (var fs = new System.IO.FileStream(inputFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
			{
				// Read the whole file in.
				fs.Read(inputJpegData, 0, (int)inputInfo.Length);
			}
			// Reduce the image in memory.
			JpegReduce(imagXpress, inputJpegData, out outputJpegData, qualityFactor, transformMode);

			// Write out the result.
			using (var fs = new System.IO.FileStream(outputFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
			{

				// Write the whole file.
				fs.Write(outputJpegData, 0, outputJpegData.Length);
			}
		}

		/// <summary>
		/// Reduces and optionally changes a JPEG using an encoded <paramref name="inputJpegData"/> array as input and a reduced <paramref name="outputJpegData"/> array as output.
		/// Use the <see cref="ImagXpress"/> imagXpress parameter to make reference to the Library.
		/// </summary>
		/// <param name="imagXpress"><see cref="ImagXpress"/> instance.</param>
		/// <param name="inputJpegData">A byte array containing a JPEG-encoded image.</param>
		/// <param name="outputJpegData">A byte array that will be assigned the reduced JPEG image.</param>
		/// <param name="qualityFactor">Use this optional parameter to set the quality factor of the output image. Defaults to 22.</param>
		/// <param name="transformMode">Use this optional parameter to also change the mode of the output image. Defaults to <see cref="TransformMode.None"/>.</param>
		/// <seealso cref="ImagXpress.Result"/>
		/// <exception cref="ArgumentOutOfRangeException">The quality factor provided is out of range.</exception>
		/// <exception cref="InvalidEnumArgumentException">The transform mode provided is not part of the <see cref="TransformMode"/> enumeration.</exception>
		[CLSCompliant( false )]
		public static void JpegReduce(ImagXpress imagXpress, byte[] inputJpegData, out byte[] outputJpegData, int qualityFactor = 22, TransformMode transformMode = TransformMode.None)
		{
			ValidateWorkspace(imagXpress);
			ValidateNonNullArgument("inputJpegData", inputJpegData);
			ValidateQualityFactor(qualityFactor);
			ValidateTransformMode(transformMode);

			// The engine hands the reduced bytes back through OnReduced; Data is read only after
			// the call returns NoError.
			InternalReduce nativeArrayBuilder = new InternalReduce();
			// IntPtr.Zero is passed as the callback's user data, because the builder instance
			// already holds the state.
			Result result = WorkerImports.IX_ReduceJpeg(imagXpress.Worker, inputJpegData, inputJpegData.Length, qualityFactor,
				nativeArrayBuilder.OnReduced, IntPtr.Zero, transformMode);

			if (Result.NoError == result)
			{
				outputJpegData = nativeArrayBuilder.Data;
				return;
			}
			else if ( ( Result ) ( -(int)Result.ErrorInvalidColorOrder ) == result )
			{
				// The engine reports an unsupported bit depth as the negated
				// ErrorInvalidColorOrder code, so the comparison negates the enum value.
				string ErrorText = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
												"Only 8-bit grayscale and 24-bit color JPEGs are supported.");
				ErrorHandler.HandleError(imagXpress, result, ErrorText);
			}
			else 
			{
				ErrorHandler.HandleError(imagXpress, result);
			}

			// Reached only if HandleError returns without throwing; the caller then gets an empty
			// array, never null.
			outputJpegData = new byte[0];
		}

		/// <summary>
		/// Reduces a PNG from the <paramref name="inputFileName"/> and saves it as <paramref name="outputFileName"/>.
		/// </summary>
		/// <param name="imagXpress"><see cref="ImagXpress"/> instance.</param>
		/// <param name="inputFileName">Input file name containing a PNG image.</param>
		/// <param name="outputFileName">Output file name that will contain the reduced PNG image.</param>
		public static void PngReduce( ImagXpress imagXpress, string inputFileName, string outputFileName)
		{
			// The same order as the JPEG path: check the workspace first, then each path for null
			// before the URL-prefix check.
			ValidateWorkspace(imagXpress);
			ValidateNonNullArgument("inputFileName", inputFileName);
			ValidateNonInternetPath("inputFileName", inputFileName);
			ValidateNonNullArgument("outputFileName", outputFileName);
			ValidateNonInternetPath("outputFileName", outputFileName);

			// Read the whole input image into memory.
			var inputInfo = new System.IO.FileInfo(inputFileName);
			byte[] outputPngData = new Byte[0];
			byte[] inputPngData = new byte[inputInfo.Length];
			using (var fs = new System.IO.FileStream(inputFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
			{
				// Read the whole file in.
				fs.Read(inputPngData, 0, (int)inputInfo.Length);
			}
			// Reduce the image in memory.
			PngReduce(imagXpress, inputPngData, out outputPngData);

			// Write out the result.
			using (var fs = new System.IO.FileStream(outputFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
			{

				// Write the whole file.
				fs.Write(outputPngData, 0, outputPngData.Length);
			}
		}

		/// <summary>
		/// Reduces a PNG using and encoded <paramref name="inputPngData"/> array as input and a reduced <paramref name="outputPngData"/> as output.
		/// </summary>
		/// <param name="imagXpress"><see cref="ImagXpress"/> instance.</param>
		/// <param name="inputPngData">A byte array containing a PNG-encoded image.</param>
		/// <param name="outputPngData">A byte array that will be assigned the reduced PNG image.</param>
		/// <seealso cref="ImagXpress.Result"/>
		[CLSCompliant(false)]
		public static void PngReduce(ImagXpress imagXpress, byte[] inputPngData, out byte[] outputPngData)
		{
			ValidateWorkspace(imagXpress);
			ValidateNonNullArgument("inputPngData", inputPngData);

			// PNG takes no quality factor or transform mode, so only the workspace and the input
			// array are validated.
			InternalReduce nativeArrayBuilder = new InternalReduce();
			Result result = WorkerImports.IX_ReducePng(imagXpress.Worker, inputPngData, inputPngData.Length,
				nativeArrayBuilder.OnReduced, IntPtr.Zero);

			if (Result.NoError == result)
			{
				outputPngData = nativeArrayBuilder.Data;
				return;
			}
			else if (Result.ErrorInvalidColorOrder == (Result)(-(int)result))
			{
				// Here the result is negated instead of the enum value; for this code both forms
				// match the same engine return.
				string ErrorText = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
					"Only 1, 4, 8, 16, and 24-bit PNGs are supported.");
				ErrorHandler.HandleError(imagXpress, result, ErrorText);
			}
			else 
			{
				ErrorHandler.HandleError(imagXpress, result);
			}

			// Reached only if HandleError returns without throwing; the output is then empty,
			// never null.
			outputPngData = new byte[0];
		}

		/// <summary>
		/// The parameter name "imagXpress" is hard-coded to match the public methods' parameter, so
		/// the exception names the caller's argument.
		/// </summary>
		private static void ValidateWorkspace(ImagXpress workspace)
		{
			if (workspace == null)
			{
				throw new ArgumentNullException("imagXpress", string.Format(
					System.Globalization.CultureInfo.CurrentUICulture, "A valid ImagXpress component must be passed in."));
			}
		}

		private static void ValidateTransformMode(TransformMode transformMode)
		{
			// This relies on the enum order from None to ToSequentialJpeg. Adding or reordering
			// members changes which values pass.
			if (TransformMode.None > transformMode || TransformMode.ToSequentialJpeg < transformMode)
			{
				throw new InvalidEnumArgumentException( "The transform mode must be one of these acceptable values: None, ToProgressiveJpeg, ToSequentialJpeg.");
			}
		}

		private static void ValidateQualityFactor(int qualityFactor)
		{
			// The bounds are inclusive: 0 and 32 pass, while -1 and 33 throw. The public default
			// of 22 lies inside this range.
			if (0 > qualityFactor || 32 < qualityFactor)
			{
				throw new ArgumentOutOfRangeException("qualityFactor", string.Format(
					System.Globalization.CultureInfo.CurrentUICulture, "The quality factor must be a value between {0} and {1}, inclusively.", 0, 32));
			}
		}

		private static void ValidateNonInternetPath(string paramName, string paramValue)
		{
			// ToUpper makes the prefix match case-insensitive, so "Http:" and "https:" are both
			// rejected. Other schemes, such as "file:", pass.
			if (paramValue.ToUpper().StartsWith("HTTP:") || paramValue.ToUpper().StartsWith("HTTPS:"))
			{
				throw new ArgumentException(string.Format(
					System.Globalization.CultureInfo.CurrentUICulture, "HTTP URLs are not supported with this feature."), paramName);
			}

			// "sftp:" needs its own test because it does not start with "FTP:".
			if (paramValue.ToUpper().StartsWith("FTP:") || paramValue.ToUpper().StartsWith("SFTP:"))
			{
				string ftpUrlErrorString = string.Format(
					System.Globalization.CultureInfo.CurrentUICulture, "FTP URLs are not supported with this feature.");
				throw new ArgumentException(ftpUrlErrorString, paramName);
			}
		}

		private static void ValidateNonNullArgument(string paramName, object paramValue)
		{
			if (paramValue == null)
			{
				throw new ArgumentNullException(paramName);
			}
		}
	}
}
