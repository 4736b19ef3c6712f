/*
 * Models a push-button form widget whose properties read and write entries of its annotation
 * dictionary: rollover and down appearance streams under AP, caption, icon and icon placement
 * under MK, highlighting under H and alignment under Q. The appearance and icon objects are cached
 * in fields, and the setters keep those caches in step with the dictionary, while
 * LoadFromDictionary fills the caches from an existing dictionary. Changes to caption, icon, icon
 * size, icon placement and alignment call _UpdateAppearance. UpdateAppearance creates a new normal
 * appearance from the widget rectangle, sets its matrix and calls _DrawAppearance, which clips to
 * the border inset and writes the icon and caption operators into the content stream.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Represents PDF push-button widget.
    /// </summary>
    public partial class PdfPushButtonWidget : PdfFieldWidget
    {
        /// <summary>
        /// Cached rollover appearance; while it is non-null, its stream is also stored under AP /R.
        /// </summary>
        private PdfAnnotationAppearance _rolloverAppearance;
        /// <summary>
        /// Cached down appearance; while it is non-null, its stream is also stored under AP /D.
        /// </summary>
        private PdfAnnotationAppearance _downAppearance;
        /// <summary>
        /// Cached icon form; while it is non-null, its stream is also stored under MK /I.
        /// </summary>
        private PdfFormXObject _icon;
        /// <summary>
        /// Icon drawing size; it is null until set, or until the Icon setter copies it from the
        /// icon's own dimensions.
        /// </summary>
        private PdfSize _iconSize;

	    /// <summary>
        /// Initializes new instance of the PdfPushButtonWidget class.
        /// </summary>
        public PdfPushButtonWidget()
            : base()
        {
        }

        /// <summary>
        /// Initializes new instance of the PdfPushButtonWidget class from existing PDF dictionary.
        /// </summary>
        /// <param name="dictionary">Existing PDF dictionary.</param>
        internal PdfPushButtonWidget(PdfCosDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Gets parent push-button field object.
        /// </summary>
        internal PdfPushButtonField _Field
        {
            // Because of the "as" cast, this yields null when the parent field is not a
            // push-button field.
            get { return this.Field as PdfPushButtonField; }
        }

        /// <summary>
        /// Gets or sets the rollover appearance of this push button.
        /// </summary>
        public PdfAnnotationAppearance RolloverAppearance
        {
			get
			{
                return _rolloverAppearance;
			}
			set
			{
				// The setter acts only when a different object is assigned, so setting the same
				// appearance again leaves the dictionary untouched.
				if (_rolloverAppearance != value)
				{
					_rolloverAppearance = value;

					if (_rolloverAppearance != null)
					{
                        // The AP dictionary is created on demand, so a widget without one gains AP
                        // only when a rollover appearance is assigned.
                        PdfCosDictionary APDictionary = this.Dictionary[PdfNames.AP] as PdfCosDictionary;

                        if (APDictionary == null)
					    {
						    APDictionary = new PdfCosDictionary();
						    this.Dictionary[PdfNames.AP] = APDictionary;
					    }

						APDictionary[PdfNames.R] = _rolloverAppearance.ContentStreamContainer;
					}
					else
					{
                        PdfCosDictionary APDictionary = this.Dictionary[PdfNames.AP] as PdfCosDictionary;
						if (APDictionary != null)
						{
							// The R entry is cleared, and when that leaves AP empty the whole AP
							// entry is dropped instead of being left as an empty dictionary.
							APDictionary[PdfNames.R] = null;

							if (APDictionary.Count == 0)
							{
								this.Dictionary[PdfNames.AP] = null;
							}
						}
					}
				}
			}
        }

        /// <summary>
        /// Gets or sets the down appearance of this control.
        /// </summary>
		public PdfAnnotationAppearance DownAppearance
		{
			get
			{
				return _downAppearance;
			}
			set
			{
				// This follows the same rules as RolloverAppearance, but uses the D key in AP.
				if (_downAppearance != value)
				{
					_downAppearance = value;

					if (_downAppearance != null)
					{
                        PdfCosDictionary APDictionary = this.Dictionary[PdfNames.AP] as PdfCosDictionary;

                        if (APDictionary == null)
						{
							APDictionary = new PdfCosDictionary();
							this.Dictionary[PdfNames.AP] = APDictionary;
						}

						APDictionary[PdfNames.D] = _downAppearance.ContentStreamContainer;
					}
					else
					{
                        PdfCosDictionary APDictionary = this.Dictionary[PdfNames.AP] as PdfCosDictionary;
						if (APDictionary != null)
						{
							// When clearing D leaves AP with no entries, AP is removed from the
							// widget dictionary.
							APDictionary[PdfNames.D] = null;

							if (APDictionary.Count == 0)
							{
								this.Dictionary[PdfNames.AP] = null;
							}
						}
					}
                }
            }
        }

        /// <summary>
        /// Gets or sets the highlighting mode.
        /// </summary>
        public PdfPushButtonHighlightMode HighlightMode
        {
            get
            {
                // A missing H entry, or any value other than the three handled below, reads as
                // None.
                PdfPushButtonHighlightMode highlightMode = PdfPushButtonHighlightMode.None;

                string Value = this.Dictionary.GetString("/H", string.Empty);

                // The stored value is compared with its leading slash, for example "/O" becomes
                // Outline.
                switch (Value)
                {
                    case "/I":
                        highlightMode = PdfPushButtonHighlightMode.Invert;
                        break;
                    case "/O":
                        highlightMode = PdfPushButtonHighlightMode.Outline;
                        break;
                    case "/P":
                        highlightMode = PdfPushButtonHighlightMode.Push;
                        break;
                }

                return highlightMode;
            }
            set
            {
                // The first letter of the enum name becomes the PDF name, for example Push gives
                // "/P" and None gives "/N".
                this.Dictionary[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
            }
        }

        /// <summary>
        /// Gets or sets the caption that is displayed on the widget annotation of this button.
        /// </summary>
        public string Caption
        {
            get
            {
                // With no MK dictionary or no CA entry, the caption reads as an empty string.
                string Result = "";

                PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

                if (MKDictionary != null)
                {
					Result = MKDictionary.GetString("/CA", "");
                }

                return Result;
            }
            set
            {
                // A null or empty caption removes CA, and it also removes MK if MK then holds
                // nothing else.
                if (!string.IsNullOrEmpty(value))
                {
                    PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

                    if (MKDictionary == null)
                    {
                        MKDictionary = new PdfCosDictionary();
                        this.Dictionary[PdfNames.MK] = MKDictionary;
                    }

                    MKDictionary[PdfNames.CA] = new PdfCosString(value);
                }
                else
                {
                    PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

                    if (MKDictionary != null)
                    {
                        MKDictionary[PdfNames.CA] = null;

                        if (MKDictionary.Count == 0)
                        {
                            this.Dictionary[PdfNames.MK] = null;
                        }
                    }
                }

                // This runs on every assignment, even when the caption text has not changed.
                this._UpdateAppearance();
			}
		}

		/// <summary>
        /// Gets or sets the icon that is displayed on the widget annotation of this button.
        /// </summary>
        public PdfFormXObject Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				if (_icon != value)
				{
					_icon = value;

					if (_icon != null)
					{
						// A size that was set earlier and is non-zero is kept; only a null size or
						// a 0 by 0 size adopts the icon's own width and height.
						if (_iconSize == null || (_iconSize.Height == 0 && _iconSize.Width == 0))
						{
							_iconSize = new PdfSize(_icon.Width, _icon.Height);
						}

						PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

						if (MKDictionary == null)
						{
							MKDictionary = new PdfCosDictionary();
							this.Dictionary[PdfNames.MK] = MKDictionary;
						}

						MKDictionary[PdfNames.I] = value.ContentStreamContainer;
					}
					else
					{
                        PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;
						if (MKDictionary != null)
						{
							// Removing the icon clears MK /I and drops MK if it becomes empty, but
							// the cached _iconSize is kept.
							MKDictionary[PdfNames.I] = null;

							if (MKDictionary.Count == 0)
							{
								this.Dictionary[PdfNames.MK] = null;
							}
						}
					}

					this._UpdateAppearance();
				}
			}
		}

        /// <summary>
        /// Gets or sets the icon size.
        /// </summary>
		public PdfSize IconSize
		{
			get
			{
				return _iconSize;
			}
			set
			{
				// This compares object references, so assigning a new PdfSize with equal
				// dimensions still triggers an update.
				if (_iconSize != value)
				{
                    _iconSize = value;
                    this._UpdateAppearance();
                }
            }
        }

        /// <summary>
        /// Gets or sets the placement of icon relative to button's visual content.
        /// </summary>
		public PdfPushButtonIconLayout IconLayout
        {
            get
            {
				PdfPushButtonIconLayout IconFitWays = PdfPushButtonIconLayout.NoIcon;

				PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

                if (MKDictionary != null)
                {
					// The /TP integer is cast straight to the enum, and a missing TP inside an
					// existing MK reads as 0.
					IconFitWays = (PdfPushButtonIconLayout)MKDictionary.GetInteger("/TP", 0);
				}

                return IconFitWays;
			}
            set
            {
                // The getter is used for the comparison, so setting the layout already stored does
                // not create MK or redraw.
                if (this.IconLayout != value)
                {
                    PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

                    if (MKDictionary == null)
                    {
                        MKDictionary = new PdfCosDictionary();
                        this.Dictionary[PdfNames.MK] = MKDictionary;
                    }

					MKDictionary[PdfNames.TP] = new PdfCosNumber((double)value);
					_UpdateAppearance();
                }
            }
		}

        /// <summary>
        /// Gets or sets the alignment of caption text.
        /// </summary>
        public PdfStringHorizontalAlign Align
        {
            get
            {
                // When no /Q entry is present, the value reads as 1.
                return (PdfStringHorizontalAlign)this.Dictionary.GetInteger("/Q", 1);
            }
            set
            {
                // The stored alignment is written as a number, and the appearance is redrawn only
                // on change.
                if (value != this.Align)
                {
                    this.Dictionary[PdfNames.Q] = new PdfCosNumber((double)value);
                    this._UpdateAppearance();
                }
            }
        }

        #region Internal Members

        /// <summary>
        /// Loads the appearances and the icon from the underlying dictionary.
        /// </summary>
        internal override void LoadFromDictionary()
        {
            // Base loading runs first, then the push-button specific caches are filled.
            base._LoadFromDictionary();

            PdfCosDictionary _APDictionary = this.Dictionary[PdfNames.AP] as PdfCosDictionary;

			PdfCosStream _NCOSStream, _RCOSStream, _DCOSStream;

			if (_APDictionary != null)
			{
				// Each AP entry is wrapped only when it is a stream, so entries of other types are
				// skipped.
				_NCOSStream = _APDictionary[PdfNames.N] as PdfCosStream;
				if (_NCOSStream != null)
				{
					this.appearance = new PdfAnnotationAppearance(_NCOSStream);
				}

				_RCOSStream = _APDictionary[PdfNames.R] as PdfCosStream;
				if (_RCOSStream != null)
				{
					// The fields are assigned directly, so the property setters are bypassed and
					// the dictionary is not rewritten during loading.
					this._rolloverAppearance = new PdfAnnotationAppearance(_RCOSStream);
				}

				_DCOSStream = _APDictionary[PdfNames.D] as PdfCosStream;
				if (_DCOSStream != null)
				{
					this._downAppearance = new PdfAnnotationAppearance(_DCOSStream);
				}
			}

			PdfCosDictionary MKDictionary = this.Dictionary[PdfNames.MK] as PdfCosDictionary;

			if (MKDictionary != null)
			{
				PdfCosStream iStream = MKDictionary[PdfNames.I] as PdfCosStream;

				if (iStream != null)
				{
					// Only the icon form is restored here; _iconSize stays as it was, and the Icon
					// setter's size adoption does not run.
					this._icon = new PdfFormXObject(iStream);
				}
			}
		}

        /// <summary>
        /// Regenerates the normal appearance of the widget.
        /// </summary>
        internal override void UpdateAppearance()
        {
            // An empty rectangle produces no appearance at all.
            if (this.Rect._IsEmpty)
            {
                return;
            }

            PdfStandardRectangle _localRect = this.Rect;
            int rotation = (int)this.Rotation;

            double _height = _localRect.Width;
            double _width = _localRect.Height;

            // For quarter-turn rotations the two extents are exchanged, so that the appearance box
            // follows the rotated widget.
            switch (rotation)
            {
                case 90:
                case 270:
                case -90:
                case -270:
					{
                        double _tmp = _height;

                        _height = _width;
                        _width = _tmp;
                        break;
                    }

                default: break;
            }

            // A new appearance replaces the previous normal appearance each time this runs.
            this.NormalAppearance = new PdfAnnotationAppearance(_height, _width);
			this.NormalAppearance.Graphics._BeginUpdate();

			PdfCosArray _matrix = this.InternalSetMatrix();

			// The matrix from InternalSetMatrix is stored on the appearance stream that is drawn
			// next.
			appearance.ContentStreamContainer[PdfNames.Matrix] = _matrix;

            _DrawAppearance(this.appearance, "/N");
		}

        #endregion

        #region Private Members

        /// <summary>
        /// Draws the border, icon and caption into the given appearance.
        /// </summary>
        /// <param name="_annotationApp">Appearance to draw into.</param>
        /// <param name="_mode">Appearance mode name.</param>
        private void _DrawAppearance(PdfAnnotationAppearance _annotationApp, string _mode)
        {
            double _width = _annotationApp.Width;
			double _height = _annotationApp.Height;

            this.InternalSwap(_annotationApp);

            // The four values act as left, bottom, right and top insets; for a width of 100, a
            // height of 30 and insets of 2, the clip rectangle is (2, 2, 96, 26).
            double[] _borderArray = this.InternalResolveHsUnit(_annotationApp, _mode == "/D");

            PathWriter.Rectangle(_annotationApp.Graphics._ContentStream.InternalStream, _borderArray[0], _borderArray[1], _width - _borderArray[0] - _borderArray[2], _height - _borderArray[1] - _borderArray[3], 0);
			// The clip limits everything drawn later in this stream to the area inside the border.
			PathWriter.ClipPath(_annotationApp.Graphics._ContentStream.InternalStream);

			string _caption = this.Caption;

			// Without a font or a caption, no text is written; the icon, if any, is centred and
			// the stream is finished here.
			if (this.Font == null || string.IsNullOrEmpty(_caption))
			{
				// The icon is drawn centred only when its size is positive in both directions and
				// the layout is not NoIcon; for example a width of 100 and an icon width of 20
				// give x = 40.
				if (this._icon != null && this._iconSize != null && this._iconSize.Width > 0 && this._iconSize.Height > 0 && this.IconLayout != PdfPushButtonIconLayout.NoIcon)
				{
					_annotationApp.Graphics.DrawFormXObject(_icon, (_annotationApp.Width - _iconSize.Width) / 2, (_annotationApp.Height - _iconSize.Height) / 2, _iconSize.Width, _iconSize.Height);
				}

				_annotationApp.Graphics.CompressAndClose();
				return;
			}
			
			// A separate appearance font takes precedence over the widget font when one is set.
			PdfFont _font = this.appearanceFont != null ? this.appearanceFont : this.Font;

            // The caption characters are registered before encoding, so that the font can include
            // them.
            _font._AddUsedCharacters(_caption);

            // The Resources and Font dictionaries are created only when missing, and the font is
            // then registered under its label.
            PdfCosDictionary _resourcesDict = _annotationApp.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;

            if (_resourcesDict == null)
			{
				_resourcesDict = new PdfCosDictionary();
				_annotationApp.ContentStreamContainer[PdfNames.Resources] = _resourcesDict;
			}

			PdfCosDictionary _fontDict = _resourcesDict[PdfNames.Font] as PdfCosDictionary;

			if (_fontDict == null)
			{
				_fontDict = new PdfCosDictionary();
				_resourcesDict[PdfNames.Font] = _fontDict;
			}

			_fontDict[_font.Label] = _font._CosObject;

			PdfCosArray _procsetArray = new PdfCosArray();

			_procsetArray.Add(PdfNames.PDF);
			_procsetArray.Add(PdfNames.Text);
			_procsetArray.Add(PdfNames.ImageC);
			_procsetArray.Add(PdfNames.ImageB);
			_procsetArray.Add(PdfNames.ImageI);

			// The ProcSet array is rebuilt and replaced on every draw.
			_resourcesDict[PdfNames.ProcSet] = _procsetArray;

			#region Text drawing

			StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, "BT\n");

			string _textRender = this._ResolveDa(_font, this.TextColor);

			// A font size of 0 is replaced by 10 and the DA string is rebuilt; this changes the
			// font object itself, so later uses also see size 10.
			if (_font.Size == 0)
			{
				_font.Size = 10;
				_textRender = this._ResolveDa(_font, this.TextColor);
            }

			StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, _textRender + "\n");

			// The text is centred vertically: a height of 30 and a line height of 12 give 9, and a
			// negative result is raised to 1.
			double _textDescent = (_height - this.Font._LineHeight) / 2;

			if (_textDescent < 0)
			{
				_textDescent = 1;
			}

			double _textX = (_width - (_borderArray[0] + 2) - (_borderArray[1] + 2) - Font.InternalMeasureText(_caption)) / 2;

            // Left, Justified, Center and Right each overwrite the value above, so the first
            // formula remains only for other alignment values.
            switch (this.Align)
            {
                case PdfStringHorizontalAlign.Left:
                case PdfStringHorizontalAlign.Justified:
                    // Left alignment uses twice the left inset, but never less than 2; an inset of
                    // 3 gives 6.
                    _textX = Math.Max(_borderArray[0] * 2, 2);
                    break;
                case PdfStringHorizontalAlign.Center:
                    _textX = (_width - Font.InternalMeasureText(_caption)) / 2;
                    break;
                case PdfStringHorizontalAlign.Right:
                    // Right alignment leaves the right inset plus 2 after the text; a width of
                    // 100, an inset of 1 and a text width of 40 give 57.
                    _textX = _width - (_borderArray[2] + 2) - Font.InternalMeasureText(_caption);
                    break;
            }

			#endregion

			if (this._icon != null && this._iconSize != null)
			{
                if (this._iconSize.Width > 0)
				{
                    if (this._iconSize.Height > 0)
					{
						PdfPushButtonIconLayout _layout = this.IconLayout;

						switch (_layout)
						{
							case PdfPushButtonIconLayout.IconTop:
                                // The icon sits below the text baseline: with a height of 60, a
                                // line height of 12 and an icon height of 30, the icon spans y 9
                                // to 39 and the text starts at 40.
                                double _descent = (_height - Font._LineHeight - _iconSize.Height) / 2;

                                _annotationApp.Graphics.DrawFormXObject(_icon, (_annotationApp.Width - _iconSize.Width) / 2, _descent, _iconSize.Width, _iconSize.Height);

								_textDescent = _descent + _iconSize.Height + 1;

								break;
							case PdfPushButtonIconLayout.IconBottom:
                                // With the same numbers, the icon spans y 22 to 52 and the text
                                // baseline drops to 10.
                                double _ydest2 = (_height - Font._LineHeight - _iconSize.Height) / 2 + Font._LineHeight + 1;

                                _annotationApp.Graphics.DrawFormXObject(_icon, (_annotationApp.Width - _iconSize.Width) / 2, _ydest2, _iconSize.Width, _iconSize.Height);

								_textDescent = _ydest2 - Font._LineHeight;

                                break;
							case PdfPushButtonIconLayout.IconLeft:
                                double _ydest3 = (_height - _iconSize.Height) / 2;
                                double _xdest3 = 0;

                                switch (this.Align)
                                {
                                    case PdfStringHorizontalAlign.Left:
                                    case PdfStringHorizontalAlign.Justified:
										// For Left and Justified, the icon takes the text start
										// and the text moves right by the icon width plus 1.
										_xdest3 = _textX;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest3, _ydest3, _iconSize.Width, _iconSize.Height);

										_textX = _textX + _iconSize.Width + 1;

                                        break;
                                    case PdfStringHorizontalAlign.Center:
										// For Center, the icon starts half its width before the
										// centred text, and the text shifts right by half the
										// width plus 1.
										_xdest3 = _textX - _iconSize.Width / 2;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest3, _ydest3, _iconSize.Width, _iconSize.Height);

										_textX = _textX + _iconSize.Width / 2 + 1;

                                        break;
                                    case PdfStringHorizontalAlign.Right:
										// For Right, the icon is placed just left of the text, and
										// the text position is unchanged.
										_xdest3 = _textX - _iconSize.Width - 1;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest3, _ydest3, _iconSize.Width, _iconSize.Height);

                                        break;
                                }

                                break;
							case PdfPushButtonIconLayout.IconRight:
                                double _ydest4 = (_height - _iconSize.Height) / 2;
                                double _xdest4 = 0;

								switch (this.Align)
								{
									case PdfStringHorizontalAlign.Left:
									case PdfStringHorizontalAlign.Justified:
										// For IconRight the icon always follows the text end plus
										// 1; Center and Right first shift the text left by half or
										// all of the icon width.
										_xdest4 = _textX + Font.InternalMeasureText(_caption) + 1;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest4, _ydest4, _iconSize.Width, _iconSize.Height);

										break;
									case PdfStringHorizontalAlign.Center:
										_textX -= _iconSize.Width / 2;

										_xdest4 = _textX + Font.InternalMeasureText(_caption) + 1;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest4, _ydest4, _iconSize.Width, _iconSize.Height);

										break;
									case PdfStringHorizontalAlign.Right:
										_textX -= _iconSize.Width;

										_xdest4 = _textX + Font.InternalMeasureText(_caption) + 1;

										_annotationApp.Graphics.DrawFormXObject(_icon, _xdest4, _ydest4, _iconSize.Width, _iconSize.Height);

										break;
								}

                                break;
							case PdfPushButtonIconLayout.IconOnly:
							case PdfPushButtonIconLayout.IconOverlay:
                                // IconOverlay centres the icon exactly like IconOnly, but because
                                // the icon is drawn first, the caption written below paints over
                                // it.
                                _annotationApp.Graphics.DrawFormXObject(_icon, (_annotationApp.Width - _iconSize.Width) / 2, (_annotationApp.Height - _iconSize.Height) / 2, _iconSize.Width, _iconSize.Height);
                                
                                break;
						}
					}
				}
            }

			// IconOnly skips the text; the BT operator written above is closed with ET either way.
			if (this.IconLayout != PdfPushButtonIconLayout.IconOnly)
			{
				// The computed position is written as the operands of the Td operator.
				StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, _textX, _textDescent);

				StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, "Td\n");

				byte[] _canvas = _font._EncodeText(_caption, false);

				// The encoded caption bytes are written as is, followed by the Tj operator.
				_annotationApp.Graphics._ContentStream.InternalStream.Write(_canvas, 0, _canvas.Length);

				StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, " Tj\n");
			}

			StreamExtensions.Print(_annotationApp.Graphics._ContentStream.InternalStream, "ET\n");

			// The stream is compressed and closed here on the path where text was set up.
			_annotationApp.Graphics.CompressAndClose();
        }

        #endregion Private Members
    }
}
