/*
 * Exposes the rectangle tool's default drawing settings as properties. Each property reads or
 * writes one native attribute through WorkerImports, always under tool code 4098 with an attribute
 * number per property: 5 width, 1 pen color, 4 fill color, 16 back style, 38 hatch style, 39 hatch
 * color, 9 highlight fill, 36 user draw. LayerBased picks the layer-specific call with LayerId;
 * otherwise the tool-wide default call is used. A nonzero return code goes to
 * ErrorHandler.HandleNotateError. When Connected is false, code 3100 is reported instead, and
 * getters fall back to 0, Color.Black or false.
 */
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	/// Holds no state of its own; Connected, LayerBased, NotateId and LayerId all come from
	/// BaseToolbarDefaults and decide which native call runs.
	/// </summary>
	public class RectangleToolbarDefaults
		: BaseToolbarDefaults
	{
		/// <summary>
		/// Pen width
		/// </summary>
		public int PenWidth
		{
			get
			{
				if (Connected)
				{
					long  value;
					// With LayerBased true the attribute of the tool on LayerId is read; otherwise
					// the default applied to the tool on every layer is read.
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 5, out value)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 5, out value);
					// If HandleNotateError returns, the getter still returns whatever the native
					// call left in the out parameter.
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					// The native value is a long; the cast keeps only its low 32 bits.
					return (int)value;
				}
				else
				{
					// Code 3100 is the error reported by every accessor here when not connected.
					ErrorHandler.HandleNotateError(3100);
					return 0;
				}
			}
			set
			{
				if (Connected)
				{
					// The int is converted to ulong unchecked, so a negative width such as -1
					// reaches the native side as 18446744073709551615.
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 5, (ulong)value)
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 5, (ulong)value);
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// Pen color
		/// </summary>
		public Color PenColor
		{
			get
			{
				// Black is only the fallback for the disconnected case; a connected read replaces
				// it.
				Color color = Color.Black;
				if (Connected)
				{
					long  ColorValue;
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 1, out ColorValue)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 1, out ColorValue);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					// The native value is an OLE/Win32 color laid out as 0x00BBGGRR, so 255
					// becomes red and 16711680 becomes blue.
					return ColorTranslator.FromOle((int)ColorValue);
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return color;
				}
			}
			set
			{
				if (Connected)
				{
					// ToWin32 drops the alpha channel and packs red into the low byte, so
					// Color.Blue is sent as 16711680.
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 1, (ulong)ColorTranslator.ToWin32(value))
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 1, (ulong)ColorTranslator.ToWin32(value));
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// Fill color
		/// </summary>
		public Color FillColor
		{
			get
			{
				Color color = Color.Black;
				if (Connected)
				{
					long  ColorValue;
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 4, out ColorValue)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 4, out ColorValue);
					// The conversion runs before the error check, so a failed read still produces
					// a Color from whatever ColorValue holds.
					Color result = ColorTranslator.FromOle((int)ColorValue);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					return result;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return color;
				}
			}
			set
			{
				if (Connected)
				{
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 4, (ulong)ColorTranslator.ToWin32(value))
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 4, (ulong)ColorTranslator.ToWin32(value));
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}	

		/// <summary>
		/// Back style
		/// </summary>
		public BackStyle BackStyle
		{
			get
			{
				if (Connected)
				{
					long  backstyle;
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 16, out backstyle)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 16, out backstyle);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					// Any integer passes through this enum cast, including values that BackStyle
					// does not define.
					return (BackStyle)(int)backstyle;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					// The literal 0 converts implicitly to the enum's zero value.
					return 0;
				}
			}
			set
			{
				if (Connected)
				{
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 16, (ulong)value)
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 16, (ulong)value);
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}	

		/// <summary>
		/// Hatch style
		/// </summary>
		public HatchStyle HatchStyle
		{
			get
			{
				if (Connected)
				{
					long  hatchStyle;
					// HatchStyle is this namespace's enum, which is passed to the native side as
					// its integer value.
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 38, out hatchStyle)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 38, out hatchStyle);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					return (HatchStyle)(int)hatchStyle;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return 0;
				}
			}
			set
			{
				if (Connected)
				{
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 38, (ulong)value)
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 38, (ulong)value);
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// Hatch color
		/// </summary>
		public Color HatchColor
		{
			get
			{
				Color color = Color.Black;
				if (Connected)
				{
					long  ColorValue;
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, 4098, 39, out ColorValue)
						: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, 4098, 39, out ColorValue);
					// As with FillColor, the result is built before the error code is examined.
					Color result = ColorTranslator.FromOle((int)ColorValue);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					return result;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return color;
				}
			}
			set
			{
				if (Connected)
				{
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, 4098, 39, (ulong)ColorTranslator.ToWin32(value))
						: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, 4098, 39, (ulong)ColorTranslator.ToWin32(value));
					if (error != 0)
					{
						ErrorHandler.HandleNotateError(error);
						return;
					}
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}	

		/// <summary>
		/// Highlight fill
		/// </summary>
		public bool HighlightFill
		{
			get
			{
				if (Connected)
				{
					bool   highlightFill;
					// Boolean attributes use the Bool variants of the calls, so no integer
					// conversion happens here.
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, 4098, 9, out highlightFill)
						: WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, 4098, 9, out highlightFill);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					return highlightFill;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return false;
				}
			}
			set
			{
				if (Connected)
				{
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, 4098, 9, value)
						: WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, 4098, 9, value);
					// Unlike the integer and color setters, this one has no early return, but it
					// reaches the end either way.
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}

		/// <summary>
		/// User draw
		/// </summary>
		public bool UserDraw
		{
			get
			{
				if (Connected)
				{
					bool   userDraw;
					// User draw is attribute 36 under the same tool code.
					int   error = (LayerBased) ? WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, 4098, 36, out userDraw)
						: WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, 4098, 36, out userDraw);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					return userDraw;
				}
				else
				{
					ErrorHandler.HandleNotateError(3100);
					return false;
				}
			}
			set
			{
				if (Connected)
				{
					// The value is sent as is; no cached copy is kept, so the next get reads it
					// back from the native side.
					int error = (LayerBased) ? WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, 4098, 36, value)
						: WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, 4098, 36, value);
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				else
					ErrorHandler.HandleNotateError(3100);
			}
		}	
	}
}
