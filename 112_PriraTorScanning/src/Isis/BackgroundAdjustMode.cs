namespace PriraTor.Scanning.Isis;

/// <summary>
/// These options automatically adjust the paper to ensure that light and dark borders do not show up in the background. By setting this value, the background is color adjusted in
/// some way to help in the scanning and post-processing.
/// </summary>
internal enum BackgroundAdjustMode  : int
{
	/// <summary>
	/// No background adjustments are made.
	/// </summary>
	None = 0,

	/// <summary>
	/// This adjustment automatically detects the OS type and detects whether to blacken or whiten the outer edges of the image to render the background color consistent with the OS. It automatically detects if the image is a color image or a black and white image. Additionally, it automatically handles files less than 80 lines high as being scanned in on a flatbed.
	/// </summary>
	Automatic = 1,

	/// <summary>
	/// This setting performs the same scan time adjustment as the BA_AUTOMATIC mode but does not attempt to automatically handle files less than 80 lines in height.
	/// </summary>
	AutomaticBasic = 2
}
