/*
 * Reads and writes the native defaults for the stamp toolbar tool and keeps no state of its own.
 * Every property calls WorkerImports with ElementType.StampElement. Each accessor first checks
 * Connected and, if it is false, reports NOTATEID_NOT_SET through ErrorHandler. Otherwise
 * LayerBased chooses between the per-layer calls, which take LayerId, and the instance-wide
 * default calls, which do not. Colors cross as packed Win32 values, enums and the pen width as
 * numbers, text as a string, and the font as a GDI handle that is deleted after each call.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Default attributes of the stamp toolbar tools
	/// </summary>

	public class StampToolbarDefaults : BaseToolbarDefaults
	{
		/// <summary>
		/// 
		/// Gets/Sets the pen width of stamp toolbar tools
		/// 
		/// Usage:  The PenWidth property gets and sets the pen width of tools in the stamp toolbar.
		/// </summary>
		public int PenWidth
		{
			get
			{
				// The result starts at 0, which is the value returned if the instance is not
				// connected and ErrorHandler returns instead of throwing.
				long result = 0;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					// LayerBased selects the layer-scoped call, which needs LayerId, over the call
					// that reads the instance-wide default. Both report through the same kind of
					// return code.
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenWidth, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenWidth, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				// The long is cast to int, so only its low 32 bits survive.
				return (int)result;
			}
			set
			{
				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						// The int is widened to ulong with sign extension, so a width of -1 would
						// be sent as the bit pattern 0xFFFFFFFFFFFFFFFF.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenWidth, (ulong)value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenWidth, (ulong)value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}
			}
		}

		/// <summary>
		/// 
		/// Gets/Sets the text orientation of stamp toolbar tools
		/// 
		/// Usage:  The TextOrientation property gets and sets the text orientation of tools in the stamp toolbar.
		/// </summary>
        public TextOrientation TextOrientation
			{
			get
				{
                // The starting 0 is what the getter returns when not connected. The enum cast
                // below then maps it to whichever member has the value 0, if any.
                long result = 0;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextOrientation, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextOrientation, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

                // The number is cast to the enum without validation.
                return (Drarivan.NotateXpressSdk.TextOrientation)result;
				}
			set
				{
				if( Connected == false )
					{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
					{
					int errorCode;
					if (LayerBased)
					{
						// The enum goes out as its numeric value widened to ulong.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextOrientation, (ulong) value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextOrientation, (ulong)value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the text of stamp toolbar tools
		/// 
		/// Usage:  The Text properly gets and sets the text of tools in the stamp toolbar.
		/// </summary>
        public String Text
			{
			get
				{
				// result is passed by ref, so this empty string is the value handed in. It remains
				// the result when not connected or when the native side leaves it unchanged.
				string result = "";

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeString(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.Text, ref result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttributeString(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.Text, ref result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return result;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						// The string is passed as given. Both branches use the string-specific
						// setters rather than the long ones.
						errorCode = WorkerImports.WrkrSetToolAttributeString(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.Text, value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttributeString(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.Text, value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the logfont of stamp toolbar tools
		/// 
		/// Usage:  The TextFont properly gets and sets the logfont of tools in the stamp toolbar.
		/// </summary>
        public System.Drawing.Font TextFont
			{
			get
				{
				// A Courier New 12 placeholder is built first and is what the getter returns when
				// not connected. When connected, it is replaced by the native font.
				System.Drawing.Font returnFont = new Font("Courier New", 12);

				if( Connected == false)
					{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
					{
					IntPtr hFont;
					int errorCode;
					if (LayerBased)
					{
						// The layer call takes the element type. The default call is
						// stamp-specific and takes no type.
						errorCode = WorkerImports.WrkrGetLayerFont(NotateId, LayerId, (int)ElementType.StampElement, out hFont);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetDefaultStampFont(NotateId, out hFont);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					// FromHfont builds an independent managed Font from the handle, so the handle
					// can be deleted right after. The caller owns the returned Font.
					returnFont = System.Drawing.Font.FromHfont(hFont);
					WorkerImports.DeleteObject(hFont);
					}

				return returnFont;				
				}
			set
				{
				// Null is rejected before the connection check, so it throws even when not
				// connected.
				if( value == null )
					throw new ArgumentNullException("value", "TextFont");

				if( Connected == false)
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// Each branch makes its own GDI handle from the Font and deletes it right
						// after the native call, before the return code is looked at.
						IntPtr hFont = value.ToHfont();
						errorCode = WorkerImports.WrkrSetLayerFont(NotateId, LayerId, (int)ElementType.StampElement, hFont);
						WorkerImports.DeleteObject(hFont); // Clean up since setting the default font duplicates it
					}
					else
					{
						IntPtr hFont = value.ToHfont();
						errorCode = WorkerImports.WrkrSetDefaultStampFont(NotateId, hFont);
						WorkerImports.DeleteObject(hFont); // Clean up since setting the default font duplicates it
					}					
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the highlight attribute of stamp toolbar tools
		/// 
		/// Usage:  The HighlightBack property gets and sets the highlight attribute of tools in the stamp toolbar.
		/// </summary>
        public bool HighlightBack
			{
			get
				{
				// The result starts at false, which is returned when not connected.
				bool result = false;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						// The out argument receives the Boolean directly, so no numeric conversion
						// is needed.
						errorCode = WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HighlightBack, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HighlightBack, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return result;
				}
			set
				{
				if( Connected == false )
					{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
					{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HighlightBack, value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HighlightBack, value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the pen color of the stamp toolbar tools
		/// 
		/// Usage:  The PenColor property gets and sets the pen color of the tools in the stamp toolbar.
		/// </summary>
        public System.Drawing.Color PenColor
			{
			get
				{
				long result = 0;
				// Black is the placeholder returned when not connected.
				System.Drawing.Color returnColor = Color.Black;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenColor, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenColor, out result);
					}

					// FromOle reads the narrowed value as 0x00BBGGRR, so 0x00FF0000 gives R=0,
					// G=0, B=255. This conversion runs before the return code is checked.
					returnColor = System.Drawing.ColorTranslator.FromOle((int)result);
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return returnColor;
				}
			set
				{
				if( Connected == false )
					{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
					{
					int errorCode;
					if (LayerBased)
					{
						// ToWin32 packs the color and drops alpha, so Color.Red is sent as 255.
						// The int is nonnegative for every packed color, so the cast to ulong
						// keeps the same number.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.PenColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the text color of the stamp toolbar tools
		/// 
		/// Usage:  The TextColor property gets and sets the text color of the tools in the stamp toolbar.
		/// </summary>
        public System.Drawing.Color TextColor
			{
			get
				{
				long result = 0;
				// Black is the placeholder text color when not connected.
				System.Drawing.Color returnColor = Color.Black;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextColor, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextColor, out result);
					}

					// The value is decoded the same way as PenColor. A stored 0x000000FF reads
					// back as R=255, G=0, B=0.
					returnColor = System.Drawing.ColorTranslator.FromOle((int)result);
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return returnColor;
				}
			set
				{
				if( Connected == false )
					{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
				else
					{
					int errorCode;
					if (LayerBased)
					{
						// The text color is sent as a packed Win32 value without alpha.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.TextColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the background color of the stamp toolbar tools
		/// 
		/// Usage:  The BackColor property gets and sets the background color of the tools in the stamp toolbar.
		/// </summary>
        public System.Drawing.Color BackColor
			{
			get
				{
				long result = 0;
				// Black is the placeholder background color when not connected.
				System.Drawing.Color returnColor = Color.Black;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackColor, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackColor, out result);
					}

					// A stored 0x00C00000 would read back as R=0, G=0, B=192.
					returnColor = System.Drawing.ColorTranslator.FromOle((int)result);
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return returnColor;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// The background color is packed by ToWin32 before the ulong cast.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the hatch color of the stamp toolbar tools
		/// 
		/// Usage:  The HatchColor property gets and sets the hatch color of the tools in the stamp toolbar.
		/// </summary>
        public System.Drawing.Color HatchColor
			{
			get
				{
				long result = 0;
				// Black is the placeholder hatch color when not connected.
				System.Drawing.Color returnColor = Color.Black;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchColor, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchColor, out result);
					}

					// A stored 0 reads back as black, the same as the placeholder.
					returnColor = System.Drawing.ColorTranslator.FromOle((int)result);
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				return returnColor;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// The hatch color is sent as a packed Win32 value.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchColor, (ulong)System.Drawing.ColorTranslator.ToWin32(value));
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the back style of the stamp toolbar tools
		/// 
		/// Usage:  The BackStyle property gets and sets the back style of the tools in the stamp toolbar.
		/// </summary>
        public Drarivan.NotateXpressSdk.BackStyle BackStyle
			{
			get
				{
				// The starting 0 is returned when not connected and is then cast to BackStyle.
				long result = 0;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackStyle, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackStyle, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				// The cast does not check that the number names a defined BackStyle.
				return (Drarivan.NotateXpressSdk.BackStyle)result;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// The enum is widened to ulong and sent as its number.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackStyle, (ulong)value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.BackStyle, (ulong)value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the hatch style of the stamp toolbar tools
		/// 
		/// Usage:  The HatchStyle property gets and sets the hatch style of the tools in the stamp toolbar.
		/// </summary>
        public Drarivan.NotateXpressSdk.HatchStyle HatchStyle
			{
			get
				{
				// The starting 0 serves as the hatch style when not connected.
				long result = 0;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchStyle, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchStyle, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				// The native number becomes a HatchStyle through an unchecked cast.
				return (Drarivan.NotateXpressSdk.HatchStyle)result;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// The hatch style is sent as its numeric value.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchStyle, (ulong)value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.HatchStyle, (ulong)value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}

		/// <summary>
		/// 
		/// Gets/Sets the auto size of stamp toolbar tools
		/// 
		/// Usage:  The AutoSize property gets and sets the auto size of tools in the stamp toolbar.
		/// </summary>
        public Drarivan.NotateXpressSdk.AutoSize AutoSize
			{
			get
				{
				// The starting 0 is what the getter returns when not connected.
				long result = 0;

				if (Connected == false)
				{
					ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
				}
				else
				{
					int errorCode;
					if (LayerBased)
					{
						errorCode = WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.AutoSize, out result);
					}
					else
					{
						errorCode = WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.AutoSize, out result);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
				}

				// The number is cast to AutoSize with no validation.
				return (Drarivan.NotateXpressSdk.AutoSize)result;
				}
			set
				{
				if( Connected == false )
					{
						ErrorHandler.HandleNotateError((int)ReturnCodes.NOTATEID_NOT_SET);
					}
					else
					{
					int errorCode;
					if (LayerBased)
					{
						// The auto-size enum is widened to ulong and sent to the layer or to the
						// instance-wide default, depending on LayerBased.
						errorCode = WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)ElementType.StampElement, (int)ToolbarAttribute.AutoSize, (ulong)value);
					}
					else
					{
						errorCode = WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)ElementType.StampElement, (int)ToolbarAttribute.AutoSize, (ulong)value);
					}
					if (errorCode != (int)ReturnCodes.SUCCESS)
						ErrorHandler.HandleNotateError(errorCode);
					}
				}
			}
	}
}
