/*
 * Turns a native Result code into a managed exception. Every HandleError overload funnels into the
 * five-argument Type version, which returns quietly for ErrorNone and throws for every other code.
 * It picks a message for the code and, for some codes, a standard .NET exception to use as the
 * inner exception. CreateATypedException then picks the outer exception class from the type of the
 * caller. The caller's own message is added after the built-in text, and append set to false
 * leaves the built-in text out.
 */
using System;
using System.Globalization;


namespace Drarivan.ImagXpressSdk
{
	#region Error Helper Class
	/// <summary>
	/// Generic class to wrap errors in to managed exceptions.
	/// </summary>
	internal class ErrorHandler
	{
		/// <summary>
		/// The private constructor stops instances from being made, so every member is reached
		/// through the type.
		/// </summary>
		private ErrorHandler()
		{
		}

		#region Static Methods
		
		#region Overloads
		/// <summary>
		/// Uses ImagXpress as the source type with no extra message, so a failure ends in the
		/// generic ImagXpressException branch of CreateATypedException.
		/// </summary>
		public static void HandleError(Result result)
		{
			ErrorHandler.HandleError(typeof(ImagXpress), result, string.Empty);
		}

		/// <summary>
		/// Only the runtime type of obj matters; it picks the exception class and is never used
		/// otherwise.
		/// </summary>
		public static void HandleError(object obj, Result result)
		{
			ErrorHandler.HandleError(obj, result, string.Empty);
		}

		public static void HandleError(Type type, Result result)
		{
			ErrorHandler.HandleError(type, result, string.Empty);
		}

		/// <summary>
		/// append defaults to true here and in the overloads below, so the built-in text for the
		/// code always comes before message.
		/// </summary>
		public static void HandleError(object obj, Result result, string message)
		{
			ErrorHandler.HandleError(obj, result, message, null, true);
		}

		public static void HandleError(Type type, Result result, string message)
		{
			ErrorHandler.HandleError(type, result, message, null, true);
		}

		public static void HandleError(object obj, Result result, string message,
			Exception innerException)
		{
			ErrorHandler.HandleError(obj, result, message, innerException, true);
		}

		public static void HandleError(Type type, Result result, string message,
			Exception innerException)
		{
			ErrorHandler.HandleError(type, result, message, innerException, true);
		}

		/// <summary>
		/// A null obj is treated as ImagXpress. A caller with no instance still gets a generic
		/// ImagXpressException instead of failing on GetType.
		/// </summary>
		public static void HandleError(object obj, Result result, string message,
			Exception innerException, bool append)
		{
			ErrorHandler.HandleError(obj == null ? typeof(ImagXpress) : obj.GetType(),
				result, message, innerException, append);
		}

		/// <summary>
		/// A caller-supplied innerException always wins over the default one built per code. With
		/// append set to false the built-in text stays empty: the thrown message is message alone,
		/// and any default inner exception is built with an empty message.
		/// </summary>
		public static void HandleError(Type type, Result result, string message,
			Exception innerException, bool append)
		{		
			//This is globalizeable
			string stMessage = string.Empty;

			// ErrorNone is the only value that returns normally. Any other code reaches the throw
			// at the end, including codes that no case names.
			if(result != Result.ErrorNone)
			{
				// Codes may arrive negated; flipping the sign makes -N and N report the same way.
				// Example: -1003 becomes 1003.
				if(result < 0)
					result = (Result)(-(int)result);

				// The 1000 offset lines codes up with the switch cases, so 1003 is looked up as 3.
				// Only the lookup uses newResult; the sign-corrected result is what goes into the
				// default message and the thrown exception.
				Result newResult = (Result)((int)result - 1000);
				
				switch(newResult)
				{
					// Reached when the code equals ErrorNone's value plus 1000, which this helper
					// reports as a failure to open the file. Its default inner IOException carries
					// 1000 as its HRESULT.
					case Result.ErrorNone:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Error opening the file.\n");
						// This is the pattern in every case that has one: a default inner
						// exception is built only when the caller passed none.
						if(innerException == null)
							innerException = new System.IO.IOException(stMessage, 1000);
						break;
					// Cases with no innerException block leave it null unless the caller supplied
					// one, so the thrown exception then has no inner exception.
					case Result.ErrorFormatUnsupported:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "File format unsupported.\n");
						break;
					// Memory-lock failures get the same OutOfMemoryException inner type as plain
					// out-of-memory, so both can be caught the same way through InnerException.
					case Result.ErrorMemLockFailed:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Failed to lock memory.\n");
						if(innerException == null)
							innerException = new OutOfMemoryException(stMessage);
						break;
					// FileLoadException derives from IOException, so code that catches IOException
					// on the inner exception still sees read errors.
					case Result.ErrorRead:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Error reading the file.\n");
						if(innerException == null)
							innerException = new System.IO.FileLoadException(stMessage); //IOException
						break;
					case Result.ErrorOutOfMemory:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Out of memory.\n");
						if(innerException == null)
							innerException = new OutOfMemoryException(stMessage);
						break;
					case Result.ErrorWrite:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Error creating the file.\n");
						// The second IOException argument is its HRESULT; write, write-to-file,
						// palette-file and file-name errors use 1005, 1006, 1011 and 1020.
						if(innerException == null)
							innerException = new System.IO.IOException(stMessage, 1005); //IOException
						break;
					case Result.ErrorWriteToFile:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Error writing to file.\n");
						if(innerException == null)
							innerException = new System.IO.IOException(stMessage, 1006); //IOException
						break;
					case Result.ErrorNoPicture:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No image available to perform operation on.\n");
						break;
					case Result.ErrorFormatUnsupported8:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "File format unsupported.\n");
						break;
					case Result.ErrorInvalidOptionSpecified:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid option specified.\n");
						if(innerException == null)
							innerException = new ArgumentException(stMessage);
						break;
					case Result.ErrorCanceled:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Operation on image canceled.\n");
						break;
					case Result.ErrorInvalidPaletteFile:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid Palette File.\n");
						if(innerException == null)
							innerException = new System.IO.IOException(stMessage, 1011);
						break;
					case Result.ErrorPaletteIndexOutOfRange:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Palette Index Out of Range.\n");
						if(innerException == null)
							innerException = new IndexOutOfRangeException(stMessage);
						break;
					case Result.ErrorClipboardPaste:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Clipboard Paste failed.\n");
						break;
					case Result.ErrorClipboardCopy:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Clipboard Copy failed.\n");
						break;
					case Result.ErrorInvalidPassword:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid PIC Password.\n");
						// A wrong password is surfaced through a CryptographicException inner
						// exception rather than an IOException.
						if(innerException == null)
							innerException = new System.Security.Cryptography.
								CryptographicException(stMessage);
						break;
					// Angle, radius, cropping and property-value errors all wrap an
					// ArgumentException, so callers can treat them as bad arguments through
					// InnerException.
					case Result.ErrorBadAngle:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Bad Angle Value.\n");
						if(innerException == null)
							innerException = new ArgumentException(stMessage);
						break;
					case Result.ErrorBadRadius:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Bad Radius Value.\n");
						if(innerException == null)
							innerException = new ArgumentException(stMessage);
						break;
					case Result.ErrorBadCroppingValues:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid Cropping Values.\n");
						if(innerException == null)
							innerException = new ArgumentException(stMessage);
						break;
					case Result.ErrorInvalidPropertyValue:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid Property Value.\n");
						if(innerException == null)
							innerException = new ArgumentException(stMessage);
						break;
					case Result.ErrorInvalidFileName:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid file name.\n");
						if(innerException == null)
							innerException = new System.IO.IOException(stMessage, 1020);
						break;
					case Result.ErrorCaptureFailed:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Capture failed.\n");
						break;
					case Result.ErrorInvalidLicense:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid License.\n");
						break;
					case Result.ErrorNoLicense:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No License.\n");
						break;
					case Result.ErrorWebIntegratorLicense:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid Web Integrator License.\n");
						break;
					case Result.ErrorUnableToLoadWatermarkImage:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Unable to load watermark image.\n");
						break;
					case Result.ErrorUnableToCrop:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Unable to crop.\n");
						break;
					case Result.ErrorNoWindow:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No window.\n");
						break;
					case Result.ErrorJpegCommentNotFound:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Jpeg comment not found.\n");
						break;
					case Result.ErrorJpegCommentFailedToAdd:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Jpeg comment failed to add.\n");
						break;
					case Result.ErrorTagNotFound:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Tag not found.\n");
						break;
					case Result.ErrorTagItemNotFound:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Tag item not found.\n");
						break;
					case Result.ErrorInvalidHandle:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid handle.\n");
						break;
					case Result.ErrorInvalidPointer:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid pointer.\n");
						break;
					case Result.ErrorInvalidAreaOrRegion:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid area or region.\n");
						break;
					case Result.ErrorInvalidImageId:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid image Id.\n");
						break;
					case Result.ErrorNoCurrentImage:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No current image.\n");
						break;
					case Result.ErrorImageAccessTimeout:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Image Access Timeout.\n");
						break;
					case Result.ErrorProcessorPhausedThreadFailedToResume :
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Processor thread failed to resume.\n");
						break;
					case Result.ErrorShutdown:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Error shutting down.\n");
						break;
					case Result.ErrorNoPictureRaw:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Operation not applicable for raw images.\n");
						break;
					case Result.ErrorInternalFailure:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internal failure.\n");
						break;
					case Result.ErrorImageAccessFailed:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Image Access Timeout.\n");
						break;
					case Result.ErrorEventResponseTimeout :
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Event response erro.\n");
						break;
					case Result.ErrorProcessorPhausedThreadFailedToCreate :
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Processor thread failed to create.\n");
						break;
					case Result.ErrorTasksPending:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Image has tasks pending.\n");
						break;
					// The internet cases build an InternetException with the case's own Result
					// value, which is the offset code, not the sign-corrected result that the
					// outer exception carries.
					case Result.ErrorLoadLibraryFailForWinInet:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Failed to load WinInet library.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorLoadLibraryFailForWinInet , stMessage);
						break;
					case Result.ErrorFtp:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Ftp error.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorFtp , stMessage);
						break;
					case Result.ErrorInternetInValidCA:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internet Invalid CA.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorInternetInValidCA , stMessage);
						break;
					case Result.ErrorInternetPostIsNonSecure:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internet post is non-secure.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorInternetPostIsNonSecure , stMessage);
						break;
					case Result.ErrorInternetSecurityCertificateCNInvalid:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internet security certificate CN is invalid.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorInternetSecurityCertificateCNInvalid , stMessage);
						break;
					case Result.ErrorInternetSecurityCertificateDateInvalid:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internet security certificate date is invalid.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorInternetSecurityCertificateDateInvalid , stMessage);
						break;
					case Result.ErrorInternetHttpToHttpsOnRedirect:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Internet HTTP to HTTPS On redirect.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.ErrorInternetHttpToHttpsOnRedirect , stMessage);
						break;
					case Result.InternetHTTPNoConnection:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No Internet HTTP Connection.\n");
						if(innerException == null)
							innerException = new 
								InternetException(Result.InternetHTTPNoConnection , stMessage);
						break;
					// The ICM cases do the same with IcmException, passing the offset case value.
					case Result.ErrorInvalidIcmProfile:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid ICM Profile.\n");
						if(innerException == null)
							innerException = new 
								IcmException(Result.ErrorInvalidIcmProfile , stMessage);
						break;
					case Result.ErrorMissingOrBadCmykProfile:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Missing or Bad CMYK Profile.\n");
						if(innerException == null)
							innerException = new 
								IcmException(Result.ErrorMissingOrBadCmykProfile , stMessage);
						break;
					case Result.ErrorIcmNotEnabled:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "ICM not enabled.\n");
						if(innerException == null)
							innerException =  new 
								IcmException(Result.ErrorIcmNotEnabled , stMessage);
						break;
					case Result.ErrorNoResources:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "No resources.\n");
						break;
					case Result.ErrorPrintNotSupported:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Print not supported.\n");
						break;
					case Result.ErrorPrintOutOfRange:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Print out of range.\n");
						break;
					case Result.ErrorAddingTagFailed:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Adding a tag Failed.\n");
						break;
					// The literal contains no format placeholders, so String.Format returns the
					// joined text unchanged.
					case Result.ErrorFormatUnsupportedPdf :
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "PDF Format Unsupported, " + "Note: PDF support is deprecated in ImagXpress, please use PDF Xpress instead for PDF support.\n");
						break;
					case Result.ErrorInvalidBitDepth:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid Bit Depth.\n");
						break;
					case Result.ErrorAnnotationNone:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Unable to retrieve annotations.\n");
						break;
					case Result.ErrorNoPictureVirtual:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Operation not applicable for virtual images.\n");
						break;
					case Result.ErrorNoCadObject:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Operation not valid unless CadFileOpen is first called.\n");
						break;
					case Result.ErrorUnableToModifyTags:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Unable to modify a tag or tags.\n");
						break;
					case Result.ErrorUnableToCreateThumbnail:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Unable to create the thumbnail because either it is too large or an unsupported bit depth.\n");
						break;
					case Result.ErrorInvalidPageNumber:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid page number or number of pages\n");
						break;
					case Result.ErrorInvalidRawFileData:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Invalid raw image data, please check the LoadOptions.Raw properties.\n");
						break;
					case Result.ErrorUnableToDeskew:
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "Image cannot be deskewed\n");
						break;
					// Unknown codes are named by result.ToString() on the sign-corrected code. A
					// value with no enum member prints as its digits, for example "General
					// ImagXpress error: 1234".
					default:
						string err = result.ToString();
						if(append)
							stMessage = String.Format(CultureInfo.CurrentUICulture, "General ImagXpress error: {0}\n", err);
						break;
				}//end switch

				// The built-in text ends in a newline, so the caller's text starts on its own
				// line. With append false only the caller's text remains, and it may be empty.
				string messageToThrow = stMessage + message;
				// Nothing is returned on this path: every non-ErrorNone code throws here.
				throw CreateATypedException(type, innerException, result, messageToThrow);
			}//end if
		}//end HandleError()
		#endregion

		#region CreateATypedException()

		/// <summary>
		/// ImageX and Processor are matched by exact type with ==, so a type derived from them gets
		/// a plain ImagXpressException. The result stored in each exception is the sign-corrected
		/// code before the offset.
		/// </summary>
		private static Exception CreateATypedException(Type type, Exception innerException,
			Result result, string message)
		{
			if (type == typeof(ImageX))
				return new ImageXException(result, message, innerException);
			else if(type == typeof(Processor))
				return new ProcessorException(result, message, innerException);
			// The view is matched by name, so that errors of the image classes can be raised where
			// the Windows Forms view class cannot be loaded.
			else if(type.Namespace == typeof(ImageX).Namespace && type.Name == nameof(ImageXView))
				return new ImageXViewException(result, message, innerException);
			else
				return new ImagXpressException(result, message, innerException);
		}
		#endregion
		#endregion
	}
	#endregion
}
