/*
 * Holds one freehand annotation whose pen settings and point list live in local fields while
 * detached and in the native worker once attached. While NotateId is IntPtr.Zero, every property
 * and both point methods only read or write those fields. Once it is nonzero, getters fetch from
 * the native element and refresh the fields, and setters update the field and then the element.
 * SetSpecificElement is the hand-over step: it pushes the cached width, color, points, style and
 * fill style onto the element named by ElementId, through the handle it is given.
 */
using System;
using System.Security;
using System.Windows.Forms;


namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Summary description for FreeHandTool.
	/// </summary>
	public class FreeHandTool: Element
	{
		#region LOCAL VARIABLES
        /// <summary>
        /// Cached values used while detached; the defaults are width 2, a solid opaque pen and no
        /// points, with the color set in the constructor.
        /// </summary>
        System.Drawing.Color lclPenColor;
		private long lclPenWidth=2;
		System.Drawing.Point[] lclPoints = new System.Drawing.Point[0];
        private PenStyle lclPenStyle = PenStyle.Solid;
        private PenFillStyle lclPenFillStyle = PenFillStyle.Opaque; 

		#endregion

		#region PROPERTIES
		/// <summary>
		/// Initializes a new instance of FreeHandTool.
		/// </summary>
		public FreeHandTool()
		{
            // FromArgb(255, 0, 255) gives R=255, G=0, B=255 with alpha 255; sent through ToWin32
            // it becomes 0x00FF00FF.
            lclPenColor = System.Drawing.Color.FromArgb(255, 0, 255);
		}
		#region SetSpecificElement
		/// <summary>
		/// Adds an element to the NotateXpress object.
		/// </summary>
		protected internal override void SetSpecificElement(IntPtr internalNotateId)
		{
            // Writes through the handle passed in, not NotateId. Steps run in order and each
            // nonzero result throws, so a failure leaves the later attributes and points unsent.
            int iRetVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_WIDTH, (ulong)lclPenWidth);
			if(iRetVal!=0)
			{
				ErrorHandler.HandleNotateError(iRetVal);
			}
            iRetVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_COLOR, (ulong)System.Drawing.ColorTranslator.ToWin32(lclPenColor));
			if(iRetVal!=0)
			{
				ErrorHandler.HandleNotateError(iRetVal);
			}
			
			// Points are appended one at a time with WrkrElementAddPoint in array order; an empty
			// array adds none.
			for(int i=0;i<lclPoints.Length;i++)
			{
				iRetVal = WorkerImports.WrkrElementAddPoint(internalNotateId,ElementId,lclPoints[i].X,lclPoints[i].Y);
				if(iRetVal!=0)
				{
					ErrorHandler.HandleNotateError(iRetVal);
				}
			}
            iRetVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_STYLE, (ulong)lclPenStyle);
            if (iRetVal != 0)
            {
                ErrorHandler.HandleNotateError(iRetVal);
            }

            iRetVal = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_FILL_STYLE, (ulong)lclPenFillStyle);
            if (iRetVal != 0)
            {
                ErrorHandler.HandleNotateError(iRetVal);
            }

        }
		#endregion
		#region PenWidth
		/// <summary>
		/// The width of the pen used in drawing this freehand object.
		/// </summary>
		public int PenWidth
		{
			get
			{
				if(NotateId!=IntPtr.Zero)
				{
                    // The out argument writes straight into lclPenWidth, so a successful read also
                    // refreshes the value returned while detached.
                    int iRetVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, (uint)AnnotationAttributes.WrkrANNOTATION_PEN_WIDTH, out lclPenWidth);
					if(iRetVal !=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
				}

				return(int)lclPenWidth;
			}
			set
			{
				// The field is set before the native write, so the value is kept even while
				// detached and is what SetSpecificElement sends later.
				lclPenWidth = value;
				if(NotateId!=IntPtr.Zero)
				{
                    int iRetVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_WIDTH, value);
					if(iRetVal!=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
				}
			}
		}
		#endregion
		#region PenColor
		/// <summary>
		/// The color of the pen used in drawing this freehand object.
		/// </summary>
        public System.Drawing.Color PenColor
		{
			get
			{
				if(NotateId!=IntPtr.Zero)
				{
					long lclColor;
					int iRetVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,(uint)AnnotationAttributes.WrkrANNOTATION_PEN_COLOR,out lclColor);
                    // FromOle refreshes the cached color from the stored RGB value; 0x00FF00FF
                    // comes back as R=255, G=0, B=255.
                    lclPenColor = System.Drawing.ColorTranslator.FromOle((int)lclColor);
					if(iRetVal!=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
				}

				return(lclPenColor);
			}
			set
			{
				lclPenColor = value;
				if(NotateId!=IntPtr.Zero)
				{
                    int iRetVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_COLOR, System.Drawing.ColorTranslator.ToWin32(lclPenColor));
					if(iRetVal!=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
				}
			}
		}
		#endregion
		#region PenStyle
        /// <summary>
        /// The Pen Style used to draw this freehand object.
        /// </summary>
        public PenStyle PenStyle
        {
            get
            {
                long lclVal = (long)lclPenStyle;

                if (NotateId != IntPtr.Zero)
                {
                    int iRetVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_STYLE, out lclVal);

                    if (iRetVal != 0)
                    {
                        ErrorHandler.HandleNotateError(iRetVal);
                    }
                    // The native number is cast to PenStyle without a range check and stored in
                    // the cache.
                    lclPenStyle = (PenStyle)lclVal;

                }

                return lclPenStyle;
            }
            set
            {
                lclPenStyle = value;

                if (NotateId != IntPtr.Zero)
                {
                    int iRetVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_STYLE, (int)value);

                    if (iRetVal != 0)
                    {
                        ErrorHandler.HandleNotateError(iRetVal);
                    }
                }
            }

        }
		#endregion
        #region PenFillStyle
        /// <summary>
        /// The Pen Fill Style for this freehand object.
        /// </summary>
        public PenFillStyle PenFillStyle
        {
            get
            {
                long lclVal = (long)lclPenFillStyle;

                if (NotateId != IntPtr.Zero)
                {
                    int iRetVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_FILL_STYLE, out lclVal);

                    if (iRetVal != 0)
                    {
                        ErrorHandler.HandleNotateError(iRetVal);
                    }
                    lclPenFillStyle = (PenFillStyle)lclVal;

                }

                return lclPenFillStyle;
            }
            set
            {
                lclPenFillStyle = value;

                if (NotateId != IntPtr.Zero)
                {
                    int iRetVal = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, (int)AnnotationAttributes.WrkrANNOTATION_PEN_FILL_STYLE, (int)value);

                    if (iRetVal != 0)
                    {
                        ErrorHandler.HandleNotateError(iRetVal);
                    }
                }
            }

        }
        #endregion
		#region GetPoints
		/// <summary>
		/// Returns an array of the points in the freehand object.
		/// </summary>
		public System.Drawing.Point[] GetPoints()
		{
			// When attached, the count is read first and then each point by index from 0 to
			// count-1. With a count of 3, WrkrPrgGetItemPoint is called for 0, 1 and 2, and a new
			// three-element array is built.
			if(NotateId!=IntPtr.Zero)
			{
				// Point is a struct, so SetValue stores a copy and later changes to lclPoint do
				// not alter earlier entries.
				System.Drawing.Point lclPoint = new System.Drawing.Point(0);
				long numPoints;
				int iRetVal = WorkerImports.WrkrGetObjectAttributeLong(NotateId,LayerId,ElementId,(uint)AnnotationAttributes.WrkrANNOTATION_FREEHAND_NUM_POINTS,out numPoints);
				if(iRetVal!=0)
				{
					ErrorHandler.HandleNotateError(iRetVal);
				}
				System.Drawing.Point[] points = new System.Drawing.Point[numPoints];
				for(int i=0;i<numPoints;i++)
				{
					int lclX,lclY;
					iRetVal = WorkerImports.WrkrPrgGetItemPoint(NotateId,LayerId,ElementId,i,out lclX,out lclY);
					if(iRetVal!=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
					lclPoint.X = lclX;
					lclPoint.Y = lclY;
					points.SetValue(lclPoint,i);
				}
				// The newly built array replaces the cache. When detached, the cached array is
				// returned as it is, and it may be the very array passed to SetPoints.
				lclPoints = points;
			}

			return lclPoints;
		}
		#endregion
		#region SetPoints
		/// <summary>
		/// Sets an array of the points in the freehand object.
		/// </summary>
		public void SetPoints(System.Drawing.Point[] points)
		{
			// Keeps the caller's array itself, not a copy, so later changes to it also change what
			// SetSpecificElement and a detached GetPoints see.
			lclPoints = points;
			if(NotateId!=IntPtr.Zero)
			{
				// When attached, points are written by index with WrkrPrgSetItemPoint, whereas
				// SetSpecificElement uses WrkrElementAddPoint.
				for(int i=0;i<lclPoints.Length;i++)
				{
					int iRetVal = WorkerImports.WrkrPrgSetItemPoint(NotateId,LayerId,ElementId,i,lclPoints[i].X,lclPoints[i].Y);
					if(iRetVal!=0)
					{
						ErrorHandler.HandleNotateError(iRetVal);
					}
				}
			}
		}
		#endregion


		#endregion
	}
}
