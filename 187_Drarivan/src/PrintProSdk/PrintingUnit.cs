using System;
using System.Drawing;

namespace Drarivan.PrintProSdk
{
    /// <summary>
    /// Used to express printing distances.  Implicit conversions allow conversions to and
    /// from the GraphicsUnit.
    /// </summary>
	public partial struct PrintingUnit
	{
		#region Public Constants

		/// <summary>
		/// Indicates that the unit of measure is twips
		/// </summary>
		public const int Twip				= 1;

		/// <summary>
		/// Indicates that the unit of measure is points
		/// </summary>
		public const int Point				= 2;

		/// <summary>
		/// Indicates that the unit of measure is pixels
		/// </summary>
		public const int Pixel				= 3;

		/// <summary>
		/// Indicates that the unit of measure is characters
		/// </summary>
		public const int Character			= 4;

		/// <summary>
		/// Indicates that the unit of measure is inches
		/// </summary>
		public const int Inch				= 5;

		/// <summary>
		/// Indicates that the unit of measure is millimeters
		/// </summary>
		public const int Millimeter			= 6;

		/// <summary>
		/// Indicates that the unit of measure is centimeters
		/// </summary>
		public const int Centimeter			= 7;

		/// <summary>
		/// Indicates that the unit of measure is hundredth of inches (centi-inches)
		/// </summary>
		public const int HundredthsOfAnInch			= 8;

        /// <summary>
        /// Indicates that the unit of measure is three-hundredths of inches
        /// </summary>
		public const int ThreeHundredthsOfAnInch	= 9;	

        /// <summary>
        /// Indicates that the unit of measure is thousandth of inches
        /// </summary>
		public const int ThousandthsOfAnInch        = 10;

        /// <summary>
        /// Indicates that the unit of measure is tenths of millimeters.
        /// </summary>
		public const int TenthsOfAMillimeter        = 11;

        /// <summary>
        /// Indicates that the unit of measure is hundredths of millimeters.
        /// </summary>
		public const int HundredthsOfAMillimeter    = 12;
		#endregion Public Constants

		#region Private Fields
		/// <summary>
		/// Holds one of the unit constants, 1 to 12; only the private constructor sets it, and the
		/// int conversion accepts nothing outside that range.
		/// </summary>
		private readonly int _value;
		#endregion Private Fields

		#region Base Class Object Overrides
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		#endregion Base Class Object Overrides

		#region Private Constructors
		private PrintingUnit (int unitValue)
		{
			_value = unitValue;
		}
		#endregion Private Constructors

		#region Base Class Object Overrides
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current PrintingUnit.</param>
		public override bool Equals(Object obj)
		{
			// Only another PrintingUnit can be equal; a boxed int with the same number returns
			// false.
			if (obj is PrintingUnit)
			{
				PrintingUnit p = ((PrintingUnit)obj);
				return p._value==this._value;
			}
			else
				return false;
		}
		#endregion Base Class Object Overrides

		#region Public Operators

		/// <summary>
		/// Overloads the operator == with two PrintingUnits.
		/// </summary>
		/// <param name="unit1">PrintingUnit 1</param>
		/// <param name="unit2">PrintingUnit 2</param>
		/// <returns>True if the units are same.</returns>
		public static bool operator == (PrintingUnit unit1, PrintingUnit unit2)
		{
			return unit1.Equals(unit2); 
		}

		/// <summary>
		/// Overloads the operator != with two PrintingUnits.
		/// </summary>
		/// <param name="unit1">PrintingUnit 1</param>
		/// <param name="unit2">PrintingUnit 2</param>
		/// <returns>True if the units are not same.</returns>
		public static bool operator != (PrintingUnit unit1, PrintingUnit unit2)
		{
			return !unit1.Equals(unit2); 
		}

        #region Conversions

        /// <summary>
        /// Returns a new PrintingUnit object from and integer value.
        /// </summary>
        /// <param name="source">The integer value.</param>
        /// <returns></returns>
		public static implicit operator PrintingUnit(int source) 
		{
			// errorcheck
			if (source <1 || source > _printingUnits.Length) 
			{
				throw new InvalidCastException(Resources.OutOfRangeForEnumeration, source);
			}

			// The table is in constant order, so the value minus one is its position; 5 (Inch)
			// reads entry 4.
			return _printingUnits[source - 1]; 
		}

        /// <summary>
        /// Returns the integer value corresponding to the PrintingUnit passed.
        /// </summary>
        /// <param name="source">The PrintingUnit to convert.</param>
        /// <returns></returns>
		public static implicit operator int(PrintingUnit source) 
		{
			return source._value; 
		}

        /// <summary>
        /// Converts a GraphicsUnit into a PrintingUnit.
        /// </summary>
        /// <param name="source">The GraphicsUnit to convert.</param>
        /// <returns></returns>
		public static implicit operator PrintingUnit(GraphicsUnit source)
		{
			switch (source)
			{
				case GraphicsUnit.World:
					// World has no direct counterpart here and maps to Twip, the same as any
					// unlisted GraphicsUnit in the default case.
					return Twip;
				case GraphicsUnit.Display:
					// Display maps to hundredths of an inch, and Document to three-hundredths, so
					// those two convert back to the same GraphicsUnit.
					return HundredthsOfAnInch;
				case GraphicsUnit.Pixel:
					return Pixel;
				case GraphicsUnit.Point:
					return Point;
				case GraphicsUnit.Inch:
					return Inch;
				case GraphicsUnit.Document:
					return ThreeHundredthsOfAnInch;
				case GraphicsUnit.Millimeter:
					return Millimeter;
				default:
					return Twip;
			}
		}

        /// <summary>
        /// Converts a PrintingUnit into a GraphicsUnit.
        /// </summary>
        /// <param name="source">The PrintingUnit to convert.</param>
        /// <returns></returns>
		public static implicit operator GraphicsUnit(PrintingUnit source)
		{
			// Only seven units have a GraphicsUnit match; Character, Centimeter, thousandths of an
			// inch and tenths or hundredths of a millimetre throw, so a round trip from int is not
			// always possible.
			switch ((int)source)
			{
                case 1: //Twip
                    return GraphicsUnit.World;
                case 2: //Point
                    return GraphicsUnit.Point;
                case 3: //Pixels
                    return GraphicsUnit.Pixel;
                case 5: //Inch
                    return GraphicsUnit.Inch;
                case 6: //Millimeter
                    return GraphicsUnit.Millimeter;
                case 8: //HundredthsOfAnInch
                    return GraphicsUnit.Display;
                case 9: //ThreeHundredthsOfAnInch
                    return GraphicsUnit.Document;
                default:
					throw new InvalidCastException("Unable to cast to the desired type. Unit type not supported.");
			}
        }
        #endregion Conversions
        #endregion Public Operators

        #region Private Properties
        /// <summary>
        /// Order must follow the constants' values from 1 up, because the int conversion indexes
        /// this array by value minus one; its length also sets the upper bound that conversion
        /// accepts.
        /// </summary>
        private static readonly PrintingUnit[] _printingUnits = {
			new PrintingUnit(Twip),
			new PrintingUnit(Point),
			new PrintingUnit(Pixel),
			new PrintingUnit(Character),
			new PrintingUnit(Inch),
			new PrintingUnit(Millimeter),
			new PrintingUnit(Centimeter),
			new PrintingUnit(HundredthsOfAnInch),
			new PrintingUnit(ThreeHundredthsOfAnInch),
			new PrintingUnit(ThousandthsOfAnInch),
			new PrintingUnit(TenthsOfAMillimeter),
			new PrintingUnit(HundredthsOfAMillimeter),
		};
        #endregion Private Properties
    }
}
