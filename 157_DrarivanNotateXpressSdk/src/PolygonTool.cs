using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Allows you to create solid objects with a border and fill using width pen and filled with the brush.
	/// This represents an arbitrary polygon.
	/// </summary>
	public class PolygonTool : Element
	{
		/// <summary>
		/// Initializes a new instance of the PolygonTool class.
		/// </summary>
		public PolygonTool() : base() 
		{
			// The default pen is cyan (0,255,255) with a red fill and black hatch until changed.
			lclPenColor = System.Drawing.Color.FromArgb(0,255,255);
			lclFillColor = System.Drawing.Color.Red;
			lclHatchColor = System.Drawing.Color.Black;
		}
		/// <summary>
		/// Gets or sets the width of the pen that will draw the line.
		/// </summary>
		/// <value>Width of the pen that will draw the line.</value>
		public int PenWidth
		{
			set
			{
				lclPenWidth = value;
				
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,5,value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					// The field is long, so it is passed straight as the out argument; the getter
					// casts it back to int, which cuts off values beyond the int range.
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,5, out lclPenWidth);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return (int) lclPenWidth;
			}
		} // End of the PenWidth property

		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		/// <value>That specifies the color of the line.</value>
		public Color PenColor
		{
			set
			{
				lclPenColor = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int lclWin32Color = ColorTranslator.ToWin32(lclPenColor);

					// Attribute 1 is the pen colour; SetSpecificElement writes the same id.
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,1,lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				//Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					long lclWin32Color;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,1, out lclWin32Color);

					lclPenColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclPenColor;
			}
		} // End of the PenColor Property

		/// <summary>
		/// Gets or sets the color of the fill brush color
		/// </summary>
		/// <value>The desired color of the fill.</value>
		public Color FillColor
		{
			set
			{
				lclFillColor = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int lclWin32Color = ColorTranslator.ToWin32(lclFillColor);

					// Attribute 4 is the fill colour and 39 the hatch colour; each must match the
					// id used in SetSpecificElement.
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,4,lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				//Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					long lclWin32Color;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,4, out lclWin32Color );

					lclFillColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclFillColor;
			}
		} // End of the FillColor property

		/// <summary>
		/// Gets or sets the color of the hatch over the brush.
		/// Brush is the "fill" color of the polygon.
		/// </summary>
		/// <value>The desired color of the brush.</value>
		public Color HatchColor
		{
			set
			{
				lclHatchColor = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int lclWin32Color = ColorTranslator.ToWin32(lclHatchColor);

					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,39,lclWin32Color);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				//Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					long lclWin32Color;
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,39, out lclWin32Color );

					lclHatchColor = ColorTranslator.FromOle((int)lclWin32Color);

					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
				return lclHatchColor;
			}
		} // End of the HatchColor property

		/// <summary>
		/// Gets or sets the style of the background of the polygon.
		/// </summary>
		/// <value>The style of the background. <see cref="Drarivan.NotateXpressSdk.BackStyle">BackStyle</see></value>
		public BackStyle BackStyle
		{
			set
			{
				lclBackStyle = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,16,(int)value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				long lclBackStyleConstant = (int) lclBackStyle;

				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{				
					lclBackStyleConstant = (int)lclBackStyle;
					// The initial value is overwritten by the out parameter; it only survives when
					// not connected.
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,16, out lclBackStyleConstant);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}

				lclBackStyle = (BackStyle) (int) lclBackStyleConstant;
				return lclBackStyle;
			}
		} // End of the BackStyle property

		/// <summary>
		/// Gets or sets the style of the hatch pattern.
		/// </summary>
		/// <value>The style of the hatch pattern. <see cref="Drarivan.NotateXpressSdk.HatchStyle">HatchStyle</see></value>
		public HatchStyle HatchStyle
		{
			set
			{
				lclHatchStyle = value;
				// Live Settings
				if (NotateId != System.IntPtr.Zero)
				{
					int retVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId,LayerId,ElementId,38,(int)value);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}
			}
			get
			{
				long lclHatchStyleConstant = (int) lclHatchStyle;

				// Load Settings
				if (NotateId != System.IntPtr.Zero)
				{
					lclHatchStyleConstant = (int) lclHatchStyle;
					// Attribute 38 is the hatch style and 16 the back style. Values are cast back
					// to the enums with no range check.
					int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,38, out lclHatchStyleConstant);
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				}

				lclHatchStyle = (HatchStyle) (int) lclHatchStyleConstant;
				return lclHatchStyle;
			}
		} // End of the HatchStyle property

		/// <summary>
		/// Returns the points of the given polygon object.
		/// <para>This method reads the points directly off the object</para>
		/// </summary>
		/// <returns>A collection of points</returns>
		public Point[] GetPoints()
		{
			// When detached, the cached array is returned as is; callers share the instance stored
			// by SetPoints, not a copy.
			if (NotateId != System.IntPtr.Zero)
			{
				// Point is a struct, so reusing one variable is fine; SetValue copies it into the
				// array.
				Point lclCurrPointVal = new Point(0);
				int 	lclXPoint;
				int 	lclYPoint;
				long lclPointCount;
          
				// Get the current points
				int retVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 12, out lclPointCount);
				if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

				// The array is sized before any point is read, so an error partway through the
				// loop stops the cache from being replaced.
				Point[] lclPoints = new Point[lclPointCount];

				for (int i = 0; i < lclPointCount; i++)
				{
					// Get the X and Y coordinates of the current point
					retVal = WorkerImports.WrkrPrgGetItemPoint(NotateId, LayerId, ElementId, i, out lclXPoint, out lclYPoint );
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
         
					// Setup the lclCurrPointVal variable to hold the X and Y coordinates of the given point
					lclCurrPointVal.X = lclXPoint;
					lclCurrPointVal.Y = lclYPoint;
         
					// Set the 'i' index of the lclPointsArray
					lclPoints.SetValue(lclCurrPointVal, i);
				}
        
				// The cache is replaced only after every point has been read.
				lclPointsArray = lclPoints;
			}
			return lclPointsArray;
		} // End of the GetPoints method


		/// <summary>
		/// This method sets the points on the object.  This method will allow 
		/// live setting of points on an object.  This method will work if the
		/// NotateId and ElementId are not IntPtr.Zero and will allow 
		/// any amount of points to be set.
		/// </summary>
		/// <param name="points">An array of Points containing the points you wish to set on 
		/// the object.</param>
		public void SetPoints(Point[] points)
		{
			// The array is stored by reference, not copied; a null array causes a
			// NullReferenceException when the points are used later.
			lclPointsArray = points;

            // Live Settings
            if (NotateId == System.IntPtr.Zero) return;

			// Points are written by index only. When the new array is shorter than the native
			// point list, the extra native points are not removed here.
			if (NotateId != System.IntPtr.Zero)
			{
				//Setup the point values
				for (int i = 0; i < lclPointsArray.Length; ++i)
				{
					// Set the current point
					int retVal = WorkerImports.WrkrPrgSetItemPoint(NotateId, LayerId, ElementId, i, lclPointsArray[i].X, lclPointsArray[i].Y );
					if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
				} // End of the for loop
          
			}
		} // End of the SetPoints function

		Color lclPenColor;
		Color lclFillColor;
		Color lclHatchColor;

		long lclPenWidth = 2;
		BackStyle lclBackStyle = BackStyle.Opaque; //opaque
		HatchStyle lclHatchStyle = HatchStyle.None; // none
		/// <summary>
		/// An empty array rather than null, so GetPoints and SetSpecificElement always have
		/// something to loop over.
		/// </summary>
		Point[] lclPointsArray = new Point[0];
		
		/// <summary>
		/// This method is called before the C# drawing tools are connected 
		/// to an image by the toolbar.  This method must be overriden by 
		/// your toolclass in order to use it with your custom tool by the 
		/// toolbar.
		/// </summary>
		/// <param name="internalNotateId">The id of the NOTATE()</param>
		protected internal override void SetSpecificElement(IntPtr internalNotateId)
		{
			// Set the pen width
			int retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId, 5,(ulong)lclPenWidth);
			// Pen width 2 is written unless the caller has changed it; the long is cast to ulong,
			// so a negative width would wrap.
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Set the pen color
			int lclWin32Color = ColorTranslator.ToWin32(lclPenColor);
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId, 1,(ulong)lclWin32Color);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Set the fill color
			lclWin32Color = ColorTranslator.ToWin32(lclFillColor);
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId,4,(ulong)lclWin32Color);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Hatch color
			lclWin32Color = ColorTranslator.ToWin32(lclHatchColor);
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 39, (ulong)lclWin32Color);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Back style
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId, 16,(ulong)(int)lclBackStyle);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);

			// Hatch style
			retVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId,ElementId, 38,(ulong)(int)lclHatchStyle);
			if (retVal != 0) ErrorHandler.HandleNotateError(retVal);
		
			// Add the points
			for (int i = 0; i < lclPointsArray.Length; i++)
			{
				// Points are appended in array order, so the order of the array sets the order of
				// the polygon's vertices.
				retVal = WorkerImports.WrkrElementAddPoint(internalNotateId, ElementId, lclPointsArray[i].X, lclPointsArray[i].Y );
				if (retVal != 0) ErrorHandler.HandleNotateError(retVal);            
			}
		} // End of the SetSpecificElement method
	} // End of the PolygonTool
} // End of the namespace declaration
