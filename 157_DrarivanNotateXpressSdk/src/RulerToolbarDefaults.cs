using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk;

/// <summary>
/// class RulerToolbarDefaults Provides the properties for the Ruler Tool.
/// For more information, see
/// documentation for Wrkr, or Layer.DefaultRulerToolbarDefaults.
/// </summary>
public class RulerToolbarDefaults : BaseToolbarDefaults
{
	/// <summary>
	/// Gets or sets the pen width for the Ruler tool. The range check of 0-6 will be
	/// done in the SDK.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public int PenWidth
	{
		// Every accessor here follows one shape: when Connected, LayerBased picks the per-layer
		// call (NotateId plus LayerId) or the tool-default call (NotateId only), and any nonzero
		// result code goes to ErrorHandler.HandleNotateError.
		get
		{
			// Zero stays the result if the native call fails and HandleNotateError returns instead
			// of throwing, because the cast below still runs.
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_WIDTH, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_WIDTH, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The narrowing cast keeps only the low 32 bits of the long that comes back.
				return (int)value;
			}

			// When not connected, the getter reports NXSDK_E_NOTLICENSED and falls back to 0,
			// provided the handler returns.
			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return 0;
		}
		set
		{
			if (Connected)
			{
				// A negative width cast to ulong becomes a very large value, for example -1
				// becomes 18446744073709551615. No range check is made on this side.
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_WIDTH, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.PEN_WIDTH,
					(ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the font for the Ruler tool. Any TrueType font will work.
	/// Note: This is not a Worker property but is shared between Worker and
	/// Layer; for more information, see the Worker and Layer classes.
	/// </summary>
	public Font TextFont
	{
		get
		{
			// This Courier New 12 font is returned only on the unconnected path. The connected
			// path drops it without disposing it.
			Font Font = new Font("Courier New", 12f);

			if (Connected)
			{
				nint handle;
				int hr = LayerBased
					? WorkerImports.WrkrGetLayerFont(NotateId, LayerId, (int)NotateType.Ruler, out handle)
					: WorkerImports.WrkrGetDefaultRulerFont(NotateId, out handle);
				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// Get the font from the handle
				Font handleFont = Font.FromHfont(handle);
				// The handle is deleted even if hr was nonzero. In that case it may never have
				// been set by the native call.
				WorkerImports.DeleteObject(handle);
				return handleFont;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return Font;
		}
		set
		{
			// Null is rejected before the Connected check, so a null value throws even when not
			// licensed.
			if (value == null)
			{
				throw new ArgumentNullException("value", "TextFont");
			}

			if (Connected)
			{
				int hr;
				if (LayerBased)
				{
					// ToHfont creates a GDI font handle that this code has to release.
					// DeleteObject runs right after the native call returns.
					nint handle = value.ToHfont();
					hr = WorkerImports.WrkrSetLayerFont(NotateId, LayerId, (int)NotateType.Ruler, handle);
					WorkerImports.DeleteObject(handle);
				}
				else
				{
					nint handle = value.ToHfont();
					hr = WorkerImports.WrkrSetDefaultRulerFont(NotateId, handle);
					WorkerImports.DeleteObject(handle);
				}

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the pen color for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public Color PenColor
	{
		get
		{
			long value = 0;
			Color lclColor = Color.Black;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_COLOR, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_COLOR, out value);

				// The conversion runs before hr is checked, so a failed call that the handler lets
				// through turns the default 0 into black.
				Color tmpColor = ColorTranslator.FromOle((int)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				return tmpColor;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// The unconnected fallback is black, which also matches an OLE value of 0.
			return lclColor;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_COLOR, (ulong)ColorTranslator.ToWin32(value))
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.PEN_COLOR,
					(ulong)ColorTranslator.ToWin32(value));

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the text color for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public Color TextColor
	{
		get
		{
			long value = 0;
			Color lclColor = Color.Black;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.TEXT_COLOR, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.TEXT_COLOR, out value);

				// This conversion runs before the error check, the same as in PenColor.
				Color tmpColor = ColorTranslator.FromOle((int)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				return tmpColor;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return lclColor;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.TEXT_COLOR, (ulong)ColorTranslator.ToWin32(value))
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.TEXT_COLOR,
					(ulong)ColorTranslator.ToWin32(value));

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the background color for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public Color BackColor
	{
		get
		{
			long value = 0;
			// The unconnected fallback is black, the same as for the pen and text colors.
			Color lclColor = Color.Black;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_COLOR, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_COLOR, out value);

				// This conversion also runs before the error check.
				Color tmpColor = ColorTranslator.FromOle((int)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				return tmpColor;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return lclColor;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_COLOR, (ulong)ColorTranslator.ToWin32(value))
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.BACK_COLOR,
					(ulong)ColorTranslator.ToWin32(value));

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the background style for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public BackStyle BackStyle
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_STYLE, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_STYLE, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The raw value is cast without checking that it is a defined BackStyle member, so
				// an unknown code comes through as an undeclared enum value.
				return (BackStyle)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// default means the BackStyle member whose value is 0.
			return default;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BACK_STYLE, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.BACK_STYLE,
						(ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the pen style for the Ruler tool. When using the Ruler with the PenStyle set to dotted or dashed, the your image must be in sync with the
	/// monitor DPI or the stroke segments will not connect. This condition is true both when using interactively and when drawing the ruler using the
	/// either the Worker or Layer AddRuler methods.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public PenStyle PenStyle
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_STYLE, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_STYLE, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is cast without a range check, the same as for BackStyle.
				return (PenStyle)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// default means the PenStyle member whose value is 0.
			return default;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_STYLE, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.PEN_STYLE,
						(ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the pen fill style for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public PenFillStyle PenFillStyle
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_FILL_STYLE, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_FILL_STYLE, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is cast without a range check, the same as for BackStyle.
				return (PenFillStyle)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// default means the PenFillStyle member whose value is 0.
			return default;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_FILL_STYLE, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.PEN_FILL_STYLE, (ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the begin point style for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public EndPointStyle BeginPointStyle
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BEGIN_POINT_STYLE, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BEGIN_POINT_STYLE, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is cast without a range check, the same as for BackStyle.
				return (EndPointStyle)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// The unconnected fallback is Plain by name here, not default(EndPointStyle).
			return EndPointStyle.Plain;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BEGIN_POINT_STYLE, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.BEGIN_POINT_STYLE, (ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the end point style for the Ruler tool.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public EndPointStyle EndPointStyle
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.END_POINT_STYLE, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.END_POINT_STYLE,
						out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is cast without a range check, the same as for BeginPointStyle.
				return (EndPointStyle)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			// This falls back to Plain, the same as BeginPointStyle.
			return EndPointStyle.Plain;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.END_POINT_STYLE, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.END_POINT_STYLE, (ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the length, in points (1/72 inch), of the gauge on a ruler.
	/// Note: This is not a Worker property; for more information, see the
	/// Worker and Layer classes.
	/// </summary>
	public int GaugeLength
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler, (int)ToolDefaultItem.GAUGE_LENGTH, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.GAUGE_LENGTH,
						out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is narrowed from long to int, the same as PenWidth.
				return (int)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return 0;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler, (int)ToolDefaultItem.GAUGE_LENGTH,
						(ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler, (int)ToolDefaultItem.GAUGE_LENGTH,
						(ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the measurement unit for rulers. This determines how the lengths
	/// are measured and displayed on a ruler annotation.
	/// Note: This is not a Worker property, for more information see the Worker and
	/// Layer classes.
	/// </summary>
	public MeasurementUnit MeasurementUnit
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.MEASUREMENT_UNIT, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.MEASUREMENT_UNIT, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is cast without a range check, the same as for BackStyle.
				return (MeasurementUnit)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return default;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.MEASUREMENT_UNIT, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.MEASUREMENT_UNIT, (ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets the Precision for ruler length annotations in the subunit of the Measurement
	/// unit. if it is 0, then we do whole units of measurements, if it is 1 then it is
	/// by tenth place and above that the length of x decimal places matches the value.
	/// Note: This is not a Worker property, for more information see the Worker and
	/// Layer classes.
	/// </summary>
	public int Precision
	{
		get
		{
			long value = 0;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.LENGTH_PRECISION, out value)
					: WorkerImports.WrkrGetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.LENGTH_PRECISION, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// The value is narrowed from long to int. Per the summary, 0 gives whole units, 1
				// gives tenths, and n gives n decimal places.
				return (int)value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return 0;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeLong(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.LENGTH_PRECISION, (ulong)value)
					: WorkerImports.WrkrSetToolDefaultAttribute(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.LENGTH_PRECISION, (ulong)value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the ruler will display the specified abbreviation of the unit
	/// being used as part of the Length annotation. If the ShowLength property
	/// is set to false, this property has no effect.
	/// Note: This is not a Worker property, for more information see the Worker and
	/// Layer classes.
	/// </summary>
	public bool ShowAbbreviation
	{
		get
		{
			bool value = false;

			if (Connected)
			{
				// Flags use the Bool variants of the native calls, not the Long ones.
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_ABBREVIATION, out value)
					: WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_ABBREVIATION, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				// ShowLength is not consulted here, so this can read true even while the
				// abbreviation has no effect.
				return value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return false;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_ABBREVIATION, value)
					: WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_ABBREVIATION, value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the ruler should have an anomation that represents the gauge length.
	/// Note: This is not a Worker property, for more information see the Worker and
	/// Layer classes.
	/// </summary>
	public bool ShowGauge
	{
		get
		{
			bool value = false;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_GAUGE, out value)
					: WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_GAUGE, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				return value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return false;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_GAUGE, value)
					: WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_GAUGE, value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the ruler should have an anomation that represents the length.
	/// Note: This is not a Worker property, for more information see the Worker and
	/// Layer classes.
	/// </summary>
	public bool ShowLength
	{
		get
		{
			bool value = false;

			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrGetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_LENGTH, out value)
					: WorkerImports.WrkrGetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_LENGTH, out value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}

				return value;
			}

			ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			return false;
		}
		set
		{
			if (Connected)
			{
				int hr = LayerBased
					? WorkerImports.WrkrSetToolAttributeBool(NotateId, LayerId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_LENGTH, value)
					: WorkerImports.WrkrSetToolDefaultAttributeBool(NotateId, (int)NotateType.Ruler,
						(int)ToolDefaultItem.RULER_SHOW_LENGTH, value);

				if (hr != 0)
				{
					ErrorHandler.HandleNotateError(hr);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)AxErrors.NXSDK_E_NOTLICENSED);
			}
		}
	}
}
