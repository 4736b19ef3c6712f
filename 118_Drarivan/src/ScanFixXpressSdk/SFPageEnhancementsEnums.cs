namespace Drarivan.ScanFixXpressSdk
{
	using System;

	/// <summary>
	/// Enhancements supported by the library.
	/// </summary>
	enum SF_Enhancements
	{
		/// <summary>
		/// These members take implicit values from 0 upward in order, so inserting a member shifts
		/// every value after it.
		/// </summary>
		AutoBinarize,
		Binarize,
		CorrectInverseText,
		CorrectNegativePage,
		Deskew,
		Despeckle,
		DetectBlankPage,
		DetectBlankRectangle,
		Dilate,
		Erode,
		Flip,
		GetRectangle,
		Miror,
		Negate,
		/// <summary>
		/// The explicit 15 leaves 14 unused after Negate, which is 13; every later member counts up
		/// from here, so PerspectiveAdjust is 37.
		/// </summary>
		RemoveBlobs = 15,
		RemoveBorder,
		RemoveCombs,
		RemoveDotShading,
		RemoveLines,
		Rescale,
		Rotate,
		Shear,
		SmoothObjects,
		SmoothZoom,
		RegisterImage,
		ImageDetergent,
		DetectColor,
		ColorDrop,
		VirtualBulb,
		AdjustContrast,
		Filter,
		AutoRotate,
		AutoCorrectInverseText,
		AutoAdjustContrast,
		AutoRemoveHolePunch,
		AutoDespeckle,
		AutoSmoothBackground,
		/// <summary>
		/// Adding a member before RemoveBlobs cannot move the values from RemoveBlobs on, but it
		/// can collide with 14 or 15.
		/// </summary>
		PerspectiveAdjust
	}

	/// <summary>
	/// Used to indicate the direction to Image Detergent to carry out removal/cleanup of the edges of the image.
	/// </summary>
	[Flags]
	public enum EnhancementDirections
	{
		/// <summary>
		/// Removal/cleanup of the left edge of the image.
		/// </summary>
		Left = 0x01,
		/// <summary>
		/// Removal/cleanup of the right edge of the image.
		/// </summary>
		Right = 0x02,
		/// <summary>
		/// Removal/cleanup of the upper edge of the image.
		/// </summary>
		Up = 0x04,
		/// <summary>
		/// Removal/cleanup of the lower edge of the image.
		/// </summary>
		Down = 0x08,
		/// <summary>
		/// Removal/cleanup of all edges of the image.
		/// </summary>
		All = 0x0f,
		// Names Core (110) uses; new members.
		Lrtb = 16,
		Lrtb_Tlbr_Rltb_Rltb = 32,
		Rltb = 64,
		Tlbr = 128,
		Tlbr_Rltb = 256,
	}

	/// <summary>
	/// Used to indicate the direction(s) used to apply a filter.
	/// </summary>
	public enum FilterDirection
	{
		/// <summary>
		/// The filter is applied horizontally across the image.
		/// </summary>
		Horizontal,
		/// <summary>
		/// The filter is applied vertically across the image.
		/// </summary>
		Vertical
	}

	/// <summary>
	/// Indicates what kind of filter to use. They are predefined.
	/// </summary>
	enum SF_FilterType
	{
		/// <summary>
		/// Values start at 1, so 0 is no valid filter type; User is 9.
		/// </summary>
		Gaussian = 1,
		Unsharp,
		Median,
		Dilate,
		Erode,
		Open,
		Close,
		Average,
		User,
		/// <summary>
		/// Gaussian3x3 restarts at 17, leaving 10 to 16 unused; SobelH3x3 ends at 23.
		/// </summary>
		Gaussian3x3 = 17,
		Gaussian5x5,
		Laplacian3x3,
		PrewittV3x3,
		PrewittH3x3,
		SobelV3x3,
		SobelH3x3
	}

	/// <summary>
	/// Indicates automatic mode the library should use when calling the Detect Color method.
	/// </summary>
	public enum AutomaticMode
	{
		/// <summary>
		/// Indicates that Detect Color should look specifically for up to three colors.
		/// </summary>
		Auto3Color,
		/// <summary>
		/// Indicates that Detect Color should look for eight or fewer colors.
		/// </summary>
		Auto8Color,
		/// <summary>
		/// Indicates that the DetectThreshold for Detect Color specifies the number of colors.
		/// </summary>
		ColorCount
	}

	/// <summary>
	/// Values start at 1, so a default ColorFindings of 0 matches no named member;
	/// PaperColorIgnored is 7.
	/// </summary>
	public enum ColorFindings
	{
		Unsaturated = 1,
		NoItems,
		FewItems,
		SmallItems,
		Saturated,
		FoundItems,
		PaperColorIgnored
	}

	/// <summary>
	/// Used to indicate the type of blur to be applied. Used with:
	/// * AutoDespeckle
	/// * Despeckle
	/// * RemoveBorder
	/// </summary>
	public enum BinarizeBlur
	{
		/// <summary>
		/// No blurring is to be applied.
		/// </summary>
		NoBlur,
		/// <summary>
		/// Gaussian blurring is to be applied.
		/// </summary>
		GaussianBlur,
		/// <summary>
		/// A smarter blurring mechanism is to be applied.
		/// </summary>
		SmartBlur
	}


	/// <summary>
	/// Used to enable or disable the Brightness Contrast fix and force the scan fix engine to select the forced method.
	/// </summary>
    public enum BrightnessContrastAdjustment
	{
        /// <summary>
        /// Brightness Contrast fix is not applied.
        /// </summary>
        NoFix,

        /// <summary>
        /// The optimal fix method is selected by the scan fix engine.
        /// </summary>
        Automatic,

        /// <summary>
        /// The library should use the adaptive technique for fixing an image with uneven lighting.
        /// </summary>
        ForceAdaptive,

        /// <summary>
        /// The library should use the global technique for fixing an image with even lighting.
        /// </summary>
        ForceGlobal,
	};


	/// <summary>
	/// The type of fix to use if the Brightness Contrast fix is enabled by the Auto Adjust Contrast enhancement.
	/// </summary>
    public enum BrightnessContrastSuggestion
	{
		/// <summary>
		/// The AutoContrast setting is used and AutoBinarize is off.
		/// </summary>
        Ok,

        /// <summary>
        /// AutoContrast is off and AutoBinarize is off.
        /// </summary>
        Bad,

        /// <summary>
        /// Indicates that the AutoContrast method should use the adaptive technique for fixing an image with uneven lighting and AutoBinarize is on.
		/// </summary>
        Adaptive,

        /// <summary>
        /// Indicates that the AutoContrast method should use the global technique for fixing an image with even lighting and AutoBinarize is on.
		/// </summary>
        Global
	};


	/// <summary>
	/// Levels of error reporting the SFPageEnhancements object can be set to.
	/// </summary>
	public enum ErrorLevel
	{
		/// <summary>
		/// Errors are limited to no more than what a comparable thrown error would display.
		/// </summary>
		Production,
		/// <summary>
		/// Reports errors from the library files, as well as .NET processes.
		/// </summary>
		Development,
		/// <summary>
		/// Reports the maximum amount of information from the library files.
		/// </summary>
		Detailed
	}

	/// <summary>
	/// Determines how application responds when evaluation is expired.
	/// </summary>
	public enum EvaluationChoice
	{
		/// <summary>
		/// Display a dialog box to ask if the user wants to continue the evaluation.
		/// </summary>
		TrialDialog,
		/// <summary>
		/// Automatically continue with the evaluation after a preset time has elapsed.
		/// </summary>
		Timeout,
		/// <summary>
		/// Continue evaluation with watermarked images.
		/// </summary>
		Watermark,
	}
}
