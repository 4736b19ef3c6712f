/*
 * Holds the settings for loading and saving images as public classes over sequential structs. Each
 * property reads or writes a member of its class's _data struct in place, so the struct always
 * holds the current value. LoadOptions and SaveOptions each build one object per format when they
 * are made, and every format object has its own _data. Validate checks a setting and passes a bad
 * one to ErrorHandler.HandleError with Result.ErrorInvalidOption. LoadOptionsCad also keeps a CAD
 * data handle that CloseCadDataHandle releases.
 */
using System;
using System.Drawing;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>How an image is loaded: general settings plus the settings of each format.</summary>
	public class LoadOptions
	{
		/// <summary>
		/// _data is a field, not a property, so the accessors below change its members in place; if
		/// it were returned through a property, each read would be a copy and every write would be
		/// lost.
		/// </summary>
		internal LoadOptionsData _data;

		/// <summary>
		/// Each format object is made once here, and the properties have no setters, so callers
		/// change the settings inside these objects rather than replace them.
		/// </summary>
		public LoadOptions()
		{
			Internet = new InternetOptions();
			Jpeg = new LoadOptionsJpeg();
			Metafile = new LoadOptionsMetafile();
			Pdf = new LoadOptionsPdf();
			Pic = new LoadOptionsPic();
			Raw = new LoadOptionsRaw();
			Tiff = new LoadOptionsTiff();
			Jbig2 = new LoadOptionsJbig2();
			Cad = new LoadOptionsCad();
			JpegXR = new LoadOptionsJpegXR();
			CameraRaw = new LoadOptionsCameraRaw();
		}

		/// <summary>Scales bitonal images to grey when they are loaded smaller (added for the build: Core sets it for thumbnails).</summary>
		public bool ScaleToGray { get; set; }

		public InternetOptions Internet { get; }
		public LoadOptionsJpeg Jpeg { get; }
		public LoadOptionsMetafile Metafile { get; }
		public LoadOptionsPdf Pdf { get; }
		public LoadOptionsPic Pic { get; }
		public LoadOptionsRaw Raw { get; }
		public LoadOptionsTiff Tiff { get; }
		public LoadOptionsJbig2 Jbig2 { get; }
		public LoadOptionsCad Cad { get; }
		public LoadOptionsJpegXR JpegXR { get; }
		public LoadOptionsCameraRaw CameraRaw { get; }

		public ImageXFormat ImageXFormat { get => _data.format; set => _data.format = value; }

		/// <summary>
		/// Kept as a plain int, so any RotateAngle value, or any number cast to one, is stored
		/// until Validate checks it.
		/// </summary>
		public RotateAngle Rotation { get => (RotateAngle)_data.rotation; set => _data.rotation = (int)value; }

		/// <summary>
		/// Split into two ints, and reading builds a new Size each time, so the size must be set as
		/// a whole, e.g. Resize = new Size(200, 100), not through Width on the returned value.
		/// </summary>
		public Size Resize
		{
			get => new Size(_data.resizeWidth, _data.resizeHeight);
			set { _data.resizeWidth = value.Width; _data.resizeHeight = value.Height; }
		}

		public bool MaintainAspectRatio { get => _data.maintainAspectRatio; set => _data.maintainAspectRatio = value; }

		public bool LoadResizeAntiAlias { get => _data.loadResizeAntiAlias; set => _data.loadResizeAntiAlias = value; }

		public Rectangle CropRectangle { get => _data.cropRectangle; set => _data.cropRectangle = value; }

		public bool UnicodeMode { get => _data.unicodeMode; set => _data.unicodeMode = value; }

		public bool PreserveWangLayers { get => _data.preserveWangLayers; set => _data.preserveWangLayers = value; }

		public bool AllLayers { get => _data.allLayers; set => _data.allLayers = value; }

		/// <summary>Nothing to gather: the settings are kept in the structures the engine reads.</summary>
		internal void Update()
		{
		}

		internal void Validate()
		{
			// Only multiples of 90 pass: 0, 90, 180 and 270 pass, and -90 does too because -90 %
			// 90 is 0 in C#, while 45 leaves 45 and is reported.
			if (_data.rotation % 90 != 0)
				ErrorHandler.HandleError(this, Result.ErrorInvalidOption, "Rotation must be a multiple of 90 degrees.", new ArgumentOutOfRangeException("Rotation"));
		}
	}

	public class LoadOptionsJpeg { internal LoadOptionsJpegData _data; }

	public class LoadOptionsMetafile { internal LoadOptionsMetafileData _data; }

	public class LoadOptionsPdf { internal LoadOptionsPdfData _data; }

	public class LoadOptionsPic { internal LoadOptionsPicData _data; }

	public class LoadOptionsJbig2 { internal LoadOptionsJbig2Data _data; }

	public class LoadOptionsJpegXR { internal LoadOptionsJpegXRData _data; }

	public class LoadOptionsCameraRaw { internal LoadOptionsCameraRawData _data; }

	/// <summary>CAD load settings; the CAD data a load opens is closed again after it.</summary>
	public class LoadOptionsCad
	{
		internal LoadOptionsCadData _data;

		internal void CloseCadDataHandle()
		{
			// Zero means no CAD data is open; the handle is reset to zero after closing, so a
			// second call does nothing and a handle is never closed twice.
			if (_data.cadHandle != IntPtr.Zero)
			{
				WorkerImports.IX_CloseCadData(_data.cadHandle);
				_data.cadHandle = IntPtr.Zero;
			}
		}
	}

	/// <summary>How an image is saved: the format plus the settings of each format.</summary>
	public class SaveOptions
	{
		internal SaveOptionsData _data;

		public SaveOptions()
		{
			// Without this line the field would start at the enum's zero value; the format objects
			// below are made by their initializers before this body runs.
			_data.format = ImageXFormat.Default;
		}

		public ImageXFormat Format { get => _data.format; set => _data.format = value; }

		public InternetOptions Internet { get; } = new InternetOptions();
		public SaveOptionsAnnotations Annotations { get; } = new SaveOptionsAnnotations();
		public SaveOptionsExif Exif { get; } = new SaveOptionsExif();
		public SaveOptionsGif Gif { get; } = new SaveOptionsGif();
		public SaveOptionsJls Jls { get; } = new SaveOptionsJls();
		public SaveOptionsJp2 Jp2 { get; } = new SaveOptionsJp2();
		public SaveOptionsJpeg Jpeg { get; } = new SaveOptionsJpeg();
		public SaveOptionsLjp Ljp { get; } = new SaveOptionsLjp();
		public SaveOptionsPdf Pdf { get; } = new SaveOptionsPdf();
		public SaveOptionsPng Png { get; } = new SaveOptionsPng();
		public SaveOptionsTiff Tiff { get; } = new SaveOptionsTiff();
		public SaveOptionsWsq Wsq { get; } = new SaveOptionsWsq();
		public SaveOptionsJbig2 Jbig2 { get; } = new SaveOptionsJbig2();
		public SaveOptionsPic Pic { get; } = new SaveOptionsPic();
		public SaveOptionsDcx Dcx { get; } = new SaveOptionsDcx();
		public SaveOptionsIcon Icon { get; } = new SaveOptionsIcon();
		public SaveOptionsJpegXR JpegXR { get; } = new SaveOptionsJpegXR();
		public SaveOptionsModca Modca { get; } = new SaveOptionsModca();
		public SaveOptionsBmp Bmp { get; } = new SaveOptionsBmp();

		/// <summary>Nothing to gather: the settings are kept in the structures the engine reads.</summary>
		internal void Update()
		{
		}

		internal void Validate()
		{
			// Enum.IsDefined passes only values that have a named member, so a number cast into
			// ImageXFormat without a name, or a combination of members, is reported.
			if (!Enum.IsDefined(typeof(ImageXFormat), _data.format))
				ErrorHandler.HandleError(this, Result.ErrorInvalidOption, "Format: unknown image format.", new ArgumentOutOfRangeException("Format"));
		}
	}

	/// <summary>Whether the annotations of a view are saved with the image.</summary>
	public class SaveOptionsAnnotations
	{
		internal SaveOptionsAnnotationsData _data;

		public bool Save { get => _data.save; set => _data.save = value; }

		private ImageXView _view;

		public ImageXView View
		{
			get => _view;
			set { _view = value; }
		}
	}

	public class SaveOptionsExif { internal SaveOptionsExifData _data; }

	public class SaveOptionsGif { internal SaveOptionsGifData _data; }

	public class SaveOptionsJbig2 { internal SaveOptionsJbig2Data _data; }

	public class SaveOptionsDcx { internal SaveOptionsDcxData _data; }

	public class SaveOptionsIcon { internal SaveOptionsIconData _data; }

	public class SaveOptionsBmp { internal SaveOptionsBmpData _data; }
}
