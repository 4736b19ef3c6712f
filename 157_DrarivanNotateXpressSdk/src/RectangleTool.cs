/*
 * Represents one rectangle annotation element and keeps its drawing attributes in private fields
 * that mirror the native worker's values. Each property reads from or writes to the worker only
 * when NotateId is nonzero; otherwise it works purely on the cached field. Setters always update
 * the cache first, so values assigned while NotateId is zero are kept. SetSpecificElement later
 * writes all seven cached attributes to a given handle and ElementId. Worker failures are reported
 * through ErrorHandler.HandleNotateError.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static Drarivan.NotateXpressSdk.WorkerImports;

namespace Drarivan.NotateXpressSdk
{
[System.Runtime.InteropServices.ComVisible(false)] 
	public class RectangleTool : Element
	{
	/// <summary>
	/// Defaults for a new rectangle are a blue pen, green fill and black hatch; width, back style
	/// and hatch style come from their field initializers.
	/// </summary>
	public RectangleTool()
		{
		this.lclPenColor = Color.Blue;
		this. lclFillColor = Color.Green;
		this.lclHatchColor = Color.Black;
		}

		/// <summary>
		/// Pushes every cached attribute to the element named by ElementId under the handle passed
		/// in, using the Prg worker calls instead of the per-layer object calls that the properties
		/// use. Each status is checked separately, so if the error handler returns, one failed
		/// attribute does not stop the remaining ones.
		/// </summary>
		protected internal override void SetSpecificElement(IntPtr internalNotateId)
		{
		int CurrErrorState;

		CurrErrorState = WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int) ObjectAttributes.PenWidth, (ulong) lclPenWidth);
			if (CurrErrorState != 0)
			{
				ErrorHandler.HandleNotateError (CurrErrorState);
			}
		
			// Colors go through ToWin32, which drops alpha, before being widened to ulong.
			CurrErrorState  = WrkrPrgSetElementAttributeLong(internalNotateId , ElementId , (int)ObjectAttributes.PenColor , (ulong)ColorTranslator.ToWin32 (lclPenColor));
			if (CurrErrorState != 0)
			{
				ErrorHandler.HandleNotateError (CurrErrorState);
			}

			CurrErrorState  = WrkrPrgSetElementAttributeLong(internalNotateId , ElementId , (int)ObjectAttributes.FillColor , (ulong)ColorTranslator.ToWin32 (lclFillColor));
			if (CurrErrorState != 0)
			{
				ErrorHandler.HandleNotateError (CurrErrorState);
			}
		 
			CurrErrorState  = WrkrPrgSetElementAttributeLong(internalNotateId , ElementId , (int)ObjectAttributes.HatchColor , (ulong)ColorTranslator.ToWin32 (lclHatchColor));
			if (CurrErrorState != 0)
			{
				ErrorHandler.HandleNotateError (CurrErrorState);
			}

		CurrErrorState = WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, (int) ObjectAttributes.HighlightFill, lclHighlightFill);
			if (CurrErrorState != 0)
			{
				ErrorHandler.HandleNotateError (CurrErrorState);
			}

		CurrErrorState = WrkrPrgSetElementAttributeBool(internalNotateId, ElementId, (int) ObjectAttributes.UserDraw, lclUserDraw);
			if (CurrErrorState != 0)
			{
					ErrorHandler.HandleNotateError (CurrErrorState);
			}

		CurrErrorState = WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int) ObjectAttributes.BackStyle, (ulong) lclBackStyle);
			if (CurrErrorState != 0)
			{
					ErrorHandler.HandleNotateError (CurrErrorState);
			}

		CurrErrorState = WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, (int) ObjectAttributes.HatchStyle, (ulong) lclHatchStyle);
			if (CurrErrorState != 0)
			{

					ErrorHandler.HandleNotateError (CurrErrorState);
			}
		}

		public int PenWidth
		{

			get
			{
				// A zero NotateId means no handle, so the getter returns the cached width without
				// calling the worker.
				if (NotateId != IntPtr.Zero)
				{
				// The out argument is the cache field itself, so a read writes straight into
				// lclPenWidth.
				int CurrErrorState = WrkrGetObjectAttributeLong (NotateId , LayerId, ElementId, (int) ObjectAttributes.PenWidth, out lclPenWidth);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
				return (int) lclPenWidth;
			}

			set
			{
				// The cache is updated before the worker call, so the value is kept even when no
				// handle exists yet.
				lclPenWidth = value;

				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeLong ( NotateId , LayerId , ElementId , (int) ObjectAttributes.PenWidth ,  value);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
			}
		}

		public System.Drawing.Color PenColor
		{

			get
			{
				long CurrPenColor;
				if (NotateId != IntPtr.Zero)
				{
				
				int CurrErrorState  = WrkrGetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.PenColor , out CurrPenColor);
				// The conversion runs before the error check, so the cached color is overwritten
				// from the out value even when the call reports failure.
				lclPenColor = ColorTranslator.FromOle ( (int) CurrPenColor);
				if (CurrErrorState != 0)
				{
					ErrorHandler.HandleNotateError ( CurrErrorState);
				}
				}
				return lclPenColor;
			}

			set
			{
				lclPenColor = value;
				
				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.PenColor , ColorTranslator.ToWin32 (lclPenColor) );
					if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError ( CurrErrorState);
					}
				}
			}
		}

		public Color FillColor
		{
	
			get
			{
				long CurrFillColor;
				if (NotateId != IntPtr.Zero)
				{
				int CurrErrorState  = WrkrGetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.FillColor , out CurrFillColor);
					lclFillColor = ColorTranslator.FromOle ( (int) CurrFillColor);

					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}

				}
					return lclFillColor;
				}

			set
			{
				lclFillColor = value;
				
				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.FillColor , ColorTranslator.ToWin32 (lclFillColor) );
					if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError ( CurrErrorState);
					}
				}
			}
		}

		public bool HighlightFill
		{
		
			get
			{
				if (NotateId != IntPtr.Zero)
				{
				// As with PenWidth, the out target is the cache field, so an attached read
				// refreshes it in place.
				int CurrErrorState = WrkrGetObjectAttributeBool (NotateId , LayerId, ElementId, (int) ObjectAttributes.HighlightFill, out lclHighlightFill);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
				return lclHighlightFill;
			}

			set
			{
				lclHighlightFill = value;

				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeBool ( NotateId , LayerId , ElementId , (int) ObjectAttributes.HighlightFill ,  value);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
			}
		}

		public BackStyle BackStyle
		{
			get
			{
				// Starting from the cache means that with no handle, the later cast writes the
				// cached value back unchanged.
				long tmpBackStyle = (int) lclBackStyle;

				if (NotateId != IntPtr.Zero)
				{
				tmpBackStyle = (int) lclBackStyle;
				int CurrErrorState = WrkrGetObjectAttributeLong (NotateId , LayerId, ElementId, (int) ObjectAttributes.BackStyle, out tmpBackStyle);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
				// The cast accepts any number the worker returns, including codes with no named
				// BackStyle member.
				lclBackStyle = (BackStyle) tmpBackStyle;
				return lclBackStyle;
			}

			set
			{
				lclBackStyle = value;

				if (NotateId != IntPtr.Zero)
				{
					// The enum travels as its int value.
					int CurrErrorState = WrkrSetObjectAttributeLong ( NotateId , LayerId , ElementId , (int) ObjectAttributes.BackStyle ,  (int) value);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
			}
		}

		public bool UserDraw
		{		
			get
			{
				if (NotateId != IntPtr.Zero)
				{
				int CurrErrorState = WrkrGetObjectAttributeBool (NotateId , LayerId, ElementId, (int) ObjectAttributes.UserDraw, out lclUserDraw);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
				return lclUserDraw;
			}

			set
			{
				lclUserDraw = value;		

				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeBool ( NotateId , LayerId , ElementId , (int) ObjectAttributes.UserDraw ,  value);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
			}
		}

		public HatchStyle HatchStyle
		{		
			get
			{
				// Same cache-seeded read as BackStyle, so an unattached read returns the cached
				// hatch style unchanged.
				long tmpHatchStyle = (int) lclHatchStyle;

				if (NotateId != IntPtr.Zero)
				{
				tmpHatchStyle = (int) lclHatchStyle;
				int CurrErrorState = WrkrGetObjectAttributeLong (NotateId , LayerId, ElementId, (int) ObjectAttributes.HatchStyle, out tmpHatchStyle);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
				lclHatchStyle = (HatchStyle )tmpHatchStyle;
				return lclHatchStyle;
			}

			set
			{
				lclHatchStyle = value;

				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeLong ( NotateId , LayerId , ElementId , (int) ObjectAttributes.HatchStyle ,(int) value);
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError (CurrErrorState);
					}
				}
			}
		}

		public Color HatchColor
		{
	
			get
			{
				long CurrHatchColor;
				if (NotateId != IntPtr.Zero)
				{
				int CurrErrorState  = WrkrGetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.HatchColor , out CurrHatchColor);
				// The converted color is cached before the status is checked, as in PenColor and
				// FillColor.
				lclHatchColor = ColorTranslator.FromOle ( (int) CurrHatchColor);

				if (CurrErrorState != 0)
					{
				ErrorHandler.HandleNotateError ( CurrErrorState);
					}
				}
				return lclHatchColor;
			}

			set
			{
				lclHatchColor = value;
				
				if (NotateId != IntPtr.Zero)
				{
					int CurrErrorState = WrkrSetObjectAttributeLong(NotateId , LayerId , ElementId , (int)ObjectAttributes.HatchColor , ColorTranslator.ToWin32 (lclHatchColor) );
					if (CurrErrorState != 0)
					{
						ErrorHandler.HandleNotateError ( CurrErrorState);
					}
				}
			}
		}


		/// <summary>
		/// These cached attribute copies are the only storage while NotateId is zero, and each
		/// attached read refreshes them from the worker.
		/// </summary>
		private Color lclPenColor;
		private Color lclFillColor;
		private Color lclHatchColor;
			
		/// <summary>
		/// Initial defaults are an opaque background, no hatch and a width of 1; the two bool flags
		/// start false.
		/// </summary>
		private BackStyle lclBackStyle = BackStyle.Opaque;
		private HatchStyle lclHatchStyle = HatchStyle.None;

		private long lclPenWidth = 1;

		private bool lclHighlightFill;
		private bool lclUserDraw;
	}
} 
