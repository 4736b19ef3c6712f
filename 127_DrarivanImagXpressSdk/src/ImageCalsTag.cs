using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides a collection that holds multiple <see cref="ImageCalsTag"/> objects.
	/// </summary>
	public class ImageCalsCollection : Collection <ImageCalsTag>
	{	
		/// <summary>
		/// Initializes a new instance of the ImageCalsCollection class.
		/// </summary>
		[CLSCompliant(false)]
		public ImageCalsCollection() : base()
		{
		}		
	}
	
	/// <summary>
	/// Provides information about a Cals Tag (tag through 116 only while <see cref="ImageXView.ImageX"/> will save up to 65517).
	/// </summary>
	/// <remarks>
	/// <para>
	/// Each TIFF tag consists of an ID (a number), a type (a number), the number of data items in associated with this tag, and the data.
	/// The following table summarizes the defined TIFF tags. Type numbers are assigned as given below:
	/// </para>
	/// 
	/// <para>
	/// <list type="table">
	///	<listheader>
	/// <term>TIFF Type</term>
	/// <description>Number</description>
	/// <description>OMNI COM Type</description>
	/// <description>Definition</description>
	/// </listheader>	
	/// <item>
	/// <term>TYPE_NOTYPE</term>
	/// <description>0</description>
	/// <description></description>
	/// <description>Invalid type (used to detect unknown tags)</description>
	///	</item>
	///	<item>
	/// <term>TYPE_BYTE</term>
	/// <description>1</description>
	/// <description>unsigned char</description>
	/// <description>8-bit unsigned integer</description>
	///	</item>
	/// <item>
	/// <term>TYPE_ASCII</term>
	/// <description>2</description>
	/// <description>char*</description>
	/// <description>A sequence of bytes terminated with a null byte (ASCIIZ)</description>
	///	</item>
	/// <item>
	/// <term>TYPE_SHORT</term>
	/// <description>3</description>
	/// <description>unsigned long</description>	
	/// <description>16-bit unsigned integer</description>
	///	</item>
	/// <item>
	/// <term>TYPE_LONG</term>
	/// <description>4</description>
	/// <description>unsigned longTYPE</description>
	/// <description>32-bit unsigned integer</description>
	///	</item>
	/// <item>
	/// <term>TYPE_RATIONAL</term>
	/// <description>5</description>
	/// <description>unsigned long[2]</description>	
	/// <description>unsigned fraction consisting of two 32-bit integers. First is numerator of fraction, second is denominator.</description>
	///	</item>
	/// </list>
	/// </para>
	/// </remarks>
	public class ImageCalsTag : IComparable
	{
		/// <summary>
		/// Only the constructor enforces this limit; a value assigned through CalsId is stored as
		/// given.
		/// </summary>
		private const short MaxIdLength = 8; //Maximum number of characters allowed in an ID.
		
		private string _calsId;
		private string _calsData;
		
		/// <summary>
		/// Gets or sets the CALS Tag ID.
		/// </summary>
		/// <value>The CALS Tag ID.</value>
		/// <note type="caution">
		/// The CALS Tag ID cannot exceed 8 characters.
		/// </note>
		[ComVisibleAttribute(false)]
		public string CalsId { get { return _calsId; } set { _calsId = value; } }
    
		/// <summary>
		/// Gets or sets the CALS Data.
		/// </summary>
		/// <value>The CALS Data</value>
		[ComVisibleAttribute(false)]
		public string CalsData { get { return _calsData; } set { _calsData = value; } }
        
		/// <summary>
		/// Initializes a new instance of the ImageCalsTag class.
		/// </summary>
		/// <param name="CalsId">An identifier assigned for the CALS tag.</param>
		/// <param name="CalsData">The content of the CALS data.</param>
		public ImageCalsTag(string CalsId, string CalsData)
		{
			// Both values are stored before the length check, but the object never escapes if the
			// check throws.
			_calsId = CalsId;
			_calsData = CalsData;
			
			// An ID of 8 characters passes and one of 9 throws. A null CalsId fails here with
			// NullReferenceException rather than the ImageXException below.
			if ( _calsId.Length > MaxIdLength )
			{  
				throw new ImageXException(Result.ErrorInvalidOption, " " + "CalsId length exceeds the maximum number of characters allowed [ " + MaxIdLength + " ]. " + CalsId); 
			}
		}
		
		/// <summary>
		/// Carries out a comparison of two ImageCalsTag objects.
		/// </summary>
		/// <param name="obj">An ImageCalsTag object.</param> 
		/// <returns>An integer indicating the result of the comparison.</returns> 
		[ComVisibleAttribute(false)]
		public int CompareTo( object obj ) 
		{
			// A null obj is not an ImageCalsTag, so null always takes the else branch.
			if( obj is ImageCalsTag )
			{ 
				ImageCalsTag ImageCalsTagObject = (ImageCalsTag)obj;
				if ( obj == null ) return 1; 
				if ( !ReferenceEquals ( ImageCalsTagObject,this ) )
				{ 
					// Tags compare as 0 when they are the same reference or when both ID and data
					// match. Otherwise they are ordered by CalsId alone, so two tags with the same
					// ID but different data still compare as 0.
					if( ( ImageCalsTagObject.CalsId != _calsId ) || ( ImageCalsTagObject.CalsData != _calsData )  )
					{
						// string.CompareTo uses the current culture, so the order of IDs can
						// depend on the culture.
						return _calsId.CompareTo( ImageCalsTagObject.CalsId ); 
					}				 
				} 
				return 0;
			} 
			else 
			{ 
				// Null sorts before every tag; any other type is rejected.
				if ( obj == null ) return 1; // By definition, anything is greater than nothing.
				throw new ArgumentException( "object is not an ImageCalsTag object" ); 
			}      	    
		}		
    }//class
}
