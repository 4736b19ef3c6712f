namespace PriraTor.Scanning.Isis;

/// <summary>
/// Data type of the value portion of the tag
/// </summary>
internal enum DataTypes
{
    /// <summary>
    /// The order matches the driver's data type codes, because GetDataType casts the raw value.
    /// </summary>
    RangeLong = 0,
    ListLong = 1,
    ListString = 2,
    String = 3,
    Long = 4,
    Rational = 5,
    ListRational = 6,
    RangeRational = 7
};
