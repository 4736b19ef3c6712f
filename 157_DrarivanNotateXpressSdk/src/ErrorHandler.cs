/*
 * Converts numeric result codes from the native worker into typed exceptions. Callers test a
 * call's return value for nonzero and pass it in, usually as an int. The int overload casts it to
 * NotateXpressResult and delegates, and the enum overload picks an exception class, a fixed error
 * number and a message through one switch. Every branch, including default, throws, so the method
 * never returns normally.
 */
namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Translates NotateXpress result codes into exceptions.
	/// </summary>
	internal class ErrorHandler
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated; it is used through its
		/// static methods.
		/// </summary>
		private ErrorHandler()
		{
		}

		/// <summary>
		/// Throws the exception matching the given error number.
		/// </summary>
		public static void HandleNotateError(int errorNumber)
		{
			// The cast does not validate the number, so a value with no named member still goes on
			// and lands in the default branch. The not-connected getters pass
			// (int)Error_ObjectNotConnected, which casts back to that member and throws
			// ObjectNotConnectedException.
			HandleNotateError((NotateXpressResult)errorNumber);
		}

		/// <summary>
		/// Throws the exception matching the given result.
		/// </summary>
		public static void HandleNotateError(NotateXpressResult Result)
		{
			// Each named result maps to its own exception type built with a literal error number
			// and message. The numbers are written out here, not taken from the enum, so changing
			// an enum value does not change the number carried by the exception.
			switch (Result)
			{
				case NotateXpressResult.Error_UnableLoadAnnotationDll:
					throw new UnableLoadAnnotationDllException(3000, "Unable to load a required DLL");
				case NotateXpressResult.Error_InvalidHwnd:
					throw new InvalidWindowHandleException(3002, "Invalid client window handle");
				case NotateXpressResult.Error_NoCurrentLayer:
					throw new NoCurrentLayerException(3004, "No Current Layer");
				case NotateXpressResult.Error_InvalidToolException:
					throw new InvalidToolException(3005, "Invalid tool");
				case NotateXpressResult.Error_InvalidAnnotation:
					throw new InvalidAnnotationFileException(3006, "Invalid annotation file");
				case NotateXpressResult.Error_FileWrite:
					throw new FileWriteException(3008, "Error writing file");
				case NotateXpressResult.Error_FileOpen:
					throw new FileOpenException(3009, "Error opening file");
				case NotateXpressResult.Error_UnableToCreateStorage:
					throw new UnableToCreateStorageException(3010, "Unable to create storage");
				case NotateXpressResult.Error_StorageStream:
					throw new StorageStreamException(3011, "Storage stream error");
				case NotateXpressResult.Error_InvalidColorType:
					throw new InvalidColorTypeException(3012, "Invalid color type");
				case NotateXpressResult.Error_InvalidLayer:
					throw new InvalidLayerException(3013, "Invalid layer");
				case NotateXpressResult.Error_InvalidFont:
					throw new InvalidFontException(3014, "Invalid font");
				case NotateXpressResult.Error_InvalidAttribute:
					throw new InvalidAttributeException(3015, "Invalid attribute");
				case NotateXpressResult.Error_NoSelection:
					throw new NoSelectionException(3016, "No selection");
				// This file imports no namespaces, so NotSupportedException here and
				// OutOfMemoryException below resolve to SDK types taking a number and a message.
				// System's types of those names have no (int, string) constructor.
				case NotateXpressResult.Error_NotSupported:
					throw new NotSupportedException(3018, "Unsupported method");
				case NotateXpressResult.Error_Branding:
					throw new BrandingException(3019, "Error during Brand");
				case NotateXpressResult.Error_InvalidVariant:
					throw new InvalidVariantException(3023, "Invalid variant");
				case NotateXpressResult.Error_InvalidPassword:
					throw new InvalidPasswordException(3024, "Invalid password");
				case NotateXpressResult.Error_InvalidPoint:
					throw new InvalidPointException(3025, "Invalid point");
				case NotateXpressResult.Error_ItemNotFound:
					throw new ItemNotFoundException(3026, "Item not found");
				case NotateXpressResult.Error_OutOfMemory:
					throw new OutOfMemoryException(3028, "Out of memory");
				case NotateXpressResult.Error_InvalidContext:
					throw new InvalidContextException(3033, "Invalid context");
				case NotateXpressResult.Error_InvalidMode:
					throw new InvalidModeException(3034, "Invalid mode");
				case NotateXpressResult.Error_Clipboard:
					throw new ClipboardException(3035, "Clipboard error");
				case NotateXpressResult.Error_InvalidContextId:
					throw new InvalidContextIdException(3036, "Invalid context ID");
				case NotateXpressResult.Error_InvalidWangType:
					throw new InvalidWangTypeException(3037, "Invalid wang type");
				case NotateXpressResult.Error_DuplicateMenuId:
					throw new DuplicateMenuIdException(3038, "Duplicate menu ID");
				case NotateXpressResult.Error_InvalidCursorType:
					throw new InvalidCursorTypeException(3041, "Invalid cursor type");
				case NotateXpressResult.Error_InvalidTiffAnnType:
					throw new InvalidTiffAnnTypeException(3042, "Invalid TIFF annotation type");
				case NotateXpressResult.Error_BrandingSourceDib:
					throw new BrandingSourceDibException(3043, "Invalid Source DIB");
				case NotateXpressResult.Error_InvalidHatchStyle:
					throw new InvalidHatchStyleException(3044, "Invalid hatch style");
				case NotateXpressResult.Error_GroupCreation:
					throw new GroupCreationException(3045, "Error creating group");
				case NotateXpressResult.Error_InvalidGroup:
					throw new InvalidGroupException(3046, "Invalid group");
				case NotateXpressResult.Error_DuplicateItem:
					throw new DuplicateItemException(3047, "Duplicate item");
				case NotateXpressResult.Error_InvalidItem:
					throw new InvalidItemException(3048, "Invalid item");
				case NotateXpressResult.Error_InvalidErrorLevel:
					throw new InvalidErrorLevelException(3051, "Invalid error level");
				case NotateXpressResult.Error_InvalidParameter:
					throw new InvalidParameterException(3052, "Invalid parameter");
				case NotateXpressResult.Error_TmsAnnotationBadCoordinate:
					throw new TmsAnnotationBadCoordinateException(3053, "Invalid TMS annotation coordinates");
				case NotateXpressResult.Error_TmsAnnotationBadRecord:
					throw new TmsAnnotationBadRecordException(3054, "Invalid TMS annotation record");
				case NotateXpressResult.Error_TmsAnnotationBadDirection:
					throw new TmsAnnotationBadDirectionException(3055, "Invalid TMS annotation direction");
				case NotateXpressResult.Error_TmsAnnotationBadArrows:
					throw new TmsAnnotationBadArrowsException(3056, "Invalid TMS annotation arrows");
				case NotateXpressResult.Error_TmsAnnotationBadAlignment:
					throw new TmsAnnotationBadAlignmentException(3057, "Invalid TMS annotation alignment");
				case NotateXpressResult.Error_TmsAnnotationBadRedactionFlag:
					throw new TmsAnnotationBadRedactionFlagException(3058, "Invalid TMS annotation redaction flag");
				case NotateXpressResult.Error_TmsAnnotationBadColorMapFlag:
					throw new TmsAnnotationBadColorMapFlagException(3059, "Invalid TMS annotation color map");
				case NotateXpressResult.Error_TmsAnnotationBadTransparentFlag:
					throw new TmsAnnotationBadTransparentFlagException(3060, "Invalid TMS annotation transparent flag");
				case NotateXpressResult.Error_TmsAnnotationBadActivateCode:
					throw new TmsAnnotationBadActivateCodeException(3061, "Invalid TMS annotation activate code");
				case NotateXpressResult.Error_TmsAnnotationBadBorderStyle:
					throw new TmsAnnotationBadBorderStyleException(3062, "Invalid TMS annotation border style");
				case NotateXpressResult.Error_TmsAnnotationBadHeader:
					throw new TmsAnnotationBadHeaderException(3065, "Invalid TMS annotation file header");
				case NotateXpressResult.Error_TmsAnnotationBadVersion:
					throw new TmsAnnotationBadVersionException(3067, "Unsupported TMS annotation file version");
				case NotateXpressResult.Error_XmlInvalidHeader:
					throw new XmlInvalidHeaderException(3069, "Invalid XML file header");
				case NotateXpressResult.Error_XmlGeneral:
					throw new XmlGeneralException(3070, "XML general error");
				case NotateXpressResult.Error_XmlFatal:
					throw new XmlFatalException(3071, "XML fatal error");
				case NotateXpressResult.Error_XmlInvalidPageData:
					throw new XmlInvalidPageDataException(3072, "Invalid page data");
				case NotateXpressResult.Error_PageNotFound:
					throw new PageNotFoundException(3073, "Page not found");
				case NotateXpressResult.Error_FileSecurity:
					throw new FileSecurityException(3074, "Unsecure Filename Path or Extension");
				// This is the code the toolbar-default accessors raise whenever Connected is
				// false.
				case NotateXpressResult.Error_ObjectNotConnected:
					throw new ObjectNotConnectedException(3100, "Object not connected");
				case NotateXpressResult.Error_FileOneLayer:
					throw new SaveFileOneLayerException(3101, "Attempt to read/write a single layer in a file");
				// Any other value, including numbers outside the enum, becomes a general
				// NotateXpressException. Enum.ToString gives the member name when one exists and
				// the digits otherwise, so if 42 has no member the message reads "General
				// NotateXpress error  --> 42".
				default:
					string resultName = Result.ToString();
					// Casting back to int keeps the original number even when Result has no named
					// member, so catchers still see what the native side returned.
					throw new NotateXpressException((int)Result, "General NotateXpress error  --> " + resultName);
			}
		}
	}
}
