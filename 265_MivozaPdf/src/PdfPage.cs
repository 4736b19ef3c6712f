/*
 * PdfPage wraps one PDF page dictionary and keeps typed properties (page boxes, rotation, user
 * unit, tab order, metadata, viewports, open/close actions) in step with its COS entries, writing
 * each change straight back to the dictionary. A page is built in one of three ways: blank, from a
 * parsed dictionary by the internal constructor, or by copying another page. Each way loads boxes
 * and actions first, then sets up graphics layers, annotations, fields and optional content
 * groups. Drawing goes through one of two PdfPageGraphics layers placed before or after the
 * original content, which is wrapped in q/Q. The progressive Save, SaveImages and SaveGraphics
 * methods need the document's BeginSave to have run, write objects through its
 * IncrementalSaveState, and then drop in-memory data.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Exceptions;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Forms;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.OptionalContent;
using Mivoza.Pdf.Spatial;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Defines PDF page.
	/// </summary>
	public partial class PdfPage : PdfContentStreamContainer
	{
		/// <summary>
		/// Backing value of DisableDeployment. In this file only that property reads or writes it;
		/// the constructor parameter with the same name shadows it.
		/// </summary>
		bool previousValues;

		internal bool DisableDeployment
		{
			get { return this.previousValues; }
			set { this.previousValues = value; }
		}


		/// <summary>
		/// Owning document, set through Document. LoadAnnotations resolves indirect references
		/// through it, and the Save methods need it to be non-null.
		/// </summary>
		PdfFixedDocument handlerLength;
		PdfXmpMetadata outputCache;
		PdfAnnotationCollection nextColor;
		PdfFieldCollection optionsList;
		/// <summary>
		/// Graphics handed out by the Graphics property. It refers to either queryCollection, the
		/// layer written before the existing content, or previousLog, the layer written after it.
		/// </summary>
		PdfPageGraphics windowCache;
		PdfPageGraphics queryCollection;
		PdfPageGraphics previousLog;
		/// <summary>
		/// Page boxes: parentUri is the MediaBox and sessionLength the CropBox. Wherever an
		/// effective box is needed, the CropBox is used when present and the MediaBox otherwise.
		/// </summary>
		PdfStandardRectangle parentUri;
		PdfStandardRectangle sessionLength;
		PdfStandardRectangle keywordsMap;
		PdfStandardRectangle childHandler;
		PdfStandardRectangle rootLine;
		PdfViewportCollection generatorCount;
		PdfOptionalContentGroupCollection currentTimer;
		/// <summary>
		/// Page open (/O) and close (/C) actions, mirrored in the /AA dictionary.
		/// </summary>
		PdfAction namesLength;
		PdfAction containerInstance;

		/// <summary>
		/// Gets the page CosDictionary.
		/// </summary>
		public PdfCosDictionary CosDictionary
		{
			get { return this.contentStreamContainer; }
		}

		/// <summary>
		/// Gets the document to which this page belongs or null.
		/// </summary>
		public PdfFixedDocument Document
		{
			get { return this.handlerLength; }
			internal set { this.handlerLength = value; }
		}

		/// <summary>
		/// Gets or sets XMP Metadata from page.
		/// </summary>
		public PdfXmpMetadata XmpMetadata
		{
			get { return this.outputCache; }

			set
			{
				// The wrapper and the /Metadata entry are kept in step: a null value assigns null
				// to the entry instead of a stream.
				this.outputCache = value;

				if (this.outputCache != null)
				{
					this.contentStreamContainer[PdfNames.Metadata] = this.outputCache.MetadataStream;
				}
				else
				{
					this.contentStreamContainer[PdfNames.Metadata] = null;
				}
			}
		}

		/// <summary>
		/// Gets annotations of PDF page.
		/// </summary>
		public PdfAnnotationCollection Annotations
		{
			get { return this.nextColor; }
		}

		/// <summary>
		/// Gets form fields of PDF page.
		/// </summary>
		public PdfFieldCollection Fields
		{
			get { return this.optionsList; }
		}

		/// <summary>
		/// Gets the graphics of the PDF page.
		/// </summary>
		public PdfPageGraphics Graphics
		{
			get { return this.windowCache; }
			internal set 
			{
				// The setter does something only when the current graphics is the under-content
				// layer and the value is null. It then falls back to the over-content layer and
				// forgets the under-content layer. Any non-null value is ignored.
				if (this.windowCache == this.queryCollection)
				{
					if (value == null)
					{
						this.windowCache = this.previousLog;
						this.queryCollection = null;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the page MediaBox. MediaBox cannot be null.
		/// </summary>
		public PdfStandardRectangle MediaBox
		{
			get { return this.parentUri; }

			set
			{
				// MediaBox is required: Width, Height and the layer setup all read it when there
				// is no CropBox.
				if (value == null)
				{
					throw new ArgumentNullException("MediaBox", "MediaBox cannot be null.");
				}

				if (this.parentUri != value)
				{
					this.parentUri = value;
					this.ContentStreamContainer[PdfNames.MediaBox] = this.parentUri.SortCommand;
				}

				// The layers follow the MediaBox only while no CropBox exists, because a CropBox
				// takes precedence as the effective box.
				if (this.sessionLength == null)
				{
					if (this.queryCollection != null)
					{
						this.queryCollection.ConnectProcess(this.parentUri);
					}

					if (this.previousLog != null)
					{
						this.previousLog.ConnectProcess(this.parentUri);
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the page CropBox.
		/// </summary>
		public PdfStandardRectangle CropBox
		{
			get { return this.sessionLength; }

			set
			{
				// Null removes the /CropBox entry, so both layers below fall back to the MediaBox.
				if (value == null)
				{
					this.ContentStreamContainer.DisposeDirectory("/CropBox");
					this.sessionLength = value;
				}
				else if (this.sessionLength != value)
				{
					this.sessionLength = value;
					this.ContentStreamContainer[PdfNames.CropBox] = this.sessionLength.SortCommand;
				}

				// Layers are reconnected on every assignment, including null, so their coordinate
				// setup always matches the current effective box.
				if (this.queryCollection != null)
				{
					this.queryCollection.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
				}

				if (this.previousLog != null)
				{
					this.previousLog.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
				}
			}
		}


		/// <summary>
		/// Gets or sets the page ArtBox.
		/// </summary>
		public PdfStandardRectangle ArtBox
		{
			get { return this.keywordsMap; }

			set
			{

				if (value == null)
				{
					// ArtBox, TrimBox and BleedBox only mirror their dictionary entries. Unlike
					// CropBox, they do not affect the graphics layers.
					this.ContentStreamContainer.DisposeDirectory("/ArtBox");
					this.keywordsMap = value;
				}
				else if (this.keywordsMap != value)
				{
					this.keywordsMap = value;
					this.ContentStreamContainer[PdfNames.ArtBox] = this.keywordsMap.SortCommand;
				}
			}
		}

		/// <summary>
		/// Gets or sets the page TrimBox.
		/// </summary>
		public PdfStandardRectangle TrimBox
		{
			get { return this.childHandler; }

			set
			{
				if (value == null)
				{
					this.ContentStreamContainer.DisposeDirectory("/TrimBox");
					this.childHandler = value;
				}
				else if (this.childHandler != value)
				{
					this.childHandler = value;
					this.ContentStreamContainer[PdfNames.TrimBox] = this.childHandler.SortCommand;
				}
			}
		}

		/// <summary>
		/// Gets or sets the page BleedBox.
		/// </summary>
		public PdfStandardRectangle BleedBox
		{
			get { return this.rootLine; }

			set
			{
				if (value == null)
				{
					this.ContentStreamContainer.DisposeDirectory("/BleedBox");
					this.rootLine = value;
				}
				else if (this.rootLine != value)
				{
					this.rootLine = value;
					this.ContentStreamContainer[PdfNames.BleedBox] = this.rootLine.SortCommand;
				}
			}
		}

		/// <summary>
		/// Gets the page visual width which depends on CropBox or MediaBox and rotation.
		/// </summary>
		public double Width
		{
			get
			{
				// Width is what a viewer shows. For a quarter turn the box's height becomes the
				// visible width. Example: MediaBox 612 x 792 with Rotation 90 gives Width 792 and
				// Height 612.
				int rotation = Math.Abs(this.Rotation);

				PdfStandardRectangle page = this.CropBox;

				// With no CropBox the MediaBox is the visible area.
				if (page == null)
				{
					page = this.MediaBox;
				}

				switch (rotation)
				{
					case 0:
					case 180:
						{
							return page.Width;
						}
					default:
						{
							return page.Height;
						}
				}
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Width");
				}

				// The setter also respects rotation. With Rotation 90, setting Width to 500
				// changes the box Height to 500, because that is the dimension shown horizontally.
				int rotation = Math.Abs(this.Rotation);

				bool rotateBy90 = (rotation == 90 || rotation == 270);


				PdfStandardRectangle currentCropBox = this.CropBox;

				// With no CropBox, a new CropBox is made from the MediaBox corners, so after this
				// setter the page always has a CropBox.
				if (currentCropBox == null)
				{
					currentCropBox = new PdfStandardRectangle(this.parentUri.LLX, this.parentUri.LLY, this.parentUri.URX, this.parentUri.URY);
				}

				if (rotateBy90)
				{
					currentCropBox.Height = value;
					// The MediaBox object is resized in place as well, so the MediaBox keeps the
					// CropBox's size along that dimension.
					this.parentUri.Height = value;
				}
				else
				{
					currentCropBox.Width = value;
					this.parentUri.Width = value;
				}

				// Assigning through CropBox writes the /CropBox entry and reconnects the layers to
				// the resized box.
				this.CropBox = currentCropBox;
			}
		}

		/// <summary>
		/// Gets the page visual height which depends on CropBox or MediaBox and rotation.
		/// </summary>
		public double Height
		{
			get
			{
				int rotation = Math.Abs(this.Rotation);

				PdfStandardRectangle page = this.CropBox;

				if (page == null)
				{
					page = this.MediaBox;
				}

				switch (rotation)
				{
					case 0:
					case 180:
						{
							return page.Height;
						}
					default:
						{
							return page.Width;
						}
				}
			}

			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("Height");
				}

				// Same rule as the Width setter with the axes swapped: for Rotation 90 or 270 the
				// visual height is the box width.
				int rotation = Math.Abs(this.Rotation);

				bool rotateBy90 = (rotation == 90 || rotation == 270);

				PdfStandardRectangle currentCropBox = this.CropBox;

				if (currentCropBox == null)
				{
					currentCropBox = new PdfStandardRectangle(this.parentUri.LLX, this.parentUri.LLY, this.parentUri.URX, this.parentUri.URY);
				}

				if (rotateBy90)
				{
					currentCropBox.Width = value;
					this.parentUri.Width = value;
				}
				else
				{
					currentCropBox.Height = value;
					this.parentUri.Height = value;
				}

				this.CropBox = currentCropBox;
			}
		}

		/// <summary>
		/// Gets or sets page rotation.
		/// </summary>
		public int Rotation
		{
			get
			{
				
				// /Rotate may be inherited from a parent page-tree node. A missing value means 0.
				PdfCosNumber rotateNumber = NETStandard.ViewTable.GetInheritedValue(contentStreamContainer,PdfNames.Rotate) as PdfCosNumber;
					
				int wrapper = rotateNumber != null ? (int)rotateNumber.Value : 0;

				// Normalizes to the range 0..359. Example: -90 % 360 is -90, and adding 360 gives
				// 270. 450 becomes 90.
				wrapper %= 360;

				if (wrapper < 0)
				{
					wrapper += 360;
				}

				return wrapper;
			}

			set
			{

				// Only the four quarter turns are accepted; any other value throws before anything
				// is written.
				if (value != 0 && value != 90 && value != 180 && value != 270)
				{
					throw new ArgumentOutOfRangeException("Rotation");
				}

				// The dictionary is written and the layers reconnected only on an actual change,
				// because each layer's coordinate setup depends on rotation.
				if (this.Rotation != value)
				{
					this.ContentStreamContainer[PdfNames.Rotate] = new PdfCosNumber(value);

					if (this.queryCollection != null)
					{
						this.queryCollection.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
					}

					if (this.previousLog != null)
					{
						this.previousLog.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a positive number that shall give the size of default user space units, 
		/// in multiples of 1/72 inch. The default value shall be 1.0 (user space unit is 1/72 inch).
		/// </summary>
		public double UserUnit
		{
			get
			{
				// /UserUnit may be inherited. A missing or negative value reads as 1, the 1/72
				// inch default.
				PdfCosNumber userUnitNumber = NETStandard.ViewTable.GetInheritedValue(this.contentStreamContainer,(PdfNames.UserUnit)) as PdfCosNumber;

				double wrapper = userUnitNumber != null ? userUnitNumber.Value : 1;

				if (wrapper < 0)
				{
					wrapper = 1;
				}

				return wrapper;
			}

			set
			{
				// Zero and negatives are rejected so that only positive unit sizes are stored.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("UserUnit");
				}

				this.ContentStreamContainer[PdfNames.UserUnit] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the page viewports array. /VP entry in PDF page.
		/// </summary>
		public PdfViewportCollection Viewports
		{
			get { return this.generatorCount; }

			set
			{
				this.generatorCount = value;

				if (this.generatorCount != null)
				{
					// The collection's SortCommand array is stored under /VP, and null clears the
					// entry.
					this.CosDictionary[PdfNames.VP] = this.generatorCount.SortCommand;
				}
				else
				{
					this.CosDictionary[PdfNames.VP] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the optional content groups of the page.
		/// </summary>
		public PdfOptionalContentGroupCollection OptionalContentGroups
		{
			get { return this.currentTimer; }
			internal set { this.currentTimer = value; }
		}

		/// <summary>
		/// Gets or sets page tab order.
		/// </summary>
		public PdfPageTabOrder TabOrder
		{
			get
			{
				PdfPageTabOrder Wrapper = PdfPageTabOrder.Row;

				// A missing /Tabs entry, or any name other than the five listed, reads as Row.
				switch (CosDictionary.GetKeyValueAsString(PdfNames.Tabs, ""))
				{
					case "/R":
						{
							Wrapper = PdfPageTabOrder.Row;
							break;
						}

					case "/C":
						{
							Wrapper = PdfPageTabOrder.Column;
							break;
						}

					case "/S":
						{
							Wrapper = PdfPageTabOrder.Structure;
							break;
						}

					case "/A":
						{
							Wrapper = PdfPageTabOrder.Annotations;
							break;
						}

					case "/W":
						{
							Wrapper = PdfPageTabOrder.Widgets;
							break;
						}
				}

				return Wrapper;
			}

			set
			{
				string Wrapper = null;

				switch (value)
				{
					case PdfPageTabOrder.Annotations:
					case PdfPageTabOrder.Column:
					case PdfPageTabOrder.Row:
					case PdfPageTabOrder.Structure:
					case PdfPageTabOrder.Widgets:
						{
							// The PDF name is the first letter of the enum name: Annotations gives
							// /A, Column /C, Row /R, Structure /S, Widgets /W. These match the
							// getter's cases. Any other enum value leaves the string null and
							// clears /Tabs.
							Wrapper = "/" + value.ToString().Substring(0, 1);

							break;
						}
				}

				CosDictionary[PdfNames.Tabs] = (Wrapper != null) ? new PdfCosName(Wrapper) : null;
			}
		}

		/// <summary>
		/// Gets or sets an action that shall be performed when the page is opened.
		/// </summary>
		public PdfAction OpenAction
		{
			get { return this.namesLength; }

			set
			{
				this.namesLength = value;

				// The field and /AA are updated together; SetAdditionalAction removes /O when the
				// value is null.
				this.SetAdditionalAction("/O", this.namesLength);

			}
		}

		/// <summary>
		/// Gets or sets an action that shall be performed when the page is closed.
		/// </summary>
		public PdfAction CloseAction
		{
			get { return this.containerInstance; }

			set
			{
				this.containerInstance = value;

				this.SetAdditionalAction("/C", this.containerInstance);
			}
		}

		internal void MergeContentStreams()
		{
			// Acts only when /Contents is an array. A single stream or a missing entry leaves the
			// page unchanged.
			PdfCosArray contentsArray = this.CosDictionary[PdfNames.Contents] as PdfCosArray;

			if (contentsArray != null)
			{
				PdfBlockStream contentStream = new PdfBlockStream();

				for (int i = 0; i < contentsArray.Length; i++)
				{
					PdfCosStream currentContent = contentsArray[i] as PdfCosStream;

					currentContent.DecodedStream.WriteTo(contentStream);

					// A space goes between streams so that a token at the end of one stream does
					// not join the first token of the next.
					contentStream.WriteByte((byte)' ');
				}

				PdfCosStream Wrapper = new PdfCosStream();
				// The joined bytes pass through Filter.DisconnectDomain into one new stream marked
				// /FlateDecode, which replaces the whole array.
				Wrapper.InternalStream = Filter.DisconnectDomain(contentStream);
				Wrapper[PdfNames.Filter] = PdfNames.FlateDecode;

				this.CosDictionary[PdfNames.Contents] = Wrapper;
			}
		}

		/// <summary>
		/// Sets the position of the page graphics relative to the existing page content.
		/// </summary>
		/// <param name="graphicsPosition">Position of the graphics.</param>
		public void SetGraphicsPosition(PdfPageGraphicsPosition graphicsPosition)
		{
			// Without an under-content layer there is nothing to switch, so the current graphics
			// stays as it is.
			if (this.queryCollection != null)
			{
				this.windowCache = graphicsPosition == PdfPageGraphicsPosition.OverExistingPageContent ? this.previousLog : this.queryCollection;
			}
		}

		/// <summary>
		/// The flag value gives the graphics layers to add, using the bit meanings of
		/// AddGraphicsLayers; 0 adds none.
		/// </summary>
		internal PdfPage(PdfCosDictionaryContainer addressPosition, int activeWrapper, bool activeSyncObject, bool previousValues) : base(addressPosition)
		{
			// Boxes are loaded before AddGraphicsLayers, because that method connects each layer
			// to the CropBox or MediaBox.
			this.LoadPageBoxes(this.ContentStreamContainer);

			this.LoadAdditionalActions();

			// Bit 2 creates the layer before the existing content and bit 1 the layer after it.
			// Zero or a negative value creates neither and leaves /Contents as parsed.
			if (activeWrapper > 0)
			{
				this.AddGraphicsLayers(activeWrapper);
			}

			// The annotation and field collections start empty here.
			if (activeSyncObject)
			{
				this.nextColor = new PdfAnnotationCollection(this);
			}

			if (previousValues)
			{
				this.optionsList = new PdfFieldCollection(null);
				this.optionsList.Page = this;
			}

			PdfCosStream metadataStream = addressPosition[PdfNames.Metadata] as PdfCosStream;
			if (metadataStream != null)
			{
				this.outputCache = new PdfXmpMetadata(metadataStream);
			}

			PdfCosArray commandArray = addressPosition[PdfNames.VP] as PdfCosArray;
			if (commandArray != null)
			{
				this.generatorCount = new PdfViewportCollection(commandArray);
			}

			// The optional content group collection is always created, even though it is empty, so
			// GetOptionalContentGroup and LoadOptionalContentGroups can use it.
			this.currentTimer = new PdfOptionalContentGroupCollection();
		}

		/// <summary>
		/// Initializes a new instance of PdfPage class.
		/// </summary>
		public PdfPage() : base(new PdfCosDictionaryContainer())
		{
			// A blank page gets only the over-content layer, so SetGraphicsPosition has nothing to
			// switch to on such a page.
			this.previousLog = new PdfPageGraphics(this);

			this.ContentStreamContainer[PdfNames.Type] = PdfNames.Page;
			this.ContentStreamContainer[PdfNames.Resources] = new PdfCosDictionary();

			PdfCosArray contentsArray = new PdfCosArray();
			this.ContentStreamContainer[PdfNames.Contents] = contentsArray;

			// The three streams of the layer form the entire /Contents array; there is no original
			// content to wrap with q/Q.
			contentsArray.Add(this.previousLog.CleanDrive);
			contentsArray.Add(this.previousLog.SortGroup);
			contentsArray.Add(this.previousLog.ResolveOptions);

			// Default size is 612 x 792 units, which is 8.5 x 11 inches at 72 units per inch.
			// Assigning through the setter writes /MediaBox and connects the existing layer.
			this.MediaBox = new PdfStandardRectangle(0.0, 0.0, 612.0, 792.0);

			this.previousLog.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);

			this.windowCache = this.previousLog;

			this.nextColor = new PdfAnnotationCollection(this);

			this.optionsList = new PdfFieldCollection(null);
			this.optionsList.Page = this;

			this.currentTimer = new PdfOptionalContentGroupCollection();
		}

		/// <summary>
		/// Initializes a new instance of the PdfPage class, which is a copy of the specified PdfPage object. 
		/// </summary>
		public PdfPage(PdfPage src) : base(null)
		{
			if (src == null)
			{
				throw new ArgumentNullException("src");
			}

			this.contentStreamContainer = new PdfCosDictionaryContainer();

			// Each entry of the source dictionary is stored as the result of InsertCondition on
			// its value.
			foreach (KeyValuePair<PdfCosName, PdfCosObject> keyValue in src.ContentStreamContainer.RemoveActivator)
			{
				this.contentStreamContainer[keyValue.Key] = keyValue.Value.InsertCondition();
			}

			// The source's MediaBox and CropBox may come from inheritance instead of its own
			// entries. Writing them here makes the copy carry them directly.
			if (this.contentStreamContainer[PdfNames.MediaBox] == null)
			{
				if (src.MediaBox != null)
				{
					this.contentStreamContainer[PdfNames.MediaBox] = src.MediaBox.SortCommand;
				}
			}

			if (this.contentStreamContainer[PdfNames.CropBox] == null)
			{
				if (src.CropBox != null)
				{
					this.contentStreamContainer[PdfNames.CropBox] = src.CropBox.SortCommand;
				}
			}

			// /Rotate is always written when missing, even as 0, so the copy does not depend on
			// inherited rotation.
			if (this.contentStreamContainer[PdfNames.Rotate] == null)
			{
				this.contentStreamContainer[PdfNames.Rotate] = new PdfCosNumber(src.Rotation);
			}

			this.LoadPageBoxes(this.ContentStreamContainer);

			this.LoadAdditionalActions();

			// Flags 3 create both layers. The over-content layer is created second, so it becomes
			// the current graphics.
			this.AddGraphicsLayers(3);

			this.nextColor = new PdfAnnotationCollection(this);

			this.optionsList = new PdfFieldCollection(null);
			this.optionsList.Page = this;

			PdfCosStream metadataStream = this.contentStreamContainer[PdfNames.Metadata] as PdfCosStream;
			if (metadataStream != null)
			{
				this.outputCache = new PdfXmpMetadata(metadataStream);
			}

			PdfCosArray commandArray = this.contentStreamContainer[PdfNames.VP] as PdfCosArray;
			if (commandArray != null)
			{
				this.generatorCount = new PdfViewportCollection(commandArray);
			}

			this.currentTimer = new PdfOptionalContentGroupCollection();

			// Annotations must be loaded before LoadFields, which converts the widgets
			// among them into fields.
			this.LoadAnnotations();

			// A source page without a document gets an empty form dictionary, so fields can still
			// be built.
			this.LoadFields(src.Document != null ? src.Document.Form.CosDictionary : new PdfCosDictionary());

			// Without document optional content properties, an empty dictionary is passed and no
			// ON/OFF/Locked lists apply.
			this.LoadOptionalContentGroups(src.Document != null && src.Document.OptionalContentProperties != null ? src.Document.OptionalContentProperties.CosDictionary : new PdfCosDictionary());
		}

		private void LoadPageBoxes(PdfCosDictionaryContainer pageDictionary)
		{
			PdfCosDictionary resources = pageDictionary[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				// Any /Type entry is dropped from the page's resources dictionary before the boxes
				// are read.
				resources[PdfNames.Type] = null;
			}

			// Boxes are looked up with inheritance through parent page-tree nodes.
			var mediaBox = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.MediaBox) as PdfCosArray;
			if (mediaBox != null)
			{
				if (mediaBox.Length == 4)
				{
					this.parentUri = new PdfStandardRectangle(mediaBox);
				}
				else
				{
					// A MediaBox array of any length other than 4 makes the page unreadable.
					throw new PdfInvalidDataException("Invalid page definition. MediaBox array has not 4 elements.");
				}
			}
			else
			{
				// A page with no MediaBox anywhere in its chain gets the default 612 x 792. The
				// setter also writes it into the page dictionary.
				this.MediaBox = new PdfStandardRectangle(0.0, 0.0, 612.0, 792.0);
			}


			var cropBox = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.CropBox) as PdfCosArray;
			if (cropBox != null)
			{
				if (cropBox.Length == 4)
				{
					this.sessionLength = new PdfStandardRectangle(cropBox);

					// The CropBox is clipped to the MediaBox. Example: MediaBox 0 0 612 792 and
					// CropBox -10 0 700 792 become 0 0 612 792. Only the wrapper is clipped; the
					// dictionary entry keeps its original numbers.
					if (this.sessionLength.LLX < this.parentUri.LLX)
					{
						this.sessionLength.LLX = this.parentUri.LLX;
					}

					if (this.sessionLength.LLY < this.parentUri.LLY)
					{
						this.sessionLength.LLY = this.parentUri.LLY;
					}

					if (this.sessionLength.URX > this.parentUri.URX)
					{
						this.sessionLength.URX = this.parentUri.URX;
					}

					if (this.sessionLength.URY > this.parentUri.URY)
					{
						this.sessionLength.URY = this.parentUri.URY;
					}
				}
				else
				{
					throw new PdfInvalidDataException("Invalid page definition. CropBox array has not 4 elements.");
				}
			}


			var artBox = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.ArtBox) as PdfCosArray;
			if (artBox != null)
			{
				// ArtBox, TrimBox and BleedBox arrays of the wrong length are ignored rather than
				// rejected, leaving the box null.
				if (artBox.Length == 4)
				{
					this.keywordsMap = new PdfStandardRectangle(artBox);
				}
			}


			var trimBox = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.TrimBox) as PdfCosArray;
			if (trimBox != null)
			{
				if (trimBox.Length == 4)
				{
					this.childHandler = new PdfStandardRectangle(trimBox);
				}
			}


			var bleedBox = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.BleedBox) as PdfCosArray;
			if (bleedBox != null)
			{
				if (bleedBox.Length == 4)
				{
					this.rootLine = new PdfStandardRectangle(bleedBox);
				}
			}
			var rotate = NETStandard.ViewTable.GetInheritedValue(pageDictionary, PdfNames.Rotate) as PdfCosNumber;
			if (rotate != null)
			{
				int wrapper = (int)rotate.Value;

				wrapper %= 360;

				if (wrapper < 0)
				{
					wrapper += 360;
				}

				// A rotation that is not a quarter turn is replaced. Example: 45 normalizes to 45,
				// hits the default case, and the Rotation setter writes /Rotate 0 to this page's
				// own dictionary.
				switch (wrapper)
				{
					case 0:
					case 90:
					case 180:
					case 270:
						{
							break;
						}
					default:
						{
							this.Rotation = 0;

							break;
						}
				}
			}
		}

		/// <summary>
		/// The argument is the document's optional content properties dictionary. Its /D default
		/// configuration supplies the ON, OFF and Locked reference lists.
		/// </summary>
		internal void LoadOptionalContentGroups(PdfCosDictionary addressPosition)
		{
			PdfCosArray oNDictArray = null;
			PdfCosArray oFFDictArray = null;
			PdfCosArray lockedDictArray = null;

			if (addressPosition != null)
			{
				PdfCosDictionary optionalContentProps = addressPosition[PdfNames.D] as PdfCosDictionary;
				if (optionalContentProps != null)
				{
					oNDictArray = optionalContentProps[PdfNames.ON] as PdfCosArray;
					oFFDictArray = optionalContentProps[PdfNames.OFF] as PdfCosArray;
					lockedDictArray = optionalContentProps[PdfNames.Locked] as PdfCosArray;
				}
			}

			PdfCosDictionary resources = this.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				PdfCosDictionary properties = resources[PdfNames.Properties] as PdfCosDictionary;
				if (properties != null)
				{
					// BatchBuildIcon is set to true around the AddIndexed calls and reset to false
					// after all /OCG entries are added.
					this.currentTimer.BatchBuildIcon = true;
					foreach (string key in properties.Keys)
					{
						PdfCosDictionaryContainer Wrapper = properties[key] as PdfCosDictionaryContainer;
						if (Wrapper != null)
						{
							if (Wrapper.GetKeyValueAsString(PdfNames.Type, "") == "/OCG")
							{
								var optContentGroup = new PdfOptionalContentGroup(Wrapper);
								// Each group is indexed by its resource name under /Properties,
								// which is the key GetOptionalContentGroup looks up.
								this.currentTimer.AddIndexed(key, optContentGroup);

								// Check for on
								if (oNDictArray != null)
								{
									for (int i = 0; i < oNDictArray.Length; i++)
									{
										PdfCosIndirectReference currentOnRef = oNDictArray[i] as PdfCosIndirectReference;
										if (currentOnRef != null)
										{
											if (currentOnRef.ObjectNumber == Wrapper.OriginalObjectNumber)
											{
												optContentGroup.DefaultState = PdfOptionalContentGroupDefaultState.On;
											}
										}
									}
								}
								else
								{
									optContentGroup.DefaultState = PdfOptionalContentGroupDefaultState.On;
								}

								// Check for off
								if (oFFDictArray != null)
								{
									for (int i = 0; i < oFFDictArray.Length; i++)
									{
										PdfCosIndirectReference currentOnRef = oFFDictArray[i] as PdfCosIndirectReference;
										if (currentOnRef != null)
										{
											if (currentOnRef.ObjectNumber == Wrapper.OriginalObjectNumber)
											{
												optContentGroup.DefaultState = PdfOptionalContentGroupDefaultState.Off;
											}
										}
									}
								}

								// Check for locked
								if (lockedDictArray != null)
								{
									for (int i = 0; i < lockedDictArray.Length; i++)
									{
										PdfCosIndirectReference currentOnRef = lockedDictArray[i] as PdfCosIndirectReference;
										if (currentOnRef != null)
										{
											if (currentOnRef.ObjectNumber == Wrapper.OriginalObjectNumber)
											{
												optContentGroup.Locked = true;
											}
										}
									}
								}
							}
						}
					}

					this.currentTimer.BatchBuildIcon = false;
				}

			}
		}

		internal void AddGraphicsLayers(int addressPosition)
		{
			PdfCosArray Wrapper = null;

			// /Contents is normalized to an array. A missing entry becomes an empty array, and a
			// single stream or indirect reference is wrapped as its only element.
			if (this.ContentStreamContainer[PdfNames.Contents] == null)
			{
				Wrapper = new PdfCosArray();
				this.ContentStreamContainer[PdfNames.Contents] = Wrapper;
			}
			else
			{
				Wrapper = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;
			}

			if (Wrapper == null)
			{
				Wrapper = new PdfCosArray();

				PdfCosStream currentStream = this.ContentStreamContainer[PdfNames.Contents] as PdfCosStream;

				if (currentStream != null)
				{
					Wrapper.Add(currentStream);
				}
				else
				{
					PdfCosIndirectReference currentReference = this.ContentStreamContainer[PdfNames.Contents] as PdfCosIndirectReference;

					if (currentReference != null)
					{
						Wrapper.Add(currentReference);
					}
				}

				this.ContentStreamContainer[PdfNames.Contents] = Wrapper;
			}


			if ((addressPosition & 2) == 2)
			{
				this.queryCollection = new PdfPageGraphics(this);
				// Both new layers start with their stroke and fill color spaces set to null.
				this.queryCollection.DrawingState.StrokeColorSpace = null;
				this.queryCollection.DrawingState.FillColorSpace = null;

				// When both bits are set the over-content layer, created second, replaces this as
				// the current graphics.
				this.windowCache = this.queryCollection;
			}

			if ((addressPosition & 1) == 1)
			{
				this.previousLog = new PdfPageGraphics(this);
				this.previousLog.DrawingState.StrokeColorSpace = null;
				this.previousLog.DrawingState.FillColorSpace = null;

				this.windowCache = this.previousLog;
			}

			// Adding fake graphics at beginning of content (q...Q)
			PdfCosStream qCommand = new PdfCosStream();
			qCommand["/MIVOZA.Pdf:Type"] = new PdfCosName("/PageEnvelope");
			qCommand.InternalStream = new PdfBlockStream();
			NETStandard.BookmarkHelper.WriteText(qCommand.InternalStream, " q\n");
			Wrapper.Insert(0, qCommand);

			PdfCosStream QCommand = new PdfCosStream();
			QCommand.InternalStream = new PdfBlockStream();
			NETStandard.BookmarkHelper.WriteText(QCommand.InternalStream, " Q\n");
			Wrapper.Add(QCommand);

			if ((addressPosition & 2) == 2)
			{
				// The under-content layer is inserted before the q stream. With flags 3 and one
				// original stream the final order is: under streams (3), q, original, Q, over
				// streams (3).
				Wrapper.Insert(0, this.queryCollection.CleanDrive);
				Wrapper.Insert(1, this.queryCollection.SortGroup);
				Wrapper.Insert(2, this.queryCollection.ResolveOptions);
				this.queryCollection.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
			}

			if ((addressPosition & 1) == 1)
			{
				Wrapper.Add(this.previousLog.CleanDrive);
				Wrapper.Add(this.previousLog.SortGroup);
				Wrapper.Add(this.previousLog.ResolveOptions);
				this.previousLog.ConnectProcess(this.sessionLength != null ? this.sessionLength : this.parentUri);
			}
		}

		internal void LoadAnnotations()
		{
			PdfCosArray annotsArray = this.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;

			if (annotsArray == null)
			{
				PdfCosIndirectReference annotsRef = this.ContentStreamContainer[PdfNames.Annots] as PdfCosIndirectReference;

				// A /Annots held by reference is resolved through the owning document's reader, so
				// this path needs Document to be set.
				if (annotsRef != null)
				{
					annotsArray = this.handlerLength.DisableMenuItem.Reader.DeployRegistry(annotsRef, this.handlerLength.DisableMenuItem.Reader.DisableMenuItem, true, "") as PdfCosArray;
				}
			}

			if (annotsArray == null)
			{
				return;
			}

			for (int i = 0; i < annotsArray.Length; i++)
			{
				PdfAnnotation annot = null;

				PdfCosDictionary annotDict = annotsArray[i] as PdfCosDictionary;

				if (annotDict == null)
				{
					PdfCosIndirectReference annotRef = annotsArray[i] as PdfCosIndirectReference;

					if (annotRef != null)
					{
						annotDict = this.handlerLength.DisableMenuItem.Reader.DeployRegistry(annotRef, this.handlerLength.DisableMenuItem.Reader.DisableMenuItem, true, "") as PdfCosDictionary;
					}
				}

				if (annotDict != null)
				{
					// Every resolved annotation dictionary gets /P pointing at this page.
					annotDict[PdfNames.P] = this.ContentStreamContainer;

					string subtype = annotDict.GetKeyValueAsString(PdfNames.Subtype, "");

					// An entry with no /Subtype and no /Type /Annot is treated as a field node.
					// Its direct dictionary kids are spliced in after it, and the node itself is
					// removed. Example: [A, F(K1,K2), B] at i=1 becomes [A, K1, K2, B], and i is
					// stepped back so that K1 is read next.
					if (String.IsNullOrEmpty(subtype) && annotDict.GetKeyValueAsString(PdfNames.Type, "") != "/Annot")
					{
						// Flatten
						PdfCosArray kidsArray = annotDict[PdfNames.Kids] as PdfCosArray;
						if (kidsArray != null)
						{
							int addedKidsCount = 0;

							for (int kidsCounter = 0; kidsCounter < kidsArray.Length; kidsCounter++)
							{
								PdfCosDictionary currentKidDict = kidsArray[kidsCounter] as PdfCosDictionary;
								if (currentKidDict != null)
								{
									annotsArray.Insert(i + addedKidsCount + 1, currentKidDict);

									addedKidsCount += 1;
								}
							}
						}

						annotsArray.RemoveAt(i);

						i--;

						continue;
					}

					// A widget whose field was already built by an earlier sibling is reused, so
					// one field is not created twice.
					if (subtype == "/Widget" && this.optionsList != null)
					{
						//Check if widget has a parent field, which has been be processed before
						annot = this.optionsList.FindWidget(annotDict);
						if (annot == null)
						{
							PdfField field = ContextResolver.CreateField(annotDict, false);

							// A new field is used only when it has widgets; otherwise the generic
							// annotation factory below handles the dictionary.
							if (field.Widgets.Count > 0)
							{
								annot = field.Widgets[0];
							}
						}
					}

					if (annot == null)
					{
						annot = PdfAnnotation.CreateFromDictionary(annotDict);
					}

					this.nextColor.Add(annot);

					annotDict.EditXmlFile = false;
				}
			}

			//Assign popup annots parents
			for (int annotsCounter = 0; annotsCounter < this.nextColor.Count; annotsCounter++)
			{
				if (this.nextColor[annotsCounter].Type == PdfAnnotationType.Popup)
				{
					PdfPopupAnnotation popupAnnot = this.nextColor[annotsCounter] as PdfPopupAnnotation;
					if (popupAnnot.AnnotationDictionary[PdfNames.Parent] != null)
					{
						for (int cc = 0; cc < this.nextColor.Count; cc++)
						{
							if (popupAnnot.AnnotationDictionary[PdfNames.Parent] == this.nextColor[cc].AnnotationDictionary)
							{
								popupAnnot.Parent = this.nextColor[cc];
								break;
							}
						}
					}
				}
			}
		}

		internal void LoadAdditionalActions()
		{
			PdfCosDictionary aaDict = this.contentStreamContainer[PdfNames.AA] as PdfCosDictionary;
			if (aaDict != null)
			{
				// Missing /O or /C entries leave the matching action field unchanged.
				this.ReadAdditionalAction(aaDict, "/O", ref this.namesLength);
				this.ReadAdditionalAction(aaDict, "/C", ref this.containerInstance);
			}
		}

		private void ReadAdditionalAction(PdfCosDictionary addressPosition, string activeWrapper, ref PdfAction activeSyncObject)
		{
			PdfCosDictionary actionDict = addressPosition[activeWrapper] as PdfCosDictionary;
			if (actionDict != null)
			{
				activeSyncObject = PdfAction.CreateAction(actionDict);
			}
		}

		internal void SetAdditionalAction(string addressPosition, PdfAction activeWrapper)
		{
			// A non-null action creates /AA on demand. A null action removes only its own key, and
			// removes /AA itself once it is empty.
			if (activeWrapper != null)
			{
				PdfCosDictionary Wrapper = this.contentStreamContainer[PdfNames.AA] as PdfCosDictionary;
				if (Wrapper == null)
				{
					Wrapper = new PdfCosDictionary();
					this.contentStreamContainer[PdfNames.AA] = Wrapper;
				}

				Wrapper[addressPosition] = activeWrapper.CosAction;
			}
			else
			{
				PdfCosDictionary addressTo = this.contentStreamContainer[PdfNames.AA] as PdfCosDictionary;
				if (addressTo != null)
				{
					addressTo[addressPosition] = null;
					if (addressTo.Count == 0)
					{
						this.contentStreamContainer[PdfNames.AA] = null;
					}
				}
			}
		}

		internal void LoadFields(PdfCosDictionary addressPosition)
		{
			// Page rotation is ignored while widgets are converted into fields, and the flag is
			// reset after the loop.
			this.optionsList.IgnorePageRotation = true;

			for (int annotsCounter = 0; annotsCounter < this.nextColor.Count; annotsCounter++)
			{
				if (this.nextColor[annotsCounter].AnnotationDictionary.DeployRegistry("/Subtype", "") == "/Widget")
				{
					PdfCosDictionary widgetDict = ContextResolver.FlattenField(this.nextColor[annotsCounter].AnnotationDictionary);
					if (widgetDict != null)
					{
						// Each flattened widget dictionary gets the form dictionary under
						// /AcroForm before CreateField runs. The annotation slot is then replaced
						// by the field's first widget, so Annotations and Fields share that widget
						// object.
						widgetDict[PdfNames.AcroForm] = addressPosition;
						PdfField field = ContextResolver.CreateField(widgetDict, true);
						this.nextColor[annotsCounter] = field.Widgets[0];
						this.optionsList.Add(field);
					}
				}
			}

			this.optionsList.IgnorePageRotation = false;
		}

		internal void FlattenWidgets(bool addressPosition)
		{
			PdfCosStream streamToEdit = null;
			bool assignResourcesInStreamFlag = true;

			if (this.ContentStreamContainer != null)
			{
				PdfCosArray contentArray = this.ContentStreamContainer[PdfNames.Contents] as PdfCosArray;

				// A content stream tagged with the ServerHelper marker entry is reused as the
				// target. If several match, the last one is used, and a reused stream is not added
				// to /Contents again.
				for (int counter = 0; counter < contentArray.Length; counter++)
				{
					PdfCosStream currentContent = contentArray[counter] as PdfCosStream;
					if (currentContent != null)
					{
						if (currentContent.GetKeyValueAsString(ServerHelper.activeWrapper, "") == ServerHelper.outputCache.Value)
						{
							streamToEdit = currentContent;
							assignResourcesInStreamFlag = false;
						}
					}
				}

				if (streamToEdit == null)
				{
					streamToEdit = new PdfCosStream();
					streamToEdit[ServerHelper.activeWrapper] = ServerHelper.outputCache;
					streamToEdit.InternalStream = new PdfBlockStream();
				}

				bool anyRenderedWidget = false;

				// The index advances only past non-widget annotations, because removing a widget
				// shifts the next one into the same slot.
				for (int widgetCounter = 0; widgetCounter < this.nextColor.Count; )
				{
					PdfFieldWidget currentWidget = this.nextColor[widgetCounter] as PdfFieldWidget;

					if (currentWidget != null)
					{
						// Only Visible and Unavailable widgets are drawn into the stream, but
						// every widget is removed from the page.
						if (currentWidget.Visibility == PdfFieldWidgetVisibility.Visible || currentWidget.Visibility == PdfFieldWidgetVisibility.Unavailable)
						{
							currentWidget.ExtractQueue(streamToEdit.InternalStream, addressPosition);

							anyRenderedWidget = true;
						}

						this.nextColor.Remove(currentWidget);
					}
					else
					{
						widgetCounter++;
					}
				}

				this.optionsList.Clear();

				// A new stream is attached only if it received at least one widget drawing, so
				// pages without visible widgets gain no empty stream.
				if (anyRenderedWidget && assignResourcesInStreamFlag)
				{
					contentArray.Add(streamToEdit);
				}
			}
		}
		internal void PrepareForSave(int addressPosition)
		{
			PdfCosDictionary resources = this.GetOwnResources(); // Resources of this page

			if (resources != null)
			{
				// A fresh font cache is used for each call, so fonts are shared only within this
				// page's resources.
				Dictionary<PdfCosDictionary, PdfCosDictionary> fontsCache = new Dictionary<PdfCosDictionary, PdfCosDictionary>();

				// Flatten resources and fonts
				NETStandard.ViewTable.EmbedFonts(resources, fontsCache, addressPosition);
			}

			if (this.nextColor != null)
			{
				// Create appearances for widgets
				for (int annotsCounter = 0; annotsCounter < this.nextColor.Count; annotsCounter++)
				{
					// Every annotation receives the same save flag.
					this.nextColor[annotsCounter].PrepareForSave(addressPosition);
				}
			}
		}

		internal override void PrepareContentStream()
		{
			// Both hooks write into the SortGroup stream of the current graphics. This one
			// restores the graphics state.
			DialogStream.RestoreGraphicsState(windowCache.SortGroup.InternalStream);
		}

		internal override void FinalizeContentStream()
		{
			DialogStream.SaveGraphicsState(windowCache.SortGroup.InternalStream);

			// The coordinate system is flipped to y-down over the effective box and rotation, so
			// drawing uses visual, top-left-origin coordinates.
			var tempCropBox = this.sessionLength != null ? this.sessionLength : this.parentUri;

			DialogStream.SetYDownCoordinateSystem(windowCache.SortGroup.InternalStream, tempCropBox.LLX, tempCropBox.LLY, tempCropBox.URX, tempCropBox.URY, this.Rotation);

		}

		internal override PdfOptionalContentGroup GetOptionalContentGroup(string addressPosition)
		{
			// Looks up a group by the resource name that LoadOptionalContentGroups used as its
			// index.
			return this.OptionalContentGroups[addressPosition];
		}

		private void RemoveImageXObjects(PdfCosDictionary addressPosition, Dictionary<PdfCosStream, bool> activeWrapper)
		{
			PdfCosDictionary xObjectDict = addressPosition[PdfNames.XObject] as PdfCosDictionary;

			if (xObjectDict != null)
			{
				foreach (string xobjectKey in xObjectDict.Keys)
				{
					PdfCosStream xObject = xObjectDict[xobjectKey] as PdfCosStream;
					if (xObject != null)
					{
						// Each stream is visited once, so form XObjects shared between resources,
						// or referring back to each other, are not processed again.
						if (!activeWrapper.ContainsKey(xObject))
						{
							activeWrapper[xObject] = true;

							if (xObject.GetKeyValueAsString(PdfNames.Subtype, "") == "/Image")
							{
								// Image XObjects are removed from the resources. Form XObjects
								// stay, but their own resources are searched recursively.
								xObjectDict[xobjectKey] = null;
							}

							PdfCosDictionary xObjResources = xObject[PdfNames.Resources] as PdfCosDictionary;
							if (xObjResources != null)
							{
								this.RemoveImageXObjects(xObjResources, activeWrapper);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the page.
		/// Use this method when saving the PDF document in progressive manner.
		/// </summary>
		/// <remarks>
		/// Call <see cref="PdfFixedDocument.BeginSave()"/> method to initialize saving process. 
		/// Save the pages and images, and call <see cref="PdfFixedDocument.EndSave()"/> to finish the saving process and 
		/// to free up resources.
		/// </remarks>
		/// <example>
		/// See an example at <see cref="PdfFixedDocument.BeginSave()"/>.
		/// </example>
		public void Save()
		{
			if (this.handlerLength == null)
			{
				throw new InvalidOperationException("The page must be included in a document before it can be saved.");
			}

			if (this.handlerLength.IncrementalSaveState == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the page.");
			}

			// Runs first so that optional content groups used in the content are registered in the
			// document before the page's objects are written.
			if (this.handlerLength.IncrementalSaveState.StandardFormatter != null)
			{
				// This ensure that all optional content groups used in content are added to the document optional content property dictionary
				this.handlerLength.IncrementalSaveState.StandardFormatter.DeployDatabase(this.handlerLength, false);
			}

			Dictionary<GroupToken, bool> subObjects = this.handlerLength.DisableMenuItem.Catalog.OpenFunction(this.contentStreamContainer);

			long nextFreeObjNumber = this.handlerLength.IncrementalSaveState.NextObjectNumber;

			// Numbers are assigned to all objects first, starting at NextObjectNumber, and written
			// only afterwards. Example: with NextObjectNumber 10 and three objects taking one
			// number each, they get 10, 11 and 12, and the xref is sized up to 12.
			foreach (KeyValuePair<GroupToken, bool> kv in subObjects)
			{
				nextFreeObjNumber = kv.Key.AssignObjectNumber(this.handlerLength.IncrementalSaveState, nextFreeObjNumber);
			}

			this.handlerLength.IncrementalSaveState.EnsureXrefCapacity(nextFreeObjNumber - 1);

			PdfCosDictionaryContainer currentSubObjDict = null;

			foreach (KeyValuePair<GroupToken, bool> kv in subObjects)
			{
				currentSubObjDict = kv.Key as PdfCosDictionaryContainer;
				// Dictionaries that carry the ServerHelper.activeSyncObject entry are numbered but
				// not written here.
				if (currentSubObjDict == null || currentSubObjDict[NETStandard.ServerHelper.activeSyncObject] == null)
				{
					kv.Key.Write(this.handlerLength.IncrementalSaveState, kv.Key.Number);
				}
			}

			this.handlerLength.IncrementalSaveState.NextObjectNumber = nextFreeObjNumber;

			// After saving, the page no longer holds annotations, fields or graphics, so
			// Annotations, Fields and Graphics return null.
			this.nextColor = null;

			this.optionsList = null;

			this.queryCollection = null;

			this.previousLog = null;

			this.windowCache = null;

			PdfCosDictionary resourcesDict = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

			// QuoteDeployment is called on the page dictionary, and only /Parent, /Resources and
			// /Type are set back on it afterward.
			PdfCosObject pageParentObj = this.contentStreamContainer[PdfNames.Parent];

			this.contentStreamContainer.QuoteDeployment();

			this.contentStreamContainer[PdfNames.Parent] = pageParentObj;

			this.contentStreamContainer[PdfNames.Resources] = resourcesDict;

			this.contentStreamContainer[PdfNames.Type] = PdfNames.Page;

			if (resourcesDict != null)
			{
				Dictionary<PdfCosStream, bool> processStreamDictionary = new Dictionary<PdfCosStream, bool>();

				// The visited map is used only for this walk and is cleared when it ends.
				this.RemoveImageXObjects(resourcesDict, processStreamDictionary);

				processStreamDictionary.Clear();
			}
		}

		/// <summary>
		/// Saves the custom images used in page.
		/// Use this method when saving the PDF document in progressive manner.
		/// </summary>
		/// <remarks>
		/// Call <see cref="PdfFixedDocument.BeginSave()"/> method to initialize saving process. 
		/// Save the pages and images, and call <see cref="PdfFixedDocument.EndSave()"/> to finish the saving process and 
		/// to free up resources.
		/// </remarks>
		/// <example>
		/// See an example at <see cref="PdfFixedDocument.BeginSave()"/>.
		/// </example>
		public void SaveImages()
		{
			if (this.handlerLength == null)
			{
				throw new InvalidOperationException("The page must be included in a document before images can be saved.");
			}

			if (this.handlerLength.IncrementalSaveState == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
			}

			List<GroupToken> customImages = new List<GroupToken>();

			PdfCosDictionary resourcesDict = this.contentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
			if (resourcesDict != null)
			{
				PdfCosDictionary xObjectDict = resourcesDict[PdfNames.XObject] as PdfCosDictionary;

				if (xObjectDict != null)
				{

					// Collects the objects returned for every stream XObject in the page's own
					// resources; XObjects inside nested forms are not visited.
					foreach (string xobjectKey in xObjectDict.Keys)
					{
						PdfCosStream xObject = xObjectDict[xobjectKey] as PdfCosStream;

						if (xObject != null)
						{
							Dictionary<GroupToken, bool> subObjects = this.handlerLength.DisableMenuItem.Catalog.OpenFunction(xObject);

							foreach (KeyValuePair<GroupToken, bool> kv in subObjects)
							{
								customImages.Add(kv.Key);
							}
						}
					}
				}
			}

			long nextFreeObjNumber = this.handlerLength.IncrementalSaveState.NextObjectNumber;
			for (int i = 0; i < customImages.Count; i++)
			{
				nextFreeObjNumber = customImages[i].AssignObjectNumber(this.handlerLength.IncrementalSaveState, nextFreeObjNumber);
			}

			this.handlerLength.IncrementalSaveState.EnsureXrefCapacity(nextFreeObjNumber - 1);

			for (int i = 0; i < customImages.Count; i++)
			{
				// Writing follows the same order as numbering: assign all, size the xref, write
				// all, then advance NextObjectNumber.
				customImages[i].Write(this.handlerLength.IncrementalSaveState, customImages[i].Number);
			}

			this.handlerLength.IncrementalSaveState.NextObjectNumber = nextFreeObjNumber;

			for (int i = 0; i < customImages.Count; i++)
			{
				PdfCosStream xObject = customImages[i] as PdfCosStream;

				if (xObject != null)
				{
					// Once an image is written its data is released by clearing InternalStream.
					// The resource entry itself stays in place.
					xObject.InternalStream = null;
				}
			}
		}

		/// <summary>
		/// Saves the contents (graphics) of the page.
		/// Use this method when saving the PDF document in progressive manner.
		/// </summary>
		/// <remarks>
		/// Call <see cref="PdfFixedDocument.BeginSave()"/> method to initialize saving process. 
		/// Save the pages and images, and call <see cref="PdfFixedDocument.EndSave()"/> to finish the saving process and 
		/// to free up resources.
		/// </remarks>
		/// <example>
		/// See an example at <see cref="PdfFixedDocument.BeginSave()"/>.
		/// </example>
		public void SaveGraphics()
		{

			if (this.handlerLength == null)
			{
				throw new InvalidOperationException("The page must be included in a document before images can be saved.");
			}

			if (this.handlerLength.IncrementalSaveState == null)
			{
				throw new InvalidOperationException("Save procedure must be initiated using PdfDocument.BeginSave before saving the images.");
			}

			long nextFreeObjNumber = this.handlerLength.IncrementalSaveState.NextObjectNumber;
			// /Contents is read as an array, which is what the page constructors and
			// AddGraphicsLayers leave in place.
			PdfCosArray contentArray = this.contentStreamContainer[PdfNames.Contents] as PdfCosArray;

			for (int i = 0; i < contentArray.Length; i++)
			{
				PdfCosStream tempStream = contentArray[i] as PdfCosStream;
				if (tempStream != null)
				{
					// Only streams with a /Filter entry are numbered and written here; other
					// content streams are left for a later stage.
					if (tempStream[PdfNames.Filter] != null)
					{
						nextFreeObjNumber = tempStream.FreeSolution(this.handlerLength.IncrementalSaveState, nextFreeObjNumber);
					}
				}
			}

			this.handlerLength.IncrementalSaveState.EnsureXrefCapacity(nextFreeObjNumber - 1);

			for (int i = 0; i < contentArray.Length; i++)
			{
				PdfCosStream tempStream = contentArray[i] as PdfCosStream;

				if (tempStream != null)
				{
					if (tempStream[PdfNames.Filter] != null)
					{
						tempStream.DetachPlugin(this.handlerLength.IncrementalSaveState, tempStream.HidePackage);
						// Each written stream's data is released to free memory.
						tempStream.InternalStream = null;
					}
				}
			}

			this.handlerLength.IncrementalSaveState.NextObjectNumber = nextFreeObjNumber;
		}

		/// <summary>
		/// Converts visual (upper left corner origin) point to standard (lower left corner origin) point.
		/// </summary>
		/// <param name="point">Visual point to convert.</param>
		/// <returns>Standard point.</returns>
		public PdfPoint ConvertVisualPointToStandardPoint(PdfPoint point)
		{
			// The point math, which depends on the page box and rotation, is done by ViewTable.
			return ViewTable.ToStandardPoint(point, this);
		}

		/// <summary>
		/// Converts standard (lower left corner origin) point to visual (upper left corner origin) point.
		/// </summary>
		/// <param name="point">Standard point to convert.</param>
		/// <returns>Visual point.</returns>
		public PdfPoint ConvertStandardPointToVisualPoint(PdfPoint point)
		{
			return ViewTable.ToVisualPoint(point, this);
		}

		/// <summary>
		/// Converts visual (upper left corner origin) rectangle to standard (lower left corner origin) rectangle.
		/// </summary>
		/// <param name="visualRectangle">Visual rectangle to convert.</param>
		/// <returns>Standard rectangle.</returns>
		public PdfStandardRectangle ConvertVisualRectangleToStandardRectangle(PdfVisualRectangle visualRectangle)
		{
			PdfPoint upperLeftCorner = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left, visualRectangle.Top));
			PdfPoint lowerRightCorner = this.ConvertVisualPointToStandardPoint(new PdfPoint(visualRectangle.Left + visualRectangle.Width, visualRectangle.Top + visualRectangle.Height));

			// Two opposite corners are converted and sorted with Min and Max, so the result is a
			// valid lower-left/upper-right rectangle whichever axes the rotation flips.
			return new PdfStandardRectangle(Math.Min(upperLeftCorner.X, lowerRightCorner.X), Math.Min(upperLeftCorner.Y, lowerRightCorner.Y), Math.Max(upperLeftCorner.X, lowerRightCorner.X), Math.Max(upperLeftCorner.Y, lowerRightCorner.Y));
		}

		/// <summary>
		/// Converts standard (lower left corner origin) rectangle to visual (upper left corner origin) rectangle.
		/// </summary>
		/// <param name="standardRectangle">Standard rectangle to convert.</param>
		/// <returns>Visual rectangle.</returns>
		public PdfVisualRectangle ConvertStandardRectangleToVisualRectangle(PdfStandardRectangle standardRectangle)
		{
			PdfPoint upperLeftCorner = this.ConvertStandardPointToVisualPoint(standardRectangle.LL);
			PdfPoint lowerRightCorner = this.ConvertStandardPointToVisualPoint(standardRectangle.UR);

			// The visual rectangle uses the smaller converted coordinates as its left and top, and
			// absolute differences as its width and height, so a rotation that swaps corners still
			// gives positive sizes.
			return new PdfVisualRectangle(Math.Min(upperLeftCorner.X, lowerRightCorner.X), Math.Min(upperLeftCorner.Y, lowerRightCorner.Y), Math.Abs(lowerRightCorner.X - upperLeftCorner.X), Math.Abs(lowerRightCorner.Y - upperLeftCorner.Y));

		}
	}
}
