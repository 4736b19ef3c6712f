/*
 * Exposes one PDF form widget annotation as typed properties that read and write its COS
 * dictionary directly. Border and background colors and rotation live in the MK subdictionary,
 * border width in BS, flags in F, and focus and blur actions in AA. Text color and font live in
 * the DA operator string, which is parsed when reading and rebuilt when writing. Each setter that
 * changes the look calls InvalidateAppearance so the appearance is redrawn. BuildAppearance and
 * BuildAppearanceBBox paint the background fill and border stroke into an appearance content
 * stream for derived widgets to use.
 */
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.LogicalStructure;
using System;
using System.Collections.Generic;
using System.Globalization;

using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
	/// Represents a single widget annotation that is part of PDF document interactive form field.
	/// </summary>
	public partial class PdfFieldWidget : PdfAnnotation
	{
		#region Private fields

		/// <summary>
		/// Owning field. It is null until the widget is inserted into a field's widget collection,
		/// which assigns it through the internal Field setter and clears it again on removal.
		/// </summary>
		private PdfField parentField;

		/// <summary>
		/// Cached action objects. The setters also write them into the AA dictionary, and
		/// InitAdditionalActions reads them back from an existing dictionary.
		/// </summary>
		private PdfAction onFocus;

		private PdfAction onBlur;

		/// <summary>
		/// Font taken from the Tf operator in DA by InitProperties or assigned through Font. Its
		/// ResourceName and Size are what get written back into DA.
		/// </summary>
		private PdfFont font;

		#endregion

        #region Protected fields

        /// <summary>
        /// Gets or sets <see cref="PdfFont"/> used when generating appearance.
        /// </summary>
        protected PdfFont appearanceFont;

        #endregion

        #region Constructors

        /// <summary>
        /// New widgets start with Subtype Widget and a BS dictionary with width 1, so BorderWidth
        /// reads 1 without any further setup.
        /// </summary>
        internal PdfFieldWidget() : base()
		{
			this.dictionary[PdfNames.Subtype] = PdfNames.Widget;

			PdfCosDictionary borderStyle = new PdfCosDictionary();
			borderStyle[PdfNames.S] = PdfNames.S; // PdfFieldWidgetBorderStyle.Solid
			borderStyle[PdfNames.W] = new PdfCosNumber(1); // 1 = 1pt border width

			this.dictionary[PdfNames.BS] = borderStyle;

			this.annotationType = PdfAnnotationType.Widget;
		}

		/// <summary>
		/// Wraps an existing widget dictionary, so the focus and blur actions already stored under
		/// AA are loaded right away.
		/// </summary>
		internal PdfFieldWidget(PdfCosDictionary dictionary) : base(dictionary)
		{
			this.annotationType = PdfAnnotationType.Widget;
			InitAdditionalActions();
		}

		#endregion Constructors

		#region Public properties

		/// <summary>
		/// Gets <see cref="PdfField"/> the widget belongs to.
		/// </summary>
		public PdfField Field
		{
			get
			{
				return this.parentField;
			}
			// Only the widget collection should assign this. It throws if a widget that already
			// has a Field is inserted again.
			internal set
			{
				this.parentField = value;
			}
		}

		/// <summary>
		/// Gets or sets action when field widget becomes active.
		/// </summary>
		public PdfAction Focus
		{
			get
			{
				return this.onFocus;
			}
			set
			{
				this.onFocus = value;
				// Writes the action under /Fo in the AA dictionary. Blur uses /Bl the same way.
				AddAdditionalAction("/Fo", this.onFocus);
			}
		}

		/// <summary>
		/// Gets or sets action when field widget is left after being active.
		/// </summary>
		public PdfAction Blur
		{
			get
			{
				return this.onBlur;
			}
			set
			{
				this.onBlur = value;
				AddAdditionalAction("/Bl", this.onBlur);
			}
		}
		
		/// <summary>
		/// Gets or sets border color of the field widget.
		/// </summary>
		public PdfColor BorderColor
		{
			get 
			{
				PdfColor color = null;

				PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;
				if(mkDictionary != null)
				{
					// The number of entries in BC picks the color space: 1 is gray, 3 is RGB and 4
					// is CMYK. Any other count, including an empty array, returns null.
					PdfCosArray components = mkDictionary.GetArray("/BC", null);

					if(components != null)
					{
						double[] values = components.ToDoubleArray();

						// gray, rgb or cmyk
						switch(values.Length)
						{
							case 1:
								color = new PdfGrayColor(values[0]);
								break;
							case 3:
								// RGB components are scaled from 0..1 to bytes with rounding. For
								// example 0.5 * 255 + 0.5 = 128.0, which becomes byte 128.
								color = new PdfRgbColor((byte)((values[0] * 255) + 0.5), (byte)((values[1] * 255) + 0.5), (byte)((values[2] * 255) + 0.5));
								break;
							case 4:
								color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
							default:
								break;
						}
					}
				}

				return color;
			}

			set
			{
				if(value != null)
				{
					if(value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BorderColor", "BorderColor must be Gray, RGB or CMYK.");
					}

					PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;

					if(mkDictionary == null)
					{
						mkDictionary = new PdfCosDictionary();
						this.dictionary[PdfNames.MK] = mkDictionary;
					}

					// Stores the color's COS components as the BC array, replacing any earlier
					// border color.
					PdfCosArray components = new PdfCosArray(value.CosComponents);
					mkDictionary[PdfNames.BC] = components;
				}
				else
				{
					PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;

					if(mkDictionary != null)
					{
						mkDictionary[PdfNames.BC] = null;

						// Removing the last MK entry also removes MK itself, so a cleared widget
						// carries no empty MK dictionary.
						if(mkDictionary.Count == 0)
						{
							this.dictionary[PdfNames.MK] = null;
						}
					}
				}

				// Runs for both setting and clearing, so the appearance is always rebuilt after
				// this setter.
				InvalidateAppearance();
			}
		}
		
		/// <summary>
		/// Gets or sets border width of the field widget.
		/// </summary>
		public double BorderWidth
		{
			get 
			{
				// A missing BS dictionary or a missing W entry reads as width 1, the same default
				// the new-widget constructor writes.
				double borderWidth = 1;

				PdfCosDictionary bdDictionary = this.dictionary[PdfNames.BS] as PdfCosDictionary;

				if(bdDictionary != null)
				{
					borderWidth = bdDictionary.GetNumber("/W", 1d);
				}

				return borderWidth;
			}

			set
			{
				if(value < 0)
				{
					throw new ArgumentOutOfRangeException("BorderWidth");
				}
				else if(value != this.BorderWidth)
				{
					// This is reached only when the width really changes. Setting the current
					// value writes nothing and does not invalidate the appearance.
					PdfCosDictionary bdDictionary = this.dictionary[PdfNames.BS] as PdfCosDictionary;

					if(bdDictionary == null)
					{
						bdDictionary = new PdfCosDictionary();
						this.dictionary[PdfNames.BS] = bdDictionary;

						// A BS dictionary created here gets the same style entry the constructor
						// writes, so it has a style as well as a width.
						bdDictionary[PdfNames.S] = PdfNames.S; // PdfFieldWidgetBorderStyle.Solid
					}

					bdDictionary[PdfNames.W] = new PdfCosNumber(value);
					InvalidateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets background color of the field widget.
		/// </summary>
		public PdfColor BackgroundColor
		{
			get 
			{
				PdfColor color = null;

				PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;
				if(mkDictionary != null)
				{
					// Same decoding as BorderColor, but it reads BG. BuildAppearance fills the
					// widget rectangle with the result.
					PdfCosArray components = mkDictionary.GetArray("/BG", null);
					if(components != null)
					{
						double[] values = components.ToDoubleArray();

						// gray, rgb or cmyk
						switch(values.Length)
						{
							case 1:
								color = new PdfGrayColor(values[0]);
								break;
							case 3:
								color = new PdfRgbColor((byte)((values[0] * 255) + 0.5), (byte)((values[1] * 255) + 0.5), (byte)((values[2] * 255) + 0.5));
								break;
							case 4:
								color = new PdfCmykColor(values[0], values[1], values[2], values[3]);
								break;
							default:
								break;
						}
					}
				}

				return color; 
			}

			set
			{
				if(value != null)
				{
					if(value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("BackgroundColor", "BackgroundColor must be Gray, RGB or CMYK.");
					}

					PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;

					if(mkDictionary == null)
					{
						mkDictionary = new PdfCosDictionary();
						this.dictionary[PdfNames.MK] = mkDictionary;
					}

					PdfCosArray components = new PdfCosArray(value.CosComponents);
					mkDictionary[PdfNames.BG] = components;
				}
				else
				{
					PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;

					if(mkDictionary != null)
					{
						mkDictionary[PdfNames.BG] = null;

						if(mkDictionary.Count == 0)
						{
							this.dictionary[PdfNames.MK] = null;
						}
					}
				}

				InvalidateAppearance();
			}
		}

		/// <summary>
		/// Gets or sets the text color of the field widget.
		/// </summary>
		public PdfColor TextColor
		{
			get
			{
				PdfColor color = null;

				// The color is recovered by scanning the DA operator text, for example "... 1 0 0
				// rg". With no DA text the result is null.
				string operators = this.dictionary.GetDefaultAppearanceText();
				if(operators != "")
				{
					// split operators
					string[] splitedOperators = operators.Split(new Char[] { ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

					// Scans from the end, so the last color operator in DA wins, matching how a
					// later operator overrides an earlier one in a content stream.
					for(int index = splitedOperators.Length - 1; index >= 0; index--)
					{
						string currOperator = splitedOperators[index];
						if(currOperator == "g")
						{
							// gray
							double grayVal = double.Parse(splitedOperators[index - 1], NumberStyles.Float, CultureInfo.InvariantCulture);

							color = new PdfGrayColor(grayVal);
							break;
						}
						else if(currOperator == "rg")
						{
							// rgb
							double rVal = double.Parse(splitedOperators[index - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
							// Operands are read backwards from "rg", so the value passed first to
							// PdfRgbColor is the one three positions before the operator. For "0
							// 0.5 1 rg", "0" becomes red and "1" becomes blue.
							double gVal = double.Parse(splitedOperators[index - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
							double bVal = double.Parse(splitedOperators[index - 3], NumberStyles.Float, CultureInfo.InvariantCulture);

							color = new PdfRgbColor((byte)((bVal * 255) + 0.5), (byte)((gVal * 255) + 0.5), (byte)((rVal * 255) + 0.5));
							break;
						}
						else if(currOperator == "k")
						{
							// cmyk
							double kVal = double.Parse(splitedOperators[index - 1], NumberStyles.Float, CultureInfo.InvariantCulture);
							// For "k" the operand four places before the operator is cyan. For
							// "0.1 0.2 0.3 0.4 k" this gives C=0.1, M=0.2, Y=0.3 and K=0.4.
							double yVal = double.Parse(splitedOperators[index - 2], NumberStyles.Float, CultureInfo.InvariantCulture);
							double mVal = double.Parse(splitedOperators[index - 3], NumberStyles.Float, CultureInfo.InvariantCulture);
							double cVal = double.Parse(splitedOperators[index - 4], NumberStyles.Float, CultureInfo.InvariantCulture);

							color = new PdfCmykColor(cVal, mVal, yVal, kVal);

							break;
						}
						else if(currOperator == "sc")
						{
							//gray, rgb, cmyk
							List<double> doubles = new List<double>();
							// The "sc" operator has a variable number of operands. Numbers are
							// collected backwards until a token fails to parse, which is usually
							// the previous operator. The count then picks gray, RGB or CMYK. For
							// any other count the scan continues toward earlier operators.
							for(int _index = index - 1; _index >= 0; _index--)
							{
								double _double = 0;
								if(!double.TryParse(splitedOperators[_index], NumberStyles.Float, CultureInfo.InvariantCulture, out _double))
								{
									break;
								}
								else
								{
									doubles.Insert(0, _double);
								}
							}

							// gray, rgb or cmyk
							switch(doubles.Count)
							{
								case 1:
									color = new PdfGrayColor(doubles[0]);
									break;
								case 3:
									color = new PdfRgbColor((byte)((doubles[0] * 255) + 0.5), (byte)((doubles[1] * 255) + 0.5), (byte)((doubles[2] * 255) + 0.5));
									break;
								case 4:
									color = new PdfCmykColor(doubles[0], doubles[1], doubles[2], doubles[3]);
									break;
								default:
									break;
							}

							if(color != null)
							{
								break;
							}
						}
					}
				}
				
				return color;
			}
			set
			{
				if(value != null)
				{
					if(value.ColorSpace.Type != PdfColorSpaceType.Gray && value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
					{
						throw new ArgumentOutOfRangeException("TextColor", "TextColor must be Gray, RGB or CMYK.");
					}
				}
				
				// DA is rebuilt from the current font and the new color. A null color writes a DA
				// with only the font operator.
				SetDefaultAppearance(font, value);

				InvalidateAppearance();
			}
		}

		/// <summary>
		/// Specifies the number of degrees by which the widget annotation is rotated counterclockwise relative to the page.
		/// </summary>
		public override int Rotation
		{
			get 
			{
				int rotation = 0;

				PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;
				if(mkDictionary != null)
				{
					rotation = mkDictionary.GetInteger("/R", 0);
				}

				return rotation;
			}
			set
			{
				// Only quarter turns are accepted. Any other value throws before the dictionary is
				// touched.
				if(value != 0 && value != 90 && value != 180 && value != 270)
				{
					throw new ArgumentOutOfRangeException("Rotation");
				}
				
				// Changes are written to MK /R and the appearance is invalidated only when the
				// value differs from the one already stored.
				if(value != this.Rotation)
				{
					PdfCosDictionary mkDictionary = this.dictionary[PdfNames.MK] as PdfCosDictionary;

					if(mkDictionary == null)
					{
						mkDictionary = new PdfCosDictionary();
						this.dictionary[PdfNames.MK] = mkDictionary;
					}

					mkDictionary[PdfNames.R] = new PdfCosNumber(value); 

					InvalidateAppearance();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the field widget.
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return this.font;
			}
			set
			{
				this.font = value;

				// Subsetting is turned off for TrueType fonts, so the font is not reduced to the
				// glyphs used so far. Field text may change after the font is chosen.
				if(this.font is PdfTrueTypeFont)
				{
					((PdfTrueTypeFont)this.font).Subset = false;
				}

				// The current text color is read from the old DA before DA is rewritten, so
				// changing the font keeps the color.
				SetDefaultAppearance(this.font, this.TextColor);

				InvalidateAppearance();
			}
		}

        /// <summary>
        /// Gets or sets font with specified encoding and with specified type to use with the text field widget appearance.
        /// </summary>
		public PdfFont AppearanceFont
		{
			get
			{
				return this.appearanceFont;
			}

			set
			{
				// This only stores the font. Unlike Font, it writes nothing to DA or DR and does
				// not invalidate the appearance.
				this.appearanceFont = value;
			}
		}

        /// <summary>
        /// Specifies the different visibility states of annotations.
        /// </summary>
        public PdfFieldWidgetVisibility Visibility
		{
			get 
			{ 
				PdfFieldWidgetVisibility visibility = PdfFieldWidgetVisibility.Visible;

				// The flags are checked in priority order: Hidden first, then NoView, then Print.
				// A widget with none of these flags set reads as VisibleNonPrintable.
				int type = 3;
				if(this.Hidden)
				{
					type = 0;
				}
				else if(this.NoView)
				{
					type = 1;
				}
				else if(this.Print)
				{
					type = 3;
				}
				else
				{
					type = 2;
				}

				switch (type)
				{
					case 3:
						visibility = PdfFieldWidgetVisibility.Visible;
						break;
					case 2:
						visibility = PdfFieldWidgetVisibility.VisibleNonPrintable;
						break;
					case 1:
                        visibility = PdfFieldWidgetVisibility.HiddenPrintable;
						break;
					case 0:
                        visibility = PdfFieldWidgetVisibility.Hidden;
						break;
				}

				return visibility; 
			}

			// The enum value is cast straight to an integer and replaces the whole F entry, so any
			// other annotation flags stored there are lost.
			set 
			{
				// replace all flags
				this.dictionary[PdfNames.F] = new PdfCosNumber((int)value);
			}
		}

        /// <summary>
        /// Gets and sets the form field widget tab order.
        /// Note: Get operation is affected if a new form field widget is added to a page collection and it has default TabOrder.
        /// </summary>
		public int TabOrder
		{
			get
			{
				// Tab order is the zero-based position of this widget among the widget annotations
				// on its page. For annotations [Link, WidgetA, Text, this], the counter goes from
				// -1 to 0 at WidgetA and to 1 at this, so the result is 1. A widget with no page
				// gets -1.
				int tabOrder = -1;

				if(this.page != null)
				{
					for(int index = 0; index < this.page.Annotations.Count; index++)
					{
						if(this.page.Annotations[index].Type == PdfAnnotationType.Widget)
						{
							tabOrder++;
						}

						if(this.page.Annotations[index] == this)
						{
							break;
						}
					}
				}

				return tabOrder;
			}

			set
			{
				// Negative targets are clamped to 0. A widget without a page cannot be reordered
				// and is left unchanged.
				if(value < 0)
				{
					value = 0;
				}

				int currentTabOrder = this.TabOrder;
				if(currentTabOrder != value && this.page != null)
				{
					// The scale value is how many widgets to pass. The loops walk the annotation
					// list in that direction, counting every annotation stepped over in
					// newDistance. For example, moving from tab order 1 to 0 in [Link, WidgetA,
					// Text, this] steps over Text and WidgetA, so newDistance is -2. If the target
					// is past the last widget, the walk stops at the end of the list.
					int scale = value - currentTabOrder;

					int newDistance = 0;

					int currentIndex = this.page.Annotations.IndexOf(this);
					
					if(scale < 0)
					{
						for(int index = currentIndex - 1; index >= 0; index--)
						{
							newDistance--;
							if(this.page.Annotations[index].Type == PdfAnnotationType.Widget)
							{
								scale++;
							}

							if(scale == 0)
							{
								break;
							}
						}
					}
					else
					{
						for(int index = currentIndex + 1; index < this.page.Annotations.Count; index++)
						{
							newDistance++;
							if(this.page.Annotations[index].Type == PdfAnnotationType.Widget)
							{
								scale--;
							}

							if(scale == 0)
							{
								break;
							}
						}
					}

					// The widget is shifted by a count of annotations, not widgets, so any
					// non-widget annotations it passes are kept in their relative order.
					this.page.Annotations.MoveAnnotation(this, newDistance);
				}
			}
		}

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Flattens the widget annotation by stamping it with a normal appearance.
		/// </summary>
		/// <param name="structureElement">PDF document logical structure element.</param>
		public override void Flatten(PdfStructureElement structureElement)
		{
			// The page is captured before base.Flatten and reassigned afterwards, so this.page
			// points at the original page while the field is detached below.
			PdfPage page = this.Page;

			base.Flatten(structureElement);

			this.page = page;

			// remove field from page fields if this is the only widget of the field
			if(this.Field.Widgets.Count == 1)
			{
				// A field whose only widget is flattened is removed from the page's fields
				// entirely. Otherwise only this widget leaves the field's collection. The page
				// reference is then cleared.
				this.page.Fields.Remove(this.Field);
			}
			else // remove only widget from field
			{
				this.Field.Widgets.Remove(this);
			}

			this.page = null;
		}

		#endregion Public methods

		#region Private methods

		/// <summary>
		/// Recovers the font from the Tf operator in DA. Splitting on '/' strips the slash from the
		/// resource name, so it is added back before the resource lookup.
		/// </summary>
		internal override void InitProperties()
		{
			base.InitProperties();

			string fontResourceName = "";
			double fontSize = 0;

			// get widget font size plus font name
			string operators = this.dictionary.GetDefaultAppearanceText();
			if(operators != "")
			{
				// split operators
				string[] splitedOperators = operators.Split(new Char[] { ' ', '\r', '\n', '/' }, StringSplitOptions.RemoveEmptyEntries);

				// find Tf operator which indicates font size information
				for(int index = splitedOperators.Length - 1; index >= 0; index--)
				{
					// The loop never breaks, so when DA holds several Tf operators the values kept
					// are those from the first one in the string.
					if(splitedOperators[index] == "Tf")
					{
						if(index - 2 >= 0)
						{
							// The name token sits two places before Tf and the size one place
							// before. For "/F1 12 Tf" this gives "/F1" and size 12.
							fontResourceName = "/" + splitedOperators[index - 2];
						}

						double.TryParse(splitedOperators[index - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out fontSize);
					}
				}
			}

			if(fontResourceName != "")
			{
				PdfCosDictionary fontResourceDictionary = this.dictionary.ResolveFontResource(fontResourceName);

				if(fontResourceDictionary != null)
				{
					// Without a resolvable font resource, the font field keeps whatever it held
					// before. The size parsed from DA replaces the size loaded from the font
					// dictionary.
					this.font = PdfFont.FromDictionary(fontResourceDictionary);
					
					if(this.font != null)
					{
						// restore font size stored in DA operator
						this.font.Size = fontSize;
					}
				}
			}
		}

		/// <summary>
		/// Initializes field widget with information from widget dictionary.
		/// </summary>
		internal override void InitAdditionalActions()
		{
			// Reads /Fo and /Bl from AA into the cached focus and blur fields after the base class
			// loads its own actions.
			base.InitAdditionalActions();

			PdfCosDictionary additionalActionsDictionary = this.dictionary[PdfNames.AA] as PdfCosDictionary;
			if(additionalActionsDictionary != null)
			{
				InitAdditionalAction(additionalActionsDictionary, "/Fo", ref this.onFocus);
				InitAdditionalAction(additionalActionsDictionary, "/Bl", ref this.onBlur);
			}
		}

		/// <summary>
		/// Gets string representation of default appearance defined in widget.
		/// </summary>
		/// <param name="font">Field widget font.</param>
		/// <param name="textColor">Field widget text color.</param>
		/// <returns>String representation of default appearance defined in widget.</returns>
		internal virtual string GetDefaultAppearanceString(PdfFont font, PdfColor textColor)
		{
			string fontOperator;

			if(font != null)
			{
				// Sizes and components are written culture-invariant with up to six decimals. For
				// example, size 12 and gray 0.5 give "<resource name> 12 Tf 0.5 g ".
				fontOperator = string.Format(CultureInfo.InvariantCulture, "{0} {1:0.######} Tf ", font.ResourceName, font.Size);
			}
			else
			{
				fontOperator = "";
			}
			

			string colorOperators = "";
			if(textColor != null)
			{
				// GetComponents fills the shared doubleBuffer and returns the component count,
				// which picks g, rg or k. Any other count emits no color operator.
				switch(textColor.GetComponents(doubleBuffer, 0))
				{
					case 1:
						colorOperators = string.Format(CultureInfo.InvariantCulture, "{0:0.######} g ", doubleBuffer[0]);
						break;
					case 3:
						colorOperators = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} rg ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2]);
						break;
					case 4:
						colorOperators = string.Format(CultureInfo.InvariantCulture, "{0:0.######} {1:0.######} {2:0.######} {3:0.######} k ", doubleBuffer[0], doubleBuffer[1], doubleBuffer[2], doubleBuffer[3]);
						break;
					default:
						break;
				}
			}

			return fontOperator + colorOperators;
		}

		/// <summary>
		/// Sets default appearance of the field widget based on font of the field and color.
		/// </summary>
		internal void SetDefaultAppearance(PdfFont font, PdfColor textColor)
		{
			string da = GetDefaultAppearanceString(font, textColor);

			// DA is replaced as a whole. Passing a null font and a null color writes an empty
			// string.
			this.dictionary[PdfNames.DA] = new PdfCosString(da);

			if(font != null)
			{
				// set DR dictionary if font with default appearance string
				PdfCosDictionary drDictionary = this.dictionary[PdfNames.DR] as PdfCosDictionary;

				if(drDictionary == null)
				{
					drDictionary = new PdfCosDictionary();
					this.dictionary[PdfNames.DR] = drDictionary;
				}

				// create font subdictionary with reference resourceName to font object from default resource dictionary
				PdfCosDictionary fontSubDictionary = new PdfCosDictionary();
				// The Font entry of DR is replaced by a new dictionary holding only this font, so
				// fonts registered there earlier are dropped.
				fontSubDictionary[font.ResourceName] = font.CosObject;
				drDictionary[PdfNames.Font] = fontSubDictionary;
			}
		}

		internal virtual void BuildAppearance(PdfAnnotationAppearance annotationAppearance)
		{
            // Fills the whole appearance rectangle from (0,0) to (width,height) with the
            // background color. Without a background color nothing is drawn.
            PdfColor color = this.BackgroundColor;
            if (color != null)
            {
                double width = annotationAppearance.Width;
                double height = annotationAppearance.Height;

                var contentStream = annotationAppearance.Graphics.ContentStream.InternalStream;

                PdfContentWriter.MoveTo(contentStream, 0, 0); // start point
                PdfContentWriter.LineTo(contentStream, width, 0);
                PdfContentWriter.LineTo(contentStream, width, height);
                PdfContentWriter.LineTo(contentStream, 0, height);
                PdfContentWriter.ClosePath(contentStream); // close path

                PdfContentWriter.SetFillColorSpace(contentStream, color.ColorSpace.CosName); // set fill color space

                int colorComponentsCount = color.GetComponents(this.doubleBuffer, 0);
                PdfContentWriter.SetFillColor(contentStream, color.ColorSpace, this.doubleBuffer, 0, colorComponentsCount); // set fill color

                PdfContentWriter.FillPath(contentStream); // fill
            }
        }

        internal virtual double[] BuildAppearanceBBox(PdfAnnotationAppearance annotationAppearance, bool useTextField)
        {
            // get widget border color
            PdfColor borderColor = this.BorderColor;
            double borderWidth = this.BorderWidth;
            if (borderColor != null && borderWidth > 0)
            {
                double width = annotationAppearance.Width;
                double height = annotationAppearance.Height;

                var contentStream = annotationAppearance.Graphics.ContentStream.InternalStream;

                // The border path is inset by half the line width so the stroke stays inside the
                // box. For width 100, height 20 and border 2, the corners are (1,1), (99,1),
                // (99,19) and (1,19).
                PdfContentWriter.MoveTo(contentStream, borderWidth / 2, borderWidth / 2); // start point
                PdfContentWriter.LineTo(contentStream, width - borderWidth / 2, borderWidth / 2);
                PdfContentWriter.LineTo(contentStream, width - borderWidth / 2, height - borderWidth / 2);
                PdfContentWriter.LineTo(contentStream, borderWidth / 2, height - borderWidth / 2);
                PdfContentWriter.ClosePath(contentStream); // close path

                PdfContentWriter.SetStrokeColorSpace(contentStream, borderColor.ColorSpace.CosName); // set stroke color space

                int colorComponentsCount = borderColor.GetComponents(this.doubleBuffer, 0);
                PdfContentWriter.SetStrokeColor(contentStream, borderColor.ColorSpace, this.doubleBuffer, 0, colorComponentsCount); // set stroke color

                PdfContentWriter.SetLineWidth(contentStream, borderWidth); // set border width

                PdfContentWriter.StrokePath(contentStream); // stroke border

                // Returns the border width on all four sides so callers can keep content clear of
                // the border. It returns zeros when no border was drawn because the color is null
                // or the width is 0.
                return new double[] { borderWidth, borderWidth, borderWidth, borderWidth };
            }

            return new double[] { 0, 0, 0, 0 };
        }

        #endregion Private methods
    }
}
