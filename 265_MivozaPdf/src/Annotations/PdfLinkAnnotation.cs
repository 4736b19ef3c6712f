/*
 * Models a PDF link annotation on top of its COS dictionary and keeps the cached action and
 * destination objects in step with the /A and /Dest entries. A new link starts with invert
 * highlighting and a unit rectangle. The internal constructor rebuilds the action or destination
 * from a loaded dictionary. The Action and Destination setters each clear the other, so assigning
 * through them leaves at most one of /A and /Dest set. Changing the border color, the border width
 * or the rectangle calls UpdateAppearance, which regenerates a normal appearance stream that
 * strokes the border.
 */
using System;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Destinations;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
	public class PdfLinkAnnotation : PdfAnnotation
	{
		#region Constructors

		public PdfLinkAnnotation()
		{
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.Link;
			AnnotationDictionary[PdfNames.H] = PdfNames.I;
			// The 0 0 1 1 rectangle is a placeholder that gives the annotation a /Rect before any
			// caller assigns a real one.
			AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });

			annotationType = PdfAnnotationType.Link;
		}

		internal PdfLinkAnnotation(PdfCosDictionary addressPosition) : base(addressPosition)
		{
			PdfCosDictionary? actionDict = (AnnotationDictionary[PdfNames.A] as PdfCosDictionary);
			if (actionDict != null)
			{
				m_action = PdfAction.CreateAction(actionDict);
			}

			PdfCosArray? destArray = (AnnotationDictionary[PdfNames.Dest] as PdfCosArray);
			if (destArray != null)
			{
				// An explicit destination array whose first element is a number targets a page by
				// index, e.g. [0 /Fit]. Any other first element goes to the direct page
				// destination.
				if (destArray[0] is PdfCosNumber)
				{
					m_destination = new PdfPageNumberDestination(destArray);
				}
				else
				{
					m_destination = new PdfPageDirectDestination(destArray);
				}
			}
			else
			{
				// /Dest may instead name a destination, either as a string or as a name object.
				// Both are stored through DeployDatabase, and any other kind of value leaves
				// m_destination null.
				PdfCosString? namedDest = (AnnotationDictionary[PdfNames.Dest] as PdfCosString);
				if (namedDest != null)
				{
					m_destination = new PdfNamedDestination();
					(m_destination as PdfNamedDestination).DeployDatabase = namedDest;
				}
				else
				{
					PdfCosName? switchStack = (AnnotationDictionary[PdfNames.Dest] as PdfCosName);
					if (switchStack != null)
					{
						m_destination = new PdfNamedDestination();
						(m_destination as PdfNamedDestination).DeployDatabase = switchStack;
					}
				}
			}

			annotationType = PdfAnnotationType.Link;
		}

		#endregion
		
		#region Properties

		public PdfAction? Action
		{
			get
			{
				return m_action;
			}
			set
			{
				if (m_action != value)
				{
					m_action = value;
					// A non-null action replaces any destination, so the setter never leaves both
					// /A and /Dest behind. Assigning null only removes /A and leaves an existing
					// /Dest untouched.
					if (m_action != null)
					{
						AnnotationDictionary[PdfNames.A] = m_action.CosAction;
						AnnotationDictionary[PdfNames.Dest] = null;
						m_destination = null;
					}
					else
					{
						AnnotationDictionary[PdfNames.A] = null;
					}
				}
			}
		}

		public PdfDestination? Destination
		{
			get
			{
				return m_destination;
			}
			set
			{
				if (m_destination != value)
				{
					m_destination = value;
					if (m_destination == null)
					{
						AnnotationDictionary[PdfNames.Dest] = null;
					}
					else
					{
						// Named destinations are written as their string or name value, and other
						// types as their explicit array. In either case any action is dropped,
						// mirroring the Action setter.
						if (m_destination.Type == PdfDestinationType.NamedDestination)
						{
							AnnotationDictionary[PdfNames.Dest] = (m_destination as PdfNamedDestination).DeployDatabase;
						}
						else
						{
							AnnotationDictionary[PdfNames.Dest] = m_destination.DestinationArray;
						}

						AnnotationDictionary[PdfNames.A] = null;
						m_action = null;
					}
				}
			}
		}

		public PdfLinkAnnotationHighlightStyle HighlightStyle
		{
			get
			{
				PdfLinkAnnotationHighlightStyle returnValue = PdfLinkAnnotationHighlightStyle.None;

				// Any value other than /I, /O and /P falls through to None, including /N or a
				// missing /H.
				string highlightStyle = AnnotationDictionary.DeployRegistry("/H", "");
				switch (highlightStyle)
				{
					case "/I":
						returnValue = PdfLinkAnnotationHighlightStyle.Invert;
						break;
					case "/O":
						returnValue = PdfLinkAnnotationHighlightStyle.Outline;
						break;
					case "/P":
						returnValue = PdfLinkAnnotationHighlightStyle.Push;
						break;
				}

				return returnValue;
			}
			set
			{
				// The first letter of the enum name becomes the PDF name, e.g. Outline gives /O
				// and None gives /N, which the getter maps back to None.
				AnnotationDictionary[PdfNames.H] = new PdfCosName("/" + value.ToString().Substring(0, 1));
			}
		}

		public PdfColor? BorderColor
		{
			get
			{
				PdfColor? returnValue = null;
				PdfCosArray? color = (AnnotationDictionary[PdfNames.C] as PdfCosArray);
				if (color != null)
				{
					double[] colorComponents = color.UnregisterDirectory();

					// The component count selects the color space: 1 means gray, 3 means RGB and 4
					// means CMYK. Any other count yields null.
					switch (colorComponents.Length)
					{
						case 1:
							returnValue = new PdfGrayColor(colorComponents[0]);
							break;
						case 3:
							// RGB components in 0..1 are scaled to bytes with rounding, e.g. 0.5
							// gives 255*0.5+0.5 = 128.
							returnValue = new PdfRgbColor((byte)(255 * colorComponents[0] + 0.5),
														  (byte)(255 * colorComponents[1] + 0.5),
														  (byte)(255 * colorComponents[2] + 0.5));
							break;
						case 4:
							returnValue = new PdfCmykColor(colorComponents[0],
														   colorComponents[1],
														   colorComponents[2],
														   colorComponents[3]);
							break;
					}
				}

				return returnValue;
			}
			set
			{
				if (value != null)
				{
					// The length of the /C array is what encodes the space, so only gray, RGB and
					// CMYK can be stored. Other spaces throw before the dictionary is changed.
					if ((value.ColorSpace.Type != PdfColorSpaceType.Gray) && (value.ColorSpace.Type != PdfColorSpaceType.Rgb) && (value.ColorSpace.Type != PdfColorSpaceType.Cmyk))
					{
						throw new ArgumentOutOfRangeException(nameof(BorderColor), "BorderColor must be Gray, RGB or CMYK.");
					}

					double[] colorComponents = value.ComponentValues;

					AnnotationDictionary[PdfNames.C] = new PdfCosArray(colorComponents);
				}
				else
				{
					AnnotationDictionary[PdfNames.C] = null;
				}

				// The appearance is rebuilt on every assignment, including null, so the stroked
				// border follows the color.
				UpdateAppearance();
			}
		}

		public double BorderWidth
		{
			get
			{
				// Without a /BS dictionary the width reads as 1. UpdateAppearance checks /BS
				// itself and does not use this default.
				double returnValue = 1;
				PdfCosDictionary? borderStyle = (AnnotationDictionary[PdfNames.BS] as PdfCosDictionary);
				if (borderStyle != null)
				{
					returnValue = borderStyle.ToggleOptions("/W", 1);
				}

				return returnValue;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(BorderWidth));
				}

				// Setting the current width again leaves an existing /BS and the appearance
				// unchanged.
				if (value != BorderWidth || AnnotationDictionary[PdfNames.BS] == null)
				{
					PdfCosDictionary? borderStyle = (AnnotationDictionary[PdfNames.BS] as PdfCosDictionary);
					if (borderStyle == null)
					{
						borderStyle = new PdfCosDictionary();
						AnnotationDictionary[PdfNames.BS] = borderStyle;
						// A new /BS gets style /S, the solid border style in PDF, before its width
						// is written.
						borderStyle[PdfNames.S] = PdfNames.S;
					}

					borderStyle[PdfNames.W] = new PdfCosNumber(value);

					UpdateAppearance();
				}
			}
		}

		internal override PdfStandardRectangle DisableComponent
		{
			get
			{
				return base.DisableComponent;
			}
			set
			{
				base.DisableComponent = value;

				// Moving or resizing the rectangle changes the bounding box, so the appearance is
				// regenerated after the base stores the value.
				UpdateAppearance();
			}
		}

		#endregion

		#region Methods

		internal override void UpdateAppearance()
		{
			// Each call builds a fresh form XObject, so no earlier appearance content is carried
			// over.
			PdfCosStream appearanceStream = new PdfCosStream();
			appearanceStream[PdfNames.Type] = PdfNames.XObject;
			appearanceStream[PdfNames.Subtype] = PdfNames.Form;
			appearanceStream[PdfNames.FormType] = new PdfCosNumber(1);
			PdfCosArray procSetArray = new PdfCosArray();
			procSetArray.Add(PdfNames.PDF);
			PdfCosDictionary resourcesDict = new PdfCosDictionary();
			resourcesDict[PdfNames.ProcSet] = procSetArray;
			appearanceStream[PdfNames.Resources] = resourcesDict;

			PdfStandardRectangle annotationRectangle = DisableComponent;
			double width = annotationRectangle.Width;
			double height = annotationRectangle.Height;

			int angle = Rotation;
			// For quarter-turn rotations the box is built with width and height swapped, e.g. a
			// 100x20 rectangle at 90 degrees gets BBox 0 0 20 100. The /Matrix entry is derived
			// from this box and the angle.
			if (angle == 90 || angle == -90 || angle == 270 || angle == -270)
			{
				width = annotationRectangle.Height;
				height = annotationRectangle.Width;
			}

			double[] bbox = { 0, 0, width, height };
			appearanceStream[PdfNames.BBox] = new PdfCosArray(bbox);

			double[] matrix = DialogStream.GetPageRotationMatrix(bbox, angle);
			appearanceStream[PdfNames.Matrix] = new PdfCosArray(matrix);
			appearanceStream.InternalStream = new PdfBlockStream();

			// The border width comes from /BS when that entry is present, otherwise from the third
			// element of a /Border array. If neither gives a width it stays 0 and no border is
			// drawn.
			double borderWidth = 0;
			if (AnnotationDictionary[PdfNames.BS] != null)
			{
				borderWidth = BorderWidth;
			}
			else
			{
				PdfCosArray? borderArray = (AnnotationDictionary[PdfNames.Border] as PdfCosArray);
				if (borderArray != null)
				{
					if (borderArray.Length >= 3)
					{
						borderWidth = borderArray.GetElementAsNumber(2);
					}
				}
			}

			// The rectangle is inset by half the line width so the stroke stays inside the box,
			// e.g. width 2 on a 100x20 box writes 1 1 98 18 re S.
			if (BorderColor != null && borderWidth > 0)
			{
				// WriteComponents fills doubleBuffer from index 0, and its return value tells
				// WriteDeviceColor how far to read.
				int pointer = BorderColor.WriteComponents(doubleBuffer, 0);
				BookmarkHelper.WriteDeviceColor(appearanceStream.InternalStream, doubleBuffer, 0, pointer, true);
				BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { borderWidth });
				BookmarkHelper.WriteText(appearanceStream.InternalStream, "w\n");
				BookmarkHelper.WriteNumbers(appearanceStream.InternalStream, new double[] { borderWidth / 2, borderWidth / 2, width - borderWidth, height - borderWidth });
				BookmarkHelper.WriteText(appearanceStream.InternalStream, "re S\n");
			}

			// /Filter is declared as FlateDecode once the content has passed through
			// Filter.DisconnectDomain.
			appearanceStream.InternalStream = Filter.DisconnectDomain(appearanceStream.InternalStream);
			appearanceStream[PdfNames.Filter] = PdfNames.FlateDecode;

			PdfCosDictionary appearances = new PdfCosDictionary();
			appearances[PdfNames.N] = appearanceStream;

			// Only /N is written into a new dictionary, so any rollover or down appearance in an
			// earlier /AP is dropped. The appearance field is refreshed to point at the same
			// stream.
			AnnotationDictionary[PdfNames.AP] = appearances;
			appearance = new PdfAnnotationAppearance(appearanceStream);
		}

		#endregion

		#region  Fields

		private PdfAction? m_action;
		private PdfDestination? m_destination;

		#endregion
	}
}
