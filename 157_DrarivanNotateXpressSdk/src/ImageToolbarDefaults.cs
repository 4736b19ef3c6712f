/*
 * Reads and writes the engine-side attributes of the image annotation tool type, annotTYPIMAGE,
 * rather than those of any single element. Every accessor first checks Connected. When it is set,
 * LayerBased chooses between the engine-wide tool default calls and the tool calls keyed by
 * LayerId. Nothing is cached here, so each get is a native round trip. When Connected is not set,
 * the NOTATE_NOT_CONTEXT status goes to ErrorHandler.HandleNotateError, and a getter then falls
 * back to a fixed value. Colors are sent as ToWin32 numbers and read back through FromOle, and
 * enums travel as their underlying int.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// Summary description for ImageToolbarDefaults.
    /// </summary>
    public class ImageToolbarDefaults : BaseToolbarDefaults
    {

        /// <summary>
        /// PenWidth property
        /// </summary>
        public int PenWidth
        {
            // Returns the engine's number cut to int. When not connected it reports
            // NOTATE_NOT_CONTEXT and, if the handler returns, yields 0.
            get
            {
                int ret;
                Int64 attribLong = 0L;

                if (Connected)
                {
                    // Without LayerBased the value comes from the engine-wide default for the
                    // image type; with it, it comes from the tool settings held for LayerId.
                    if (!LayerBased)
                        ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENWIDTH, out attribLong);
                    else
                        ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENWIDTH, out attribLong);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);

                    // The status is checked before the value is returned, so a failing status is
                    // reported before the number is handed back.
                    return (int)attribLong;
                }

                ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
                return 0;
            }
            // The int widens to ulong, so a negative width such as -1 arrives as
            // 18446744073709551615. When not connected, the value is dropped after the error is
            // reported.
            set
            {
                if (Connected)
                {
                    int ret;

                    // Writes to exactly one store, chosen by LayerBased; the other store keeps
                    // whatever it held before.
                    if (!LayerBased)
                        ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENWIDTH, (ulong)value);
                    else
                        ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENWIDTH, (ulong)value);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);
                }
                else
                    ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
            }
        }


        /// <summary>
        /// DibHandle property
        /// </summary>
        public IntPtr DibHandle
        {
            // Returns the tool's image handle as an IntPtr. In a 32-bit process the long-to-IntPtr
            // conversion throws OverflowException for a value beyond the 32-bit range. When not
            // connected it yields IntPtr.Zero after reporting NOTATE_NOT_CONTEXT.
            get
            {
                int ret;
                Int64 attribLong = 0L;

                if (Connected)
                {
                    if (!LayerBased)
                        ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, out attribLong);
                    else
                        ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, out attribLong);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);

                    // The handle is returned whatever the status was, after the error handler has
                    // been given the failing code.
                    return (IntPtr)attribLong;
                }

                ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
                return IntPtr.Zero;
            }
            // The handle is passed to whichever store LayerBased selects. When not connected it is
            // not stored anywhere, because this class keeps no local copy.
            set
            {
                if (Connected)
                {
                    int ret;

                    if (!LayerBased)
                        ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, (ulong)value);
                    else
                        ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribDIBHANDLE, (ulong)value);
                    if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
                        ErrorHandler.HandleNotateError(ret);
                }
                else
                    ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
            }
        }

		/// <summary>
		/// PenColor property
		/// </summary>
		public System.Drawing.Color PenColor
		{
			// Starts from Color.Black, which is returned unchanged when not connected. When
			// connected, the engine's number is read from the default or layer store and rebuilt
			// by FromOle; a value of 0x0000FF00 comes back as green 255 with red and blue 0.
			get
			{
				int ret;
				Int64 longAttrib = 0L;
				System.Drawing.Color lclPenColor = System.Drawing.Color.Black;

                if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENCOLOR, out longAttrib);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENCOLOR, out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					lclPenColor = System.Drawing.ColorTranslator.FromOle((int)longAttrib);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);

				return lclPenColor;
			}
			// ToWin32 puts red in the low byte, so Color.Red is sent as 255 and Color.Blue as
			// 16711680. Because the number never exceeds 0xFFFFFF, widening it to ulong keeps it
			// unchanged.
			set
			{
                if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENCOLOR, 
						    (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
                            (int)NotateConstants.AnnotationAttributes.attribPENCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// FillColor property
		/// </summary>
		public System.Drawing.Color FillColor
		{
			// Has the same shape as PenColor: Color.Black is the fallback when not connected, and
			// otherwise the fill attribute is read from the engine-wide or layer store and rebuilt
			// by FromOle.
			get
			{
				int ret;
				Int64 longAttrib = 0L;
				Color color = Color.Black;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR, out longAttrib);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR, out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					color = System.Drawing.ColorTranslator.FromOle((int)longAttrib);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);

				return color;
			}
			// Sends the ToWin32 form of the fill color to the store that LayerBased selects; when
			// not connected nothing is written.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribFILLCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// HatchColor property
		/// </summary>
		public System.Drawing.Color HatchColor
		{
			// Has the same shape as PenColor for the hatch color attribute, also falling back to
			// Color.Black when not connected.
			get
			{
				int ret;
				Int64 longAttrib = 0L;
				Color color = Color.Black;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR, out longAttrib);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR, out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					color = System.Drawing.ColorTranslator.FromOle((int)longAttrib);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);

				return color;
			}
			// Sends the ToWin32 form of the hatch color to the engine-wide or layer store; when
			// not connected nothing is written.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// BackStyle property
		/// </summary>
		public BackStyle BackStyle
		{
			// The long is cast straight to BackStyle, so any number the engine holds is returned,
			// even one without a named member. When not connected the result is the zero-valued
			// BackStyle.
			get
			{
				int ret;
				Int64 attribLong = 0L;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE, out attribLong);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE, out attribLong);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					return (BackStyle)attribLong;
				}

				ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
				return (BackStyle)0;
			}
			// The enum is cast to int and then widened to ulong, so the engine stores its
			// underlying number.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE, (ulong)(int)value);
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribBACKSTYLE, (ulong)(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// HatchStyle property
		/// </summary>
		public HatchStyle HatchStyle
		{
			// Works like BackStyle: it returns the engine's number as a HatchStyle, or the
			// zero-valued HatchStyle when not connected.
			get
			{
				int ret;
				Int64 attribLong = 0L;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE, out attribLong);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE, out attribLong);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					return (HatchStyle)attribLong;
				}

				ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
				return (HatchStyle)0;
			}
			// The enum is cast to int and then widened to ulong for whichever store LayerBased
			// selects.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE, (ulong)(int)value);
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribHATCHSTYLE, (ulong)(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// AutoSizeImage property
		/// </summary>
		public AutoSize AutoSize
		{
			// When not connected it returns AutoSize.None by name rather than by casting 0 as the
			// BackStyle and HatchStyle getters do.
			get
			{
				int ret;
				Int64 attribLong = 0L;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE, out attribLong);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE, out attribLong);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					return (AutoSize)attribLong;
				}

				ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
				return AutoSize.None;
			}
			// The enum is cast to int and then widened to ulong; when not connected nothing is
			// written.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE, (ulong)(int)value);
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribAUTOSIZE, (ulong)(int)value);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}

		/// <summary>
		/// TransparentColor property
		/// </summary>
		public System.Drawing.Color TransparentColor
		{
			// Like the other color getters, it falls back to Color.Black when not connected.
			// Otherwise it reads the transparent color attribute from the engine-wide or layer
			// store.
			get
			{
				int ret;
				Int64 longAttrib = 0L;
				Color color = Color.Black;

				if (Connected)
				{
					if (!LayerBased)
						ret = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR, out longAttrib);
					else
						ret = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR, out longAttrib);
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);

					color = System.Drawing.ColorTranslator.FromOle((int)longAttrib);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);

				return color;
			}
			// Sends the ToWin32 form of the transparent color to the store that LayerBased
			// selects; when not connected the value is dropped after the error is reported.
			set
			{
				if (Connected)
				{
					int ret;

					if (!LayerBased)
						ret = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					else
						ret = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateConstants.AnnotationTypes.annotTYPIMAGE,
							(int)NotateConstants.AnnotationAttributes.attribTRANSPARENTCOLOR, 
							(ulong)System.Drawing.ColorTranslator.ToWin32(value));
					if (ret != (int)NotateConstants.NotateStatus.NOTATE_SUCCESS)
						ErrorHandler.HandleNotateError(ret);
				}
				else
					ErrorHandler.HandleNotateError((int)NotateConstants.NotateStatus.NOTATE_NOT_CONTEXT);
			}
		}
    }
}
