/*
 * Wraps one ellipse annotation and keeps its outline width, outline colour, fill colour, hatch
 * colour, back style and hatch style in local fields. While NotateId is zero, the properties only
 * read and write those fields. The collection's add path calls SetSpecificElement to push them to
 * the worker by element id, and it does so before it sets NotateId. Once NotateId is set, each
 * getter reads the attribute from the worker and refreshes its field, and each setter writes the
 * field and then the worker. Any nonzero status from a worker call goes to
 * ErrorHandler.HandleNotateError.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    // [ EllipseTool ]
    // 1.   Methods not related to IList
	// 11.  Properties
	// 12.	Public Internal Functions
	// 13.  Private Internal Functions

    /// <summary>
    /// Represents a single ellipse element.
    /// </summary>
	public class EllipseTool : Element
	{
		/// <summary>
		/// Attribute ids shared by SetSpecificElement and the properties, so each value is written
		/// and read back under the same id.
		/// </summary>
		private const int ATTRIB_COLOR = 1;
		private const int ATTRIB_BGCOLOR = 4;
		private const int ATTRIB_PENWIDTH = 5;
		private const int ATTRIB_BACKSTYLE = 16;
		private const int ATTRIB_HATCHSTYLE = 38;
		private const int ATTRIB_HATCHCOLOR = 39;

        /// <summary>
        /// Initializes a new instance of <see cref="EllipseTool" />.
        /// </summary>
        public EllipseTool() : base()
		{
			// Defaults apply when the element is added without any property being set: a blue
			// outline, a fill of red 0, green 255, blue 255, and black hatch lines.
			lclPenColor = Color.Blue;
			lclFillColor = Color.FromArgb(0, 255, 255);
			lclHatchColor = Color.Black;
		}

        /// <summary>
        /// Cached values are the only store while the element is detached, and they are what
        /// SetSpecificElement sends at creation.
        /// </summary>
        private Color lclPenColor;
        private Color lclFillColor;
        private Color lclHatchColor;
        private long lclPenWidth = 1;
        private BackStyle lclBackStyle = BackStyle.Opaque;
        private HatchStyle lclHatchStyle = HatchStyle.None;
		#region 13.

		/// <summary>
		/// Sets element attributes prior to element creation.
		/// </summary>
		/// <param name="internalNotateId">Initialized NotateXpress session handle.</param>
		protected override internal void SetSpecificElement(System.IntPtr internalNotateId)
		{
			// The session handle comes in as a parameter because NotateId is still zero when the
			// collection calls this. The element is addressed by its ElementId, which the
			// collection replaces after appending the element to the layer.
			int rVal;
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_PENWIDTH, (ulong)lclPenWidth);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			// Colours travel as Win32 COLORREF integers with red in the low byte, so Color.Blue
			// (0,0,255) goes out as 0xFF0000, which is 16711680.
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_COLOR, (ulong)ColorTranslator.ToWin32(lclPenColor));
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_BGCOLOR, (ulong)ColorTranslator.ToWin32(lclFillColor));
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_HATCHCOLOR , (ulong)ColorTranslator.ToWin32(lclHatchColor));
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			// Enums go through int before ulong so the worker receives the enum's underlying
			// number.
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_BACKSTYLE, (ulong)(int)lclBackStyle);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
			rVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, ATTRIB_HATCHSTYLE, (ulong)(int)lclHatchStyle);
			if (rVal != 0)
				ErrorHandler.HandleNotateError(rVal);
		}

		#endregion
		#region 11.
		/// <summary>
		/// Determines or modifies the width of the ellipse element's outline, in pixels.
		/// </summary>
		public int PenWidth
		{
			get
			{
				if (NotateId != System.IntPtr.Zero)
				{
					// The out argument writes straight into lclPenWidth, so a successful read also
					// updates the cache.
					int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_PENWIDTH, out lclPenWidth);
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
				return ((int)lclPenWidth);
			}
			set
			{
				// The cache is updated even when the element is detached, so a later
				// SetSpecificElement sends this width.
				lclPenWidth = value;
				if (NotateId != System.IntPtr.Zero)
				{
					int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_PENWIDTH, value);
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
			}
		}
        
        /// <summary>
        /// Determines or modifies the color of the ellipse element's outline.
        /// </summary>
        public Color PenColor
        {
            get
            {
                if (NotateId != System.IntPtr.Zero)
                {
                    long tempClr;
                    int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_COLOR, out tempClr);
                    // FromOle turns the returned COLORREF back into a Color, and the cache is
                    // overwritten before the status is checked.
                    lclPenColor = ColorTranslator.FromOle((int)tempClr);
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
                return lclPenColor;
            }
            set
            {
                lclPenColor = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_COLOR, ColorTranslator.ToWin32(lclPenColor));
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
            }
        }

        /// <summary>
        /// Determines or modifies the color of the ellipse element's fill.
        /// </summary>
        public Color FillColor
        {
            get
            {
                if (NotateId != System.IntPtr.Zero)
                {
                    long tempClr;
                    int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_BGCOLOR, out tempClr);
                    lclFillColor = ColorTranslator.FromOle((int)tempClr);
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
                return lclFillColor;
            }
            set
            {
                lclFillColor = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_BGCOLOR, ColorTranslator.ToWin32(lclFillColor));
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
            }
        }

        /// <summary>
        /// Determines or modifies the color of the lines that make up the fill pattern inside the ellipse element if the fill pattern is a hatch pattern.
        /// </summary>
        public Color HatchColor
        {
            get
            {
                if (NotateId != System.IntPtr.Zero)
                {
                    long tempClr;
                    int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_HATCHCOLOR , out tempClr);
                    lclHatchColor = ColorTranslator.FromOle((int)tempClr);
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
                return lclHatchColor;
            }
            set
            {
                lclHatchColor = value;
                if (NotateId != System.IntPtr.Zero)
                {
                    int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_HATCHCOLOR , ColorTranslator.ToWin32(lclHatchColor));
                    if (rVal != 0)
                        ErrorHandler.HandleNotateError(rVal);
                }
            }
        }
        
		/// <summary>
		/// Determines or modifies an ellipse element's interior interaction backdrop.
		/// </summary>
		public BackStyle BackStyle
		{
			get
			{
				// Starting from the cached style means a detached element returns its stored value
				// unchanged; when attached, the worker's value replaces it.
				long dwFilled = (int)lclBackStyle;
				if (NotateId != System.IntPtr.Zero)
				{
					dwFilled = (int)lclBackStyle;
					int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_BACKSTYLE, out dwFilled);
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
				// The long is narrowed to int and then cast to the enum with no range check, so a
				// number with no named member becomes an unnamed BackStyle value.
				lclBackStyle = (BackStyle)(int)dwFilled;
				return lclBackStyle;
			}
			set
			{
				lclBackStyle = value;
				if (NotateId != System.IntPtr.Zero)
				{
					// Detached setters only change the cache; the worker sees the value when
					// SetSpecificElement runs or on the next set after NotateId is assigned.
					int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_BACKSTYLE, ((int)(value)));
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
			}
		}
        
		/// <summary>
		/// Determines or modifies the hatch pattern or type used to fill the ellipse element.
		/// </summary>
		public HatchStyle HatchStyle
		{
			get
			{
				// This follows the same pattern as BackStyle: a detached element returns the
				// cache, and an attached one reads the worker value and stores it back into
				// lclHatchStyle.
				long dwFilled = (int)lclHatchStyle;
				if (NotateId != System.IntPtr.Zero)
				{
					dwFilled = (int)lclHatchStyle;
					int rVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_HATCHSTYLE, out dwFilled);
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
				lclHatchStyle = (HatchStyle)(int)dwFilled;
				return lclHatchStyle;
			}
			set
			{
				lclHatchStyle = value;
				if (NotateId != System.IntPtr.Zero)
				{
					int rVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, ATTRIB_HATCHSTYLE, ((int)(value)));
					if (rVal != 0)
						ErrorHandler.HandleNotateError(rVal);
				}
			}
		}
		#endregion
	}
}
