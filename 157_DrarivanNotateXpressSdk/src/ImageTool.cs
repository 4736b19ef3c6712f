/*
 * Holds the drawing attributes of one image annotation element and mirrors them to the native
 * annotation engine through WorkerImports. Each property keeps a local copy. While NotateId is
 * zero that copy is the only store; once NotateId is set, every read refreshes the copy from the
 * engine and every write goes to both. SetSpecificElement pushes all cached values onto the
 * element in one pass, so values set before attachment still reach the engine. Every native call
 * returns a status code, and any value other than NOTATE_SUCCESS is passed to
 * ErrorHandler.HandleNotateError.
 */
using System;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Summary description for ImageTool.
	/// </summary>
	public class ImageTool :  Element
	{
		/// <summary>
		/// Starting pen width and the initial value of lclPenWidth; the cache is a long because the
		/// PenWidth getter hands it straight to the native call as a long out parameter.
		/// </summary>
		const long defaultPenWidth = 1L;
				
		/// <summary>
		/// Cached attribute values. They are what the properties return while no engine instance is
		/// attached and what SetSpecificElement sends; the four colors get their starting values in
		/// the constructor.
		/// </summary>
		System.Drawing.Color lclPenColor;
		System.Drawing.Color lclFillColor;
		System.Drawing.Color lclTransparentColor;
		System.Drawing.Color lclHatchColor;
		BackStyle lclBackStyle = Drarivan.NotateXpressSdk.BackStyle.Opaque;
		HatchStyle lclHatchStyle = Drarivan.NotateXpressSdk.HatchStyle.None;
		/// <summary>
		/// Has no initializer, so it starts at the AutoSize value whose underlying number is 0, and
		/// that is what SetSpecificElement sends unless AutoSize is assigned first.
		/// </summary>
		AutoSize lclAutoSize;
		long lclPenWidth = defaultPenWidth;
		
        /// <summary>
        /// Stays zero until DibHandle is assigned or read from an attached engine;
        /// SetSpecificElement sends it even while it is still zero.
        /// </summary>
        IntPtr lclDibHandle = System.IntPtr.Zero;


        /// <summary>
        /// Sets the starting colors, which the color getters return while no engine is attached.
        /// Color.Blue, for example, later reaches the engine as the ToWin32 number 0x00FF0000
        /// (16711680), with red in the lowest byte.
        /// </summary>
        public ImageTool()
		{
			lclPenColor = System.Drawing.Color.Blue;
			lclFillColor = System.Drawing.Color.Green;
			lclTransparentColor = System.Drawing.Color.White;
			lclHatchColor = System.Drawing.Color.Black;
		}

		/// <summary>
		/// Receives the engine instance handle and sends every cached attribute for this ElementId
		/// in a fixed order: pen width, image handle, the four colors, then back style, hatch style
		/// and auto size. Each status is checked on its own, so a failing attribute is reported to
		/// the error handler before the next one is tried. Colors go through ToWin32 and enums
		/// through int before widening to ulong.
		/// </summary>
		internal protected override void SetSpecificElement(IntPtr internalNotateId)
		{
			int ret;

			// lclPenWidth is a long, and the cast to ulong keeps its bits, so a negative width
			// arrives as a very large unsigned number.
			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribPENWIDTH, (ulong)lclPenWidth);
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);
			
            // The handle travels through the ulong attribute slot with its full pointer width. The
            // DibHandle setter also passes it at full width.
            ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
                (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, (ulong)lclDibHandle);
            if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                ErrorHandler.HandleNotateError(ret);

            // ToWin32 packs red, green and blue into the low three bytes and never exceeds
            // 0xFFFFFF, so the widening to ulong keeps the number unchanged.
            ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribPENCOLOR,
				(ulong)System.Drawing.ColorTranslator.ToWin32(lclPenColor));
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR,
				(ulong)System.Drawing.ColorTranslator.ToWin32(lclFillColor));
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR,
				(ulong)System.Drawing.ColorTranslator.ToWin32(lclTransparentColor));
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR,
				(ulong)System.Drawing.ColorTranslator.ToWin32(lclHatchColor));
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			// Enums are cast to int first, so the engine receives each enum's underlying number.
			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE, (ulong)(int)lclBackStyle);
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE, (ulong)(int)lclHatchStyle);
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);

			ret = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, ElementId, 
				(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE, (ulong)(int)lclAutoSize);
			if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
				ErrorHandler.HandleNotateError(ret);
		}

		//----------------------------------------------------------------------------
		// ImagePenWidth
		/// <summary>
		/// PenWidth property
		/// </summary>
		public int PenWidth
		{
			// When attached, the engine writes straight into lclPenWidth through the out
			// parameter, so the cache is refreshed before the status is checked. The long is then
			// cut to int on return.
			get 
			{
				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribPENWIDTH,
						out lclPenWidth);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);
                }
                return (int)lclPenWidth;
			}
			set 
			{
				// The cache is updated before the attachment check, so a width set on a detached
				// tool is kept for SetSpecificElement to send later.
				lclPenWidth = (long)value;
                int ret;
                if (NotateId != IntPtr.Zero)
                {
                    ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId,
                        (int)NotateConstants.AnnotationAttributes.attribPENWIDTH, value);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);
                }
            }
		}

        //----------------------------------------------------------------------------
        // DibHandle

        /// <summary>
        /// DibHandle property
        /// </summary>
        public IntPtr DibHandle
        {
            // Reads the handle as a long and converts it to IntPtr. In a 32-bit process that
            // conversion throws OverflowException if the value does not fit in 32 bits.
            get
            {
                long attribLong;
                int ret = 0;
                if (NotateId != IntPtr.Zero)
                {
                    attribLong = 0L;
                    ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId,
                        (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE,
                        out attribLong);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);

                    lclDibHandle = (IntPtr)attribLong;
                }
                return lclDibHandle;
            }
            set
            {
                // Stored first, so a later SetSpecificElement sends the same handle even if no
                // engine is attached yet.
                lclDibHandle = value;
                int ret;
                if (NotateId != IntPtr.Zero)
                {
                    ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId,
                        (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, (long)value);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);
                }
            }
        }

		//----------------------------------------------------------------------------
		// PenColor
		/// <summary>
		/// PenColor property
		/// </summary>
		public System.Drawing.Color PenColor
		{
			// When attached, reads the engine's color number and rebuilds a Color with
			// ColorTranslator.FromOle, which reads the same low-byte-red layout that the setter
			// writes with ToWin32: 0x000000FF comes back as red 255, green 0, blue 0. The cache is
			// overwritten before the status is checked.
			get
			{
				long longAttrib;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribPENCOLOR,
						out longAttrib);

					lclPenColor = System.Drawing.ColorTranslator.FromOle((int)longAttrib);

					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclPenColor;
			}
			set
			{
				// The cache takes the new color whether or not an engine is attached; only the
				// attached case sends ToWin32(value) immediately.
				lclPenColor = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribPENCOLOR,
						System.Drawing.ColorTranslator.ToWin32(lclPenColor));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// FillColor
		/// <summary>
		/// FillColor property
		/// </summary>
		public System.Drawing.Color FillColor
		{
			// Follows the same pattern as PenColor for the fill attribute: FromOle rebuilds the
			// color from the engine's number, and the cache keeps it for reads made while
			// detached.
			get
			{
				long longAttrib;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR,
						out longAttrib);

					lclFillColor = System.Drawing.ColorTranslator.FromOle((int)longAttrib);

					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclFillColor;
			}
			set
			{
				// Stored locally first so the value survives until SetSpecificElement if the
				// element is not yet attached.
				lclFillColor = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR,
						System.Drawing.ColorTranslator.ToWin32(lclFillColor));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// TransparentColor
		/// <summary>
		/// TransparentColor property
		/// </summary>
		public System.Drawing.Color TransparentColor
		{
			// Follows the same pattern as PenColor for the transparent color attribute; without an
			// engine it returns the constructor's White or the last value assigned.
			get
			{
				long longAttrib;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR,
						out longAttrib);

					lclTransparentColor = System.Drawing.ColorTranslator.FromOle((int)longAttrib);

					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclTransparentColor;
			}
			set
			{
				lclTransparentColor = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR,
						System.Drawing.ColorTranslator.ToWin32(lclTransparentColor));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// HatchColor
		/// <summary>
		/// HatchColor property
		/// </summary>
		public System.Drawing.Color HatchColor
		{
			// Follows the same pattern as PenColor for the hatch color attribute; without an
			// engine it returns the constructor's Black or the last value assigned.
			get
			{
				long longAttrib;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR,
						out longAttrib);

					lclHatchColor = System.Drawing.ColorTranslator.FromOle((int)longAttrib);

					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				return lclHatchColor;
			}
			set
			{
				lclHatchColor = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR,
						System.Drawing.ColorTranslator.ToWin32(lclHatchColor));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// BackStyle
		/// <summary>
		/// BackStyle property
		/// </summary>
		public BackStyle BackStyle
		{
			get
			{
				// longAttrib starts as the cached value, so with no engine attached the cast at
				// the end stores the cache back unchanged. When attached, the out parameter
				// replaces it with the engine's number.
				long longAttrib = (int)lclBackStyle;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					longAttrib = (int)lclBackStyle;

					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE,
						out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				// The long is narrowed to int before the enum cast; an enum cast does not check
				// its input, so any number the engine returns becomes a BackStyle, even one with
				// no named member.
				lclBackStyle = (BackStyle)(int)longAttrib;
				return lclBackStyle;
			}
			set
			{
				// The cache changes even when detached; when attached, the engine receives the
				// enum's int value.
				lclBackStyle = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE,
						(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// HatchStyle
		/// <summary>
		/// HatchStyle property
		/// </summary>
		public HatchStyle HatchStyle
		{
			get
			{
				// Works like BackStyle, but the long is cast to HatchStyle directly; an unnamed
				// number is kept as it is.
				long longAttrib = (int)lclHatchStyle;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					longAttrib = (int)lclHatchStyle;

					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE,
						out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				lclHatchStyle = (HatchStyle)longAttrib;
				return lclHatchStyle;
			}
			set
			{
				// Stored before the attachment check so SetSpecificElement can send it to an
				// element created later.
				lclHatchStyle = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE,
						(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

		//----------------------------------------------------------------------------
		// AutoSizeImage
		/// <summary>
		/// AutoSizeImage property
		/// </summary>
		public AutoSize AutoSize
		{
			// Works like BackStyle. Reading while detached returns the cached value, which is the
			// zero-valued AutoSize until something is assigned.
			get
			{
				long longAttrib = (int)lclAutoSize;
				int ret;

				if (NotateId != IntPtr.Zero)
				{
					longAttrib = (int)lclAutoSize;

					ret = WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE,
						out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				lclAutoSize = (AutoSize)longAttrib;
				return lclAutoSize;
			}
			set
			{
				// Stored before the attachment check so SetSpecificElement can send it to an
				// element created later.
				lclAutoSize = value;

				if (NotateId != IntPtr.Zero)
				{
					int ret;

					ret = WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 
						(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE,
						(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
			}
		}

	}
}
