namespace Mivoza.Pdf
{
	/// <summary>
	/// Specifies which features will be enabled when loading PDF document.
	/// </summary>
	public class PdfDocumentFeatures
	{
		private bool enablePages;
		private bool enablePageGraphics;
		private bool enablePageAnnotations;
		private bool enableDocumentOutline;
		private bool enableDocumentFormFields;
		private bool enableDocumentJavaScriptBlocks;
		private bool enableDocumentFileAttachments;
		private bool enableDocumentNamedDestinations;

		private bool openMemory;
		private bool removePlugin;

		/// <summary>
		/// Creates new instance of PdfDocumentFeatures.
		/// </summary>
		public PdfDocumentFeatures()
		{
			// The public constructor leaves every other flag at the bool default of false, so only
			// pages are loaded unless more options are switched on.
			this.openMemory = false;
			this.removePlugin = false;
			this.enablePages = true;
		}

		/// <summary>
		/// Creates new instance of PdfDocumentFeatures.
		/// </summary>
		internal PdfDocumentFeatures(bool enableAll)
		{
			// One switch drives every flag, including the internal OpenMemory and RemovePlugin, so
			// enableAll true also turns those on, which the public constructor never does.
			this.enableDocumentFileAttachments = enableAll;
			this.enableDocumentFormFields = enableAll;
			this.enableDocumentJavaScriptBlocks = enableAll;
			this.enableDocumentNamedDestinations = enableAll;
			this.enableDocumentOutline = enableAll;
			this.removePlugin = enableAll;
			this.openMemory = enableAll;
			this.enablePageAnnotations = enableAll;
			this.enablePageGraphics = enableAll;
			// Unlike the public constructor, enableAll false leaves pages off as well, giving an
			// instance that loads nothing.
			this.enablePages = enableAll;
		}

		/// <summary>
		/// Gets/sets flag which specifies whether pages will be loaded.
		/// </summary>
		public bool EnablePages
		{
			// Plain stored flags with no checks between them, so any combination can be set, such
			// as graphics on while pages are off.
			get
			{
				return this.enablePages;
			}

			set
			{
				this.enablePages = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether page graphics will be loaded.
		/// </summary>
		public bool EnablePageGraphics
		{
			get
			{
				return this.enablePageGraphics;
			}

			set
			{
				this.enablePageGraphics = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether page annotations will be loaded.
		/// </summary>
		public bool EnablePageAnnotations
		{
			get
			{
				return this.enablePageAnnotations;
			}

			set
			{
				this.enablePageAnnotations = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether document outline will be loaded.
		/// </summary>
		public bool EnableDocumentOutline
		{
			get
			{
				return this.enableDocumentOutline;
			}

			set
			{
				this.enableDocumentOutline = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether document form fields will be loaded.
		/// </summary>
		public bool EnableDocumentFormFields
		{
			get
			{
				return this.enableDocumentFormFields;
			}

			set
			{
				this.enableDocumentFormFields = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether document javascript blocks will be loaded.
		/// </summary>
		public bool EnableDocumentJavaScriptBlocks
		{
			get
			{
				return this.enableDocumentJavaScriptBlocks;
			}

			set
			{
				this.enableDocumentJavaScriptBlocks = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether document file attachments will be loaded.
		/// </summary>
		public bool EnableDocumentFileAttachments
		{
			get
			{
				return this.enableDocumentFileAttachments;
			}

			set
			{
				this.enableDocumentFileAttachments = value;
			}
		}

		/// <summary>
		/// Gets/sets flag which specifies whether document name destinations will be loaded.
		/// </summary>
		public bool EnableDocumentNamedDestinations
		{
			get
			{
				return this.enableDocumentNamedDestinations;
			}

			set
			{
				this.enableDocumentNamedDestinations = value;
			}
		}

		/// <summary>
		/// Not publicly settable; only the internal constructor or internal code can turn it on,
		/// and the public constructor keeps it false.
		/// </summary>
		internal bool OpenMemory
		{
			get
			{
				return this.openMemory;
			}

			set
			{
				this.openMemory = value;
			}
		}

		/// <summary>
		/// Internal like OpenMemory; false from the public constructor and true only through
		/// enableAll or an internal setter.
		/// </summary>
		internal bool RemovePlugin
		{
			get
			{
				return this.removePlugin;
			}

			set
			{
				this.removePlugin = value;
			}
		}
	}
}
