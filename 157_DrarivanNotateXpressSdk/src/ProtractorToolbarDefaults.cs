/*
 * Exposes the protractor tool's default drawing settings as typed properties, each a thin wrapper
 * over a native worker call. Every getter and setter first checks the base class's Connected flag.
 * When it is off, the accessor reports TOOLBAR_CONNECT_ERROR, and a getter then returns a fixed
 * fallback value. When connected, LayerBased picks the target: false reaches the tool-wide default
 * for NotateId, and true reaches the setting stored for LayerId. Nonzero worker status codes go to
 * ErrorHandler.HandleNotateError, and colors, numbers, enums, flags and fonts each cross the
 * boundary in their own native form.
 */
using System;
using static Drarivan.NotateXpressSdk.WorkerImports;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static Drarivan.NotateXpressSdk.WorkerImports;

namespace Drarivan.NotateXpressSdk
{
/// <summary>
/// ComVisible(false) keeps this class out of COM type exports even when the assembly itself is
/// COM-visible.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)] 
	public class ProtractorToolbarDefaults : BaseToolbarDefaults
	{
	/// <summary>
	/// Pen width of the protractor's lines, held natively as a 64-bit value and narrowed to int
	/// when read.
	/// </summary>
	public int PenWidth
	{
	
		
		get
		{
			// Receives the worker's output through the out argument; the 0 is only the initial
			// value.
			long LclValue = 0;
			if (Connected)
			{
			int CurrErrorState;

				// False reads the tool-wide default for this NotateId; true reads the copy kept on
				// the current LayerId. The same property therefore edits different settings
				// depending on LayerBased.
				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenWidth, out LclValue);
				else 
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenWidth, out LclValue);

				// A nonzero code means the worker call failed. Reporting is left to ErrorHandler,
				// and if that returns, the getter still returns whatever the worker wrote.
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				// The narrowing cast keeps only the low 32 bits of the 64-bit worker value.
				return (int) LclValue;
			}

			// Reached only when not connected; if HandleNotateError returns instead of throwing,
			// the caller gets 0.
			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			return 0;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				// The int is widened to ulong. In an unchecked context a negative int is
				// sign-extended, so -1 arrives as 0xFFFFFFFFFFFFFFFF.
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenWidth , (ulong)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenWidth , (ulong)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				// On a disconnected toolbar nothing is stored; the assigned value is dropped once
				// the error is reported.
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}

	/// <summary>
	/// Font for the protractor's text. It crosses the native boundary as a GDI HFONT handle rather
	/// than as a managed Font.
	/// </summary>
	public Font TextFont
	{
	
		
		get
		{
			// Fallback returned when not connected: 12-point Courier New. It is built before the
			// connection check, so every read creates a Font.
			var FontToReturn = new Font ("Courier New", 12);
			
			if (Connected)
			{
				IntPtr FontPointer;
				int CurrErrorState;
				
				// Unlike the numeric attributes, fonts have dedicated worker calls: one for the
				// tool default and one per layer.
				if (LayerBased == false)
					CurrErrorState = WrkrGetDefaultProtractorFont(NotateId, out FontPointer);
				else
					CurrErrorState = WrkrGetLayerFont(NotateId , LayerId , (int)ToolType.PROTRACTOR , out FontPointer); 
				
				if (CurrErrorState != 0)
				{
				    ErrorHandler.HandleNotateError(CurrErrorState);
				}

				// Font.FromHfont builds a new managed Font from the logical font behind the
				// handle, so the handle itself is not needed after this line.
				FontToReturn = Font.FromHfont(FontPointer);

				// The handle received from the worker is freed here with DeleteObject; without
				// this, every read would leave one GDI object allocated.
				DeleteObject(FontPointer);
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

			return FontToReturn;
		}
		
		
		set
		
		{
			// The null check runs before the connection check, so a null font throws
			// ArgumentNullException even on a disconnected toolbar.
			if (value == null)
				throw new ArgumentNullException ("value", "TextFont");
			
			if (Connected)
			{
				int CurrErrorState;
				
				if (LayerBased == true)
				{
					// ToHfont creates a new GDI font handle owned by this code, and it is deleted
					// as soon as the worker call returns.
					var Tmp = value.ToHfont ();
					CurrErrorState = WrkrSetLayerFont(NotateId, LayerId , (int)ToolType.PROTRACTOR,  Tmp);
					DeleteObject(Tmp);
				}
				else
				{
					// Same create, pass and delete sequence as the layer branch, but aimed at the
					// tool-wide default font.
					var Tmp = value.ToHfont ();
					CurrErrorState = WrkrSetDefaultProtractorFont(NotateId, Tmp);
					DeleteObject(Tmp);
				}				
				
				if (CurrErrorState != 0)
				{
				    ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}
	
	/// <summary>
	/// Pen color of the protractor's lines, exchanged with the worker as a Win32 color integer.
	/// </summary>
	public Color PenColor
	{
	
		
		get
		{
			long LclPenColor =0;
			// Color.Black is the fallback when not connected.
			Color PenColorToReturn = Color.Black;

			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenColor,  out LclPenColor);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenColor , out LclPenColor);
				// FromOle reads the integer as 0x00BBGGRR, so a stored 255 (0x0000FF) comes back
				// as red. The conversion runs before the error check, so a failed call still
				// yields a color built from whatever the out value holds.
				PenColorToReturn = ColorTranslator.FromOle( (int) LclPenColor);				

				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
					
				return PenColorToReturn;
				}
			else
				{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
				}

		return PenColorToReturn;
		}
		
		
		set
		
		{
		if (Connected)
			{
			int CurrErrorState;
				
				// ToWin32 packs the color as 0x00BBGGRR and drops alpha; Color.Red becomes 255,
				// and that int is then widened to ulong for the worker.
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenColor ,(ulong)(ColorTranslator.ToWin32(value)));
				else
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenColor , (ulong)(ColorTranslator.ToWin32(value)));
			
			if (CurrErrorState != 0)
				{
			    ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
	}

	/// <summary>
	/// Color of the protractor's text label. It follows the same round trip as PenColor but under
	/// the TxColor attribute.
	/// </summary>
	public Color TextColor
	{
	
		
		get
		{
			long LclTxColor =0;
			Color TextColorToReturn = Color.Black;

			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TxColor,  out LclTxColor); 
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TxColor , out LclTxColor);
				
				// The value is converted before the status is checked, as in PenColor.
				TextColorToReturn = ColorTranslator.FromOle( (int) LclTxColor);
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				
			return TextColorToReturn;
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

			return TextColorToReturn;

		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TxColor , (ulong)ColorTranslator.ToWin32 (value) );
				else
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TxColor , (ulong)ColorTranslator.ToWin32 (value));
			
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
		}
	
		/// <summary>
		/// Background color behind the protractor's text. It uses the same OLE/Win32 color
		/// conversions as PenColor, and Black is the disconnected fallback.
		/// </summary>
		public Color BackColor
	{
	
		
		get
		{
			long LclBackColor =0;
			Color BackColorToReturn = Color.Black;

			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.BackColor,  out LclBackColor); 
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.BackColor, out LclBackColor);
				
			BackColorToReturn = ColorTranslator.FromOle( (int) LclBackColor);

				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return BackColorToReturn;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return BackColorToReturn;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.BackColor , (ulong)ColorTranslator.ToWin32 (value) );
				else
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.BackColor , (ulong)ColorTranslator.ToWin32 (value));
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}
	
	/// <summary>
	/// Background style, stored natively as a number. The getter casts it straight to BackStyle, so
	/// a code with no matching member comes back as an unnamed BackStyle value.
	/// </summary>
	public BackStyle BackStyle
	{
	
		get
		{
			long LclBackStyle = 0;

			if (Connected)
			{
			int CurrErrorState;
			
				if (LayerBased == false)
				CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.BackStyle,   out LclBackStyle);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.BackStyle , out LclBackStyle);
			
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (BackStyle)LclBackStyle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			// The fallback is whatever BackStyle value has the number 0.
			return (BackStyle) 0;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				// Here the enum is cast directly to ulong, while PenStyle and the later enum
				// properties go through int first.
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.BackStyle , (ulong)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.BackStyle , (ulong)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}	
	
	/// <summary>
	/// Line style of the protractor's strokes. It uses the same numeric round trip as BackStyle,
	/// with (PenStyle)0 as the disconnected fallback.
	/// </summary>
	public PenStyle PenStyle
	{
		get
		{
			long LclPenStyle = 0;

			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenStyle,   out LclPenStyle);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenStyle , out LclPenStyle);
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (PenStyle)LclPenStyle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			return (PenStyle) 0;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				// Casting through int takes the enum's numeric value before it is widened to
				// ulong.
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenStyle , (ulong)(int)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenStyle , (ulong)(int)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}

	/// <summary>
	/// Pen fill style, read and written under the PenFillStyle attribute with the same pattern as
	/// PenStyle.
	/// </summary>
	public PenFillStyle PenFillStyle
	{
	
		get
		{
			long LclFillStyle = 0;

			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenFillStyle,   out LclFillStyle);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenFillStyle , out LclFillStyle);
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (PenFillStyle)LclFillStyle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			return (PenFillStyle) 0;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.PenFillStyle , (ulong)(int)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.PenFillStyle , (ulong)(int)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}		
	


	/// <summary>
	/// Style of the protractor's first end point, stored under TypeOfBeginPoint. It shares the
	/// EndPointStyle enum with the EndPointStyle property.
	/// </summary>
	public EndPointStyle BeginPointStyle
	{
		get
		{
			long LclBeginPointStyle = 0;

			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TypeOfBeginPoint,   out LclBeginPointStyle);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TypeOfBeginPoint , out LclBeginPointStyle);
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (EndPointStyle)LclBeginPointStyle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			// Unlike the other enum getters, the disconnected fallback here is the named
			// EndPointStyle.Plain rather than a cast of 0.
			return EndPointStyle.Plain;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TypeOfBeginPoint , (ulong)(int)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TypeOfBeginPoint , (ulong)(int)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}

	/// <summary>
	/// Style of the other end point, stored under TypeOfEndPoint and mirroring BeginPointStyle.
	/// </summary>
	public EndPointStyle EndPointStyle
	{
	
		
		get
		{
			long LclEndPointStyle = 0;

			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TypeOfEndPoint,   out LclEndPointStyle);
				else
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TypeOfEndPoint , out LclEndPointStyle);
				
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (EndPointStyle)LclEndPointStyle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
		
			return EndPointStyle.Plain;
		}
		
		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.TypeOfEndPoint , (ulong)(int)value);
				else 
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.TypeOfEndPoint , (ulong)(int)value);
				
				if (CurrErrorState != 0)
					{
				    ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}
		}
	}

	
	/// <summary>
	/// Gauge length as a plain integer. This class does no range check, so any int is passed to the
	/// worker.
	/// </summary>
	public int GaugeLength
	{
	
		
		get
		{
			long LclGaugeLength = 0;
		
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.GaugeLength,   out LclGaugeLength);
				else 
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.GaugeLength , out LclGaugeLength);
					
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (int)LclGaugeLength;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return 0;
		}

		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.GaugeLength ,(ulong)value);
				else
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.GaugeLength , (ulong)value);
			
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
	}

	/// <summary>
	/// Unit used for the protractor's measurement, exchanged as the enum's numeric value.
	/// </summary>
	public MeasurementUnit MeasurementUnit
	{
		
	
		get
		{
			long LclMeasurementUnit = 0;
	
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.MeasurementUnit,   out LclMeasurementUnit); 
				else 
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.MeasurementUnit , out LclMeasurementUnit);

				if (CurrErrorState != 0)
				{
					ErrorHandler.HandleNotateError(CurrErrorState);
				}
				return (MeasurementUnit) LclMeasurementUnit;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return (MeasurementUnit) 0;
		}

		set
		{
			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.MeasurementUnit , (ulong)(int)value);
				else
				CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.MeasurementUnit , (ulong)(int)value);
			
			if (CurrErrorState != 0)
				{
				ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
		}

	
	/// <summary>
	/// Precision as a plain integer, passed through without range checks and narrowed from 64 bits
	/// on read.
	/// </summary>
	public int Precision
	{
	
		
		get
		{
			long LclPrecision = 0;
		
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.Precision,   out LclPrecision);
				else 
					CurrErrorState = WrkrGetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.Precision , out LclPrecision);
					
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
				return (int)LclPrecision;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return 0;
		}

		
		set
		
		{
			if (Connected)
			{
			int CurrErrorState;
				
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttribute(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.Precision ,(ulong)value);
				else
					CurrErrorState = WrkrSetToolAttributeLong(NotateId , LayerId,  (int)ToolType.PROTRACTOR , (int)ToolAttributes.Precision , (ulong)value);
			
				if (CurrErrorState != 0)
					{
					ErrorHandler.HandleNotateError(CurrErrorState);
					}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
	}

	/// <summary>
	/// Boolean flags use the separate Bool worker calls, so no numeric conversion happens; a
	/// disconnected read returns false.
	/// </summary>
	public bool ShowAbbreviation
	{
		
	
		get
		{
			bool LclShowAbbreviation = false;
	
			if (Connected)
			{
			int CurrErrorState;

				// The tool-default and per-layer Bool calls mirror the Long calls used by the
				// numeric properties.
				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowAbbreviation,   out LclShowAbbreviation); 
				else 
				CurrErrorState = WrkrGetToolAttributeBool(NotateId ,LayerId  ,(int)ToolType.PROTRACTOR ,(int)ToolAttributes.ShowAbbreviation,out LclShowAbbreviation);


				if (CurrErrorState != 0)
				{
					ErrorHandler.HandleNotateError(CurrErrorState);
				}
				return LclShowAbbreviation;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return false;
		}

		set
		{
			if (Connected)
			{
			int CurrErrorState;
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowAbbreviation , value);
				else
				CurrErrorState = WrkrSetToolAttributeBool(NotateId , LayerId , (int)ToolType.PROTRACTOR , (int)ToolAttributes.ShowAbbreviation ,value);
			
			if (CurrErrorState != 0)
				{
				ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
		
	}

	/// <summary>
	/// Gauge visibility flag, handled exactly like ShowAbbreviation under the ShowGauge attribute.
	/// </summary>
	public bool ShowGauge
	{
		
	
		get
		{
			bool LclShowGauge = false;
	
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowGauge,   out LclShowGauge); 
				else 
				CurrErrorState = WrkrGetToolAttributeBool(NotateId ,LayerId  ,(int)ToolType.PROTRACTOR ,(int)ToolAttributes.ShowGauge,out LclShowGauge);
					
				if (CurrErrorState != 0)
				{
					ErrorHandler.HandleNotateError(CurrErrorState);
				}
				return LclShowGauge;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return false;
		}

		set
		{
			if (Connected)
			{
			int CurrErrorState;
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowGauge , value);
				else
				CurrErrorState = WrkrSetToolAttributeBool(NotateId , LayerId , (int)ToolType.PROTRACTOR , (int)ToolAttributes.ShowGauge ,value);
			
			if (CurrErrorState != 0)
				{
				ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
		
	}

	/// <summary>
	/// Angle visibility flag, the last of the three Bool-backed properties; it uses the same
	/// pattern under ShowAngle.
	/// </summary>
	public bool ShowAngle
	{
	
		
		get
		{
			bool LclShowAngle = false;
	
			if (Connected)
			{
			int CurrErrorState;

				if (LayerBased == false)
					CurrErrorState = WrkrGetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowAngle,   out LclShowAngle); 
				else 
				CurrErrorState = WrkrGetToolAttributeBool(NotateId ,LayerId  ,(int)ToolType.PROTRACTOR ,(int)ToolAttributes.ShowAngle, out LclShowAngle);
					
				if (CurrErrorState != 0)
				{
					ErrorHandler.HandleNotateError(CurrErrorState);
				}
				return LclShowAngle;
			}

			ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);

			return false;
		}

		
		set		
		{
			if (Connected)
			{
			int CurrErrorState;
				if (LayerBased == false)
					CurrErrorState = WrkrSetToolDefaultAttributeBool(NotateId, (int)ToolType.PROTRACTOR, (int)ToolAttributes.ShowAngle , value);
				else
				CurrErrorState = WrkrSetToolAttributeBool(NotateId , LayerId , (int)ToolType.PROTRACTOR , (int)ToolAttributes.ShowAngle ,value);
			
			if (CurrErrorState != 0)
				{
				ErrorHandler.HandleNotateError(CurrErrorState);
				}
			}
			else
			{
				ErrorHandler.HandleNotateError((int)NotateXpressErrors.TOOLBAR_CONNECT_ERROR);
			}

		}
		}
	}

} 
