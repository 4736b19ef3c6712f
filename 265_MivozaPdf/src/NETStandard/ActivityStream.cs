using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
	internal class ActivityStream
	{
		private const int FixedPitchFlag=1;
		private const int SymbolicFlag=4;
		private const int NonsymbolicFlag=32;
		private const int ItalicFlag=64;
		private const int SmallCapFlag=131072;
		private const int ForceBoldFlag=262144;

		private string fontName;
		private string fullName;
		private string familyName;
		private string weight;
		private double italicAngle;
		private bool isFixedPitch;
		private string characterSet;
		private double[] fontBBox;
		private double underlinePosition;
		private double underlineThickness;
		private double capHeight;
		private double xHeight;
		private double ascender;
		private double descender;
		private double stdHW;
		private double stdVW;
		private Dictionary<int, double> charWidths;
		private double spaceWidth;
		private double maxWidth;
		private int firstChar;
		private int lastChar;
		private string encodingScheme="FontSpecific";

		internal ActivityStream()
		{
			this.encodingScheme="FontSpecific"; 
			this.ascender=800;
			this.stdVW=80;
			this.characterSet="";
			this.familyName="";
			this.fullName="";
			this.isFixedPitch=false;
			this.underlineThickness=50;
			this.italicAngle=0;
			this.capHeight=700;
			this.descender=-200;
			this.weight="";
			this.stdHW=0;
			this.xHeight=480;
			this.underlinePosition=-100;
			this.fontName="";
			this.fontBBox= new double[] { -50, -200, 1000, 900 };
			this.encodingScheme="FontSpecific";
			this.charWidths= new Dictionary<int, double>();
		}

		internal string SortDrive
		{
			get
			{
				return fontName;
			}
			set
			{
				fontName=value;
			}
		}

		internal string OrderDockingPane
		{
			get
			{
				return fullName;
			}
			set
			{
				fullName=value;
			}
		}

		internal string OrderForm
		{
			get
			{
				return familyName;
			}
			set
			{
				familyName=value;
			}
		}

		internal string RebuildCondition
		{
			get
			{
				return weight;
			}
			set
			{
				weight=value;
			}
		}

		internal double BuildStream
		{
			get
			{
				return italicAngle;
			}
			set
			{
				italicAngle=value;
			}
		}

		internal bool ConnectPackage
		{
			get
			{
				return isFixedPitch;
			}
			set
			{
				isFixedPitch=value;
			}
		}

		internal string SearchIcon
		{
			get
			{
				return characterSet;
			}
			set
			{
				characterSet=value;
			}
		}

		internal double[] AttachCommand
		{
			get
			{
				return fontBBox;
			}
			set
			{
				fontBBox=value;
			}
		}

		internal double AddWindow
		{
			get
			{
				return underlinePosition;
			}
			set
			{
				underlinePosition=value;
			}
		}

		internal double AttachMenu
		{
			get
			{
				return underlineThickness;
			}
			set
			{
				underlineThickness=value;
			}
		}

		internal string SplitDockingPane
		{
			get
			{
				return encodingScheme;
			}
			set
			{
				encodingScheme=value;
			}
		}

		internal double DetachMethod
		{
			get
			{
				return capHeight;
			}
			set
			{
				capHeight=value;
			}
		}

		internal double OrderSolution
		{
			get
			{
				return xHeight;
			}
			set
			{
				xHeight=value;
			}
		}

		internal double SortContext
		{
			get
			{
				return ascender;
			}
			set
			{
				ascender=value;
			}
		}

		internal double ShowToolbox
		{
			get
			{
				return descender;
			}
			set
			{
				descender=value;
			}
		}

		internal double ExtractEmulator
		{
			get
			{
				return stdHW;
			}
			set
			{
				stdHW=value;
			}
		}

		internal double DetachPlugin
		{
			get
			{
				return stdVW;
			}
			set
			{
				stdVW=value;
			}
		}

		internal Dictionary<int, double> QuoteDeployment
		{
			get
			{
				return charWidths;
			}
		}

		internal int InsertCondition
		{
			get
			{
				int a=0;

				if(this.ConnectPackage)
				{
					a|=FixedPitchFlag;
				}

				if(this.SplitDockingPane=="AdobeStandardEncoding"||this.SplitDockingPane=="StandardEncoding")
				{
					a|=NonsymbolicFlag;
				}
				else
				{
					a|=SymbolicFlag;
				}

				if(this.BuildStream<0)
				{
					a|=ItalicFlag;
				}

				if(this.SortDrive.IndexOf("Caps")>=0||this.SortDrive.EndsWith("SC"))
				{
					a|=SmallCapFlag;
				}

				if(this.RebuildCondition=="Bold")
				{
					a|=ForceBoldFlag;
				}

				return a;
			}
		}

		internal double UpdateContext
		{
			get
			{
				return spaceWidth;
			}
			set
			{
				spaceWidth=value;
			}
		}

		internal double FreeSolution
		{
			get
			{
				return maxWidth;
			}
			set
			{
				maxWidth=value;
			}
		}

		internal int DisableMenuItem
		{
			get
			{
				return firstChar;
			}
			set
			{
				firstChar=value;
			}
		}

		internal int HidePackage
		{
			get
			{
				return lastChar;
			}
			set
			{
				lastChar=value;
			}
		}
	}
}
