/*
 * Represents a ruler element that measures distance. Every setting is cached in an lcl field and
 * mirrored to a native element whenever NotateId is nonzero. Before the element is attached,
 * setters only update the cache. SetSpecificElement then pushes all cached values to the element
 * named by ElementId under the id it is given. Once attached, getters read the native attribute
 * back and refresh the cache, and setters write both cache and native. Dispose releases the owned
 * Font.
 */
using System;
using System.Drawing;

namespace Drarivan.NotateXpressSdk
{
	/// <summary>
	///  A special Object used measuring distance.
	/// </summary>
	public class RulerTool
		: Element ,IDisposable
	{
		/// <summary>
		/// Integer settings are longs so that WrkrGetObjectAttributeLong can write straight into
		/// them through out parameters.
		/// </summary>
		private long   lclPenWidth             = 2;
		private long   lclGaugeLength          = 30;
		private long   lclPrecision            = 2;
		private bool   lclShowLength           = true;
		private bool   lclShowGauge            = true;
		private bool   lclShowAbbreviation     = false;
		/// <summary>
		/// Starts empty, so SetSpecificElement adds no points until SetPoints or GetPoints fills
		/// this array.
		/// </summary>
		private System.Drawing.Point[] lclPoints = new Point[0];
		/// <summary>
		/// This Font is owned by the tool and disposed in Dispose(bool).
		/// </summary>
		private System.Drawing.Font lclLogFont = new System.Drawing.Font("Times New Roman",15);
		private System.Drawing.Color lclPenColor = Color.Blue;
		private System.Drawing.Color lclTextColor = Color.Black;
		private System.Drawing.Color lclBackColor = Color.White;
		/// <summary>
		/// Filled only by the RulerLength getter; it stays 0 until a connected read succeeds.
		/// </summary>
		private float  lclRulerLength;
		private Drarivan.NotateXpressSdk.BackStyle lclBackStyle = BackStyle.Transparent;
		/// <summary>
		/// No initializer, so both point styles start at the enum's zero value.
		/// </summary>
		private Drarivan.NotateXpressSdk.EndPointStyle lclBeginPointStyle;
		private Drarivan.NotateXpressSdk.EndPointStyle lclEndPointStyle;
		private Drarivan.NotateXpressSdk.PenStyle lclPenStyle = PenStyle.Solid;
		private Drarivan.NotateXpressSdk.PenFillStyle lclPenFillStyle = PenFillStyle.Opaque;
		private Drarivan.NotateXpressSdk.MeasurementUnit lclMeasurementUnit = MeasurementUnit.Inches;
		
		/// <summary>
		///	Ruler Tool Constructor 
		/// </summary>
		public RulerTool()
			: base()
		{
		}

		/// <summary>
		/// Copies every cached setting onto the native element in this order: pen width, points,
		/// gauge length, precision, the three show flags, font, three colors, back, begin and end
		/// point styles, pen style, pen fill style, unit. Each call's error is reported separately,
		/// so one failure does not skip the later attributes if HandleNotateError returns.
		/// </summary>
		protected internal override void SetSpecificElement(IntPtr internalNotateId)
		{
			int ePW = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 5, (ulong)this.lclPenWidth);
			if(ePW != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(ePW);

			// Points are appended in array order; with three cached points, three add calls run
			// for indices 0, 1 and 2.
			for(int i=0; i < lclPoints.Length; i++)
			{
				int e = Drarivan.NotateXpressSdk.WorkerImports.WrkrElementAddPoint(internalNotateId, this.ElementId, this.lclPoints[i].X, this.lclPoints[i].Y);
				if(e != 0)
					Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(e);
			}

			int eGL = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 2115, (ulong)this.lclGaugeLength);
			if(eGL != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eGL);

			int ePre = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 2116, (ulong)this.lclPrecision);
			if(ePre != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(ePre);

			int eSA = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, this.ElementId, 2112, this.lclShowAbbreviation );
			if(eSA != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eSA);

			int eSL = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, this.ElementId, 2114,this.lclShowLength);
			if(eSL != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eSL);

			int eSG = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeBool(internalNotateId, this.ElementId, 2117, this.lclShowGauge);
			if(eSG != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eSG);

			//### non-attributes ###
			IntPtr hFont = this.lclLogFont.ToHfont();
			// ToHfont creates a GDI font handle from the managed Font for the native call.
			int eFont = WorkerImports.WrkrElementSetFont(internalNotateId, this.ElementId, hFont);
			if(eFont != 0)
				ErrorHandler.HandleNotateError(eFont);
			// The handle is released whether or not the set call failed, so no GDI handle is left
			// behind.
			Drarivan.NotateXpressSdk.WorkerImports.DeleteObject(hFont);	

			// Colors are sent as Win32 0x00BBGGRR integers; the default blue pen is sent as
			// 16711680.
			int ePenColor = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 1, (ulong)System.Drawing.ColorTranslator.ToWin32(this.lclPenColor) );
			if(ePenColor != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(ePenColor);

			int eTextColor = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 2, (ulong)System.Drawing.ColorTranslator.ToWin32(this.lclTextColor));
			if(eTextColor != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eTextColor);

			int eBackColor = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId, 3, (ulong)System.Drawing.ColorTranslator.ToWin32(this.lclBackColor));
			if(eBackColor != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eBackColor);

			int eBackStyle = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,16, (ulong)this.lclBackStyle);
			if(eBackStyle != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eBackStyle); 

			// Begin and end point styles use attributes 13 and 14, the same numbers the
			// BeginPointStyle and EndPointStyle properties use.
			int eBeginPointStyle = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,13, (ulong)this.lclBeginPointStyle);
			if(eBeginPointStyle != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eBeginPointStyle); 

			int eEndPointStyle = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,14, (ulong)this.lclEndPointStyle);
			if(eEndPointStyle != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eEndPointStyle); 

			int ePenStyle = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,26, (ulong)this.lclPenStyle);
			if(ePenStyle != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(ePenStyle); 

			int ePenFillStyle = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,27, (ulong)this.lclPenFillStyle);
			if(ePenFillStyle != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(ePenFillStyle); 

			// Attribute 2113 carries the unit; SetAbbreviation derives its own attribute ids from
			// this enum's values.
			int eMU = WorkerImports.WrkrPrgSetElementAttributeLong(internalNotateId, this.ElementId,2113, (ulong)this.lclMeasurementUnit);
			if(eMU != 0)
				Drarivan.NotateXpressSdk.ErrorHandler.HandleNotateError(eMU); 
			
		}
		
		/// <summary>
		/// 	Set the abbreviation shown for the given measurement unit.
		/// </summary>
		public void SetAbbreviation(MeasurementUnit measurementUnit ,string abbreviation) 
		{
			// A zero NotateId means the tool is not attached, and code 3100 is reported instead of
			// calling native code.
			if(NotateId != new IntPtr(0))
			{
			 // The attribute id is 2081 plus the unit's offset from 2049, so a unit whose numeric
			 // value is 2050 maps to 2082. The abbreviation is stored as a default attribute of
			 // the notate id, not of this element.
			 int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetDefaultAttributeString(NotateId, (int)(2081 + (int)measurementUnit - 2049), abbreviation);
			 if(error != 0)
				ErrorHandler.HandleNotateError(error);
			}
			else
				ErrorHandler.HandleNotateError(3100);
		}

		/// <summary>
		/// 	Get the abbreviation.
		/// </summary>
		public string GetAbbreviation(MeasurementUnit measurementUnit)
		{
			string lclstring = "";
			if(NotateId != new IntPtr(0))
			{
			 // Uses the same id arithmetic as SetAbbreviation, and the native call fills lclstring
			 // by reference.
			 int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetDefaultAttributeString(NotateId, 2081 + (int)measurementUnit - 2049, ref lclstring);
			 if(error != 0)
				ErrorHandler.HandleNotateError(error);
			}
			else
				ErrorHandler.HandleNotateError(3100);
			// When not attached, or when the native call leaves it untouched, the initial value is
			// returned.
			return lclstring;
		}

		/// <summary>
		/// get /set the width of the pen.
		/// </summary>
	   public int PenWidth
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// The out parameter writes directly into the cache, so the returned value and
					// the cache always agree after a read.
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 5,out lclPenWidth);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return (int)lclPenWidth;
			}
			set
			{			
				// The cache is updated first, so a value set before attachment is kept and later
				// applied by SetSpecificElement.
				lclPenWidth = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 5,value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}

		/// <summary>
		/// get/set the lenth of the gauge.
		/// </summary>
	  public int GaugeLength
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 2115,out lclGaugeLength);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return (int)lclGaugeLength;
			}
			set
			{			
				// Same pattern as PenWidth, here for attribute 2115.
				lclGaugeLength = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 2115,value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}
		/// <summary>
		/// get/set the precision - number of digits after the comma.
		/// </summary>
		public int Precision
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// Attribute 2116 is read straight into lclPrecision, just as the other integer
					// getters refresh their caches.
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 2116,out lclPrecision);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return (int)lclPrecision;
			}
			set
			{
				lclPrecision = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 2116, value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}

		/// <summary>
		/// get/set show abbreviation.
		/// if true the abbreviation is shown
		/// if false the abbreviation is not shown
		/// </summary>
	   public bool ShowAbbreviation
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// Boolean attributes use the Bool calls and read straight into the cached
					// flag.
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, 2112,out lclShowAbbreviation);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return (bool)lclShowAbbreviation;
			}
			set
			{			
				lclShowAbbreviation = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, 2112,value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}

		/// <summary>
		/// get /set whether the measured length is shown.
		/// </summary>
	   public bool ShowLength
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// When attached, the native flag replaces the cached one before it is
					// returned.
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, 2114,out lclShowLength);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return this.lclShowLength;
			}
			set
			{
				lclShowLength = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, 2114,value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}

		/// <summary>
		/// Draw Gauge for the RulerObject.
		/// </summary>
		public bool ShowGauge
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// Attribute 2117 holds the gauge flag; SetSpecificElement sends the same
					// number.
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeBool(NotateId, LayerId, ElementId, 2117, out lclShowGauge);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return lclShowGauge;
			}
			set
			{			
				lclShowGauge = value;
				if(NotateId != new IntPtr(0))
				{
					int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeBool(NotateId, LayerId, ElementId, 2117, value );
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}

		/// <summary>
		/// get/set the font for the measured distance to be shown.
		/// </summary>
		public System.Drawing.Font TextFont
		{
		get
		{
			if(NotateId != new IntPtr(0))
			{
				IntPtr hfont;
				// The native call hands back a font handle. It is turned into a new managed Font,
				// and the handle is deleted right after.
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgGetItemFont(NotateId, LayerId, ElementId, out hfont);
				// The managed Font is built before the error check, so a failed call still
				// produces a Font from the returned handle.
				lclLogFont = System.Drawing.Font.FromHfont(hfont);
				Drarivan.NotateXpressSdk.WorkerImports.DeleteObject(hfont);				
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
			return this.lclLogFont;
		}
		set
		{
			// Null is rejected before the cache is touched, so lclLogFont is never null through
			// this setter.
			if(value == null)
				throw new System.ArgumentNullException("value","TextFont");
			this.lclLogFont = value;
			if(NotateId != new IntPtr(0))
			{			
				// A fresh GDI handle is made per call and deleted right after the native set, as
				// the comment below explains.
				IntPtr hDestFont = lclLogFont.ToHfont();
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgSetItemFont(NotateId, LayerId, ElementId, hDestFont);
				Drarivan.NotateXpressSdk.WorkerImports.DeleteObject(hDestFont);  //copy has evoked internally so we must delete
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
		}
	}


		/// <summary>
		/// get/set the foreground color of the RulerObject
		/// </summary>
	   public Color PenColor
		{
		get
		{
			if(NotateId != new IntPtr(0))
			{
				long holdLng;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 1, out holdLng );
				// The conversion and cache update happen before the error check, so a failed read
				// still overwrites lclPenColor.
				this.lclPenColor = System.Drawing.ColorTranslator.FromOle( (Int32) holdLng);
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
			return this.lclPenColor;
		}
		set
		{	
			this.lclPenColor = value;
			if(NotateId != new IntPtr(0))
			{
				// ToWin32 returns an int, which this call takes directly, unlike the ulong casts
				// in SetSpecificElement.
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 1, ColorTranslator.ToWin32(this.lclPenColor));
				if(error != 0)
				ErrorHandler.HandleNotateError(error);
			}
		}
	}


		/// <summary>
		/// Get/set the text color of the RulerObject
		/// </summary>
	  public Color TextColor
		{
		get
		{
			if(NotateId != new IntPtr(0))
			{
				long holdLng;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 2, out holdLng );
				// Attribute 2 holds the text color; it is converted and cached the same way as the
				// pen color.
				this.lclTextColor = System.Drawing.ColorTranslator.FromOle( (Int32) holdLng);
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
			return this.lclTextColor;
		}
		set
		{	
			this.lclTextColor = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 2, ColorTranslator.ToWin32(this.lclTextColor));
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
			}
		}
	}

	
		/// <summary>
		/// get/set the BackColor of the Ruler Object
		/// </summary>
		public Color BackColor
		{
		get
		{
			if(NotateId != new IntPtr(0))
			{
				long lclBackTempColor;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 3, out lclBackTempColor );
				// Attribute 3 holds the back color, handled the same way as the other colors.
				this.lclBackColor = System.Drawing.ColorTranslator.FromOle( (Int32)lclBackTempColor);
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
			return this.lclBackColor; 
		}
		set
		{
			this.lclBackColor = value;
			if (NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 3, ColorTranslator.ToWin32(this.lclBackColor));
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
			}
		}
	}

		/// <summary>
		/// get/set Back Style.
		/// </summary>
	  public BackStyle BackStyle
		{
		get
		{
			// l starts as the cached value, so when not attached the cache is written back
			// unchanged and returned.
			long l = (int)this.lclBackStyle;
			if (NotateId != new IntPtr(0))
			{
				l = (int)this.lclBackStyle;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 16, out l);
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
			}
			// This assignment runs in both branches, so a connected read always refreshes the
			// cache.
			lclBackStyle = (BackStyle)(int)(l);
			return lclBackStyle;
		}
		set
		{
			this.lclBackStyle = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 16,(int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);				
			}
		}
	}
	
		/// <summary>
		/// get/set begin  point style.
		/// </summary>
	   public EndPointStyle BeginPointStyle
		{
		get
		{
			long beginStyle = (int)this.lclBeginPointStyle;
			if(NotateId != new IntPtr(0))
			{
				long holdLng;
				// The native value read into holdLng replaces the cached lclBeginPointStyle.
				beginStyle = (int)this.lclPenFillStyle;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 13, out holdLng);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
				// Only the value read into holdLng reaches the cache; beginStyle is never used
				// afterwards.
				this.lclBeginPointStyle = (EndPointStyle)(int)holdLng;
			}
			return this.lclBeginPointStyle;			
		}
		set
		{
			this.lclBeginPointStyle = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 13, (int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
			}
		}
	}

		/// <summary>
		/// get/Set end point style.
		/// </summary>
	  public EndPointStyle EndPointStyle
		{
		get
		{
			long endStyle = (int)this.lclEndPointStyle;
			if(NotateId != new IntPtr(0))
			{		
				long holdLng;
				// The same applies here: the native end style replaces the cached value.
				endStyle = (int)this.lclPenFillStyle;
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 14, out holdLng);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
				// End point style follows the same path through attribute 14.
				this.lclEndPointStyle = (EndPointStyle)(int)holdLng;
			}
			return this.lclEndPointStyle;	
		}
		set
		{
			this.lclEndPointStyle = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 14, (int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
			}
		}
	}

		/// <summary>
		/// get the points of the element.
		/// </summary>
		public Point[] GetPoints()
		{
			if(NotateId != new IntPtr(0))
			{
				// Point is a struct, so each SetValue below stores its own copy, and reusing this
				// variable does not alias the array slots.
				Point point = new System.Drawing.Point(0);  
				long  obj;
				// Attribute 12 gives the point count, which sizes the array: a count of 3 reads
				// indices 0, 1 and 2.
				int error=Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 12, out obj );
				if (error != 0)
					ErrorHandler.HandleNotateError(error);
				Point[] pts = new Point[obj];
				for(int i=0; i<obj; i++)
				{    
				   int x;
				   int y;
				   error = Drarivan.NotateXpressSdk.WorkerImports.WrkrPrgGetItemPoint(NotateId, LayerId, ElementId, i, out x, out y );
					if (error != 0)
						ErrorHandler.HandleNotateError(error);
					point.X = x;
					point.Y = y;
					pts.SetValue(point, i);
				}
				// The freshly read array replaces the cache, so a later SetSpecificElement would
				// add these points.
				this.lclPoints = pts;
			}
			return this.lclPoints;
		}
		/// <summary>
		/// Set the points for the element.
		/// </summary>
		public void SetPoints(System.Drawing.Point[] points)
		{
			// The caller's array is kept by reference, so later changes the caller makes to it
			// also change the cache.
			this.lclPoints = points;
			if(NotateId != new IntPtr(0))
			{
				for(int i=0; i<lclPoints.Length; i++)
				{	//now insert the points
					// Sets existing points by index rather than appending, unlike
					// SetSpecificElement, which adds them.
					int error = WorkerImports.WrkrPrgSetItemPoint(NotateId, LayerId, ElementId, i, lclPoints[i].X, lclPoints[i].Y);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
			}
		}
	
		/// <summary>
		/// get/set pen style.
		/// </summary>
	   public PenStyle PenStyle
		{
		get
		{
			long penstyle = (int)this.lclPenStyle;
			if(NotateId != new IntPtr(0))
			{
				penstyle = (int)this.lclPenStyle;
				// penstyle starts as the cached value and is overwritten by the native read.
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 26, out penstyle);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
				lclPenStyle = (PenStyle)(int)penstyle;
			}
			return lclPenStyle;
		}
		set
		{
			this.lclPenStyle = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 26,(int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);				
			}
		}
	}

		/// <summary>
		/// get/set pen fill style.
		/// </summary>
	   public PenFillStyle PenFillStyle
		{
		get
		{
			long penFillstyle = (int)this.lclPenFillStyle;
			if(NotateId != new IntPtr(0))
			{
				penFillstyle = (int)this.lclPenFillStyle;
				// Pen fill style uses attribute 27, read and cached like PenStyle.
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 27, out penFillstyle);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
				lclPenFillStyle = (PenFillStyle)(int)penFillstyle;
			}
			return lclPenFillStyle;
		}
		set
		{
			this.lclPenFillStyle = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 27,(int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);				
			}
		}
	}
		/// <summary>
		/// get/set measurement unit.
		/// </summary>
	  public MeasurementUnit MeasurementUnit
		{
		get
		{
			// When connected, the native unit read into l replaces the cached value, like the
			// point style getters.
			long l = (int)this.lclMeasurementUnit;
			if(NotateId != new IntPtr(0))
			{
				l = (int)this.lclMeasurementUnit;
				// Attribute 2113 is read the same way SetSpecificElement writes it.
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrGetObjectAttributeLong(NotateId, LayerId, ElementId, 2113, out l);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);
				lclMeasurementUnit = (MeasurementUnit)(int)l;
			}
			return lclMeasurementUnit;
		}
		set
		{
			this.lclMeasurementUnit = value;
			if(NotateId != new IntPtr(0))
			{
				int error = Drarivan.NotateXpressSdk.WorkerImports.WrkrSetObjectAttributeLong(NotateId, LayerId, ElementId, 2113,(int)value);
				if(error != 0)
					ErrorHandler.HandleNotateError(error);				
			}
		}
	}
		/// <summary>
		/// get the length of the ruler.
		/// </summary>
	   public float RulerLength
		{
			get
			{
				if(NotateId != new IntPtr(0))
				{
					// Read-only: the length is read from the native side into the cache, and
					// without attachment the last value read, initially 0, is returned.
					int error = WorkerImports.WrkrPrgGetRulerLength(NotateId, LayerId, ElementId, out lclRulerLength);
					if(error != 0)
						ErrorHandler.HandleNotateError(error);
				}
				return this.lclRulerLength;
			}
		}

		/// <summary>
		/// 	Dispose the object
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// When called with false, the Font is left alone, since it may already have been
			// finalized.
			if (!disposing) 
				return ; 
			this.lclLogFont.Dispose();
		}

		/// <summary>
		/// Public entry point for releasing the tool's resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize tells the runtime that no finalizer needs to run for this object.
			GC.SuppressFinalize(this);
		}
	}
}
