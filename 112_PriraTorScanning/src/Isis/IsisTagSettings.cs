using Drarivan.ISISXpressSdk;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Scanning.Isis;

/// <summary>
/// High level interface for retrieving and setting ISIS tags in the scanner/driver
/// </summary>
internal class IsisTagSettings
{
    /// <summary>
    /// Every read and write goes through the one Setting object, whose Advanced property picks the
    /// current tag, so calls on one instance must not interleave.
    /// </summary>
    private readonly Scanner _scanner;
    private readonly ILogger _logger;

    /// <summary>
    /// The logger receives every driver exception, and helpers report failure through their return
    /// value instead of throwing.
    /// </summary>
    internal IsisTagSettings(Scanner scanner, ILogger logger)
    {
        _scanner = scanner;
        _logger = logger;
    }

    internal IsisTagSettings(Scanner scanner)
        : this(scanner, NullLogger.Instance)
    {
    }

    #region Generic tag functions

    /// <summary>
    /// Determine if the scanner supports the specified tag
    /// </summary>
    public bool IsSupported(TagIds tag_id)
    {
        return IsSupported((int)tag_id);
    }

    /// <summary>
    /// Determine if the scanner supports the specified tag
    /// </summary>
    public bool IsSupported(int tag_id)
    {
        // Selecting the tag through Advanced is a side effect that later reads of DataType, ranges
        // and list entries rely on.
        try
        {
            _scanner.Setting.Advanced = tag_id;
            return _scanner.Setting.Supported;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // A driver exception counts as "not supported", so callers cannot tell a failing
            // driver from a missing tag.
            return false;
        }
    }

    /// <summary>
    /// Get the data type of the specified ISIS tag id
    /// </summary>
    /// <returns>data type</returns>
    public DataTypes GetDataType(int tag_id)
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            return (DataTypes)_scanner.Setting.DataType;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            // String is the fallback type on failure, so QuerySupported then reads the tag as a
            // string.
            return DataTypes.String;
        }
    }

    /// <summary>
    /// Get a list of items in the specified advanced tag. The datatype of the tag determines what will be returned. Strings and Rational lists are returned as is, integers are returned
    /// as a list of integer strings.
    /// </summary>
    internal IEnumerable<string> GetList(TagIds tag)
    {
        if (IsSupported(tag))
        {
            // This relies on IsSupported having just selected the tag; other data types fall
            // through and return null.
            switch (_scanner.Setting.DataType)
            {
                case DataTypeInfo.ListLong:
                    var tmp = GetLongList(tag);
                    if (tmp == null)
                        return null!;
                    return tmp.Select(i => i.ToString());
                case DataTypeInfo.ListRational:
                    return GetRationalList(tag);
                case DataTypeInfo.ListString:
                    return GetStringList(tag);
            }
        }
        return null!;
    }
    
    #endregion

    #region Long tag helper functions

    internal int GetLong(TagIds tag, string? description = null, int default_value = 0)
    {
        if (IsSupported(tag))
            return GetLong((int)tag, default_value);
        
        _logger.LogInformation("ISIS tag " + (description ?? tag.ToString()) + " is not supported");
        return default_value;
    }

    /// <summary>
    /// Get the long value of the specified ISIS tag id
    /// </summary>
    public int GetLong(int tag_id, int default_value = 0)
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            return _scanner.Setting.LongValue;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return default_value;
        }
    }

    /// <summary>
    /// Get the list of long values that the ISIS tag supports
    /// </summary>
    public int[] GetLongList(TagIds tag)
    {
        return GetLongList((int)tag);
    }

    /// <summary>
    /// Get the list of long values that the ISIS tag supports
    /// </summary>
    public int[] GetLongList(int tag_id)
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            // An empty list gives a zero-length array, while a driver failure gives null.
            var l = new int[_scanner.Setting.ListCount];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = _scanner.Setting.ListLong(i);
            }
            return l;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null!;
        }
    }

    internal bool SetLong(TagIds tag, string description, int new_value)
    {
        return SetLong((int)tag, description, new_value);
    }

    /// <summary>
    /// Normalize the new value to the range the tag supports and then apply it.
    /// </summary>
    /// <param name="tag">ISIS Tag id</param>
    /// <param name="description">Tag change description</param>
    /// <param name="new_value">The desired setting value</param>
    /// <param name="source_min">Source range minimum</param>
    /// <param name="source_max">Source range maximum</param>
    /// <param name="target_range_minimum">Override the minimum for the target range (i.e. the driver's setting range)</param>
    /// <param name="target_range_maximum">Override the maximum for the target range (i.e. the driver's setting range)</param>
    /// <returns>True if the tag is supported and the value is set; Otherwise false</returns>
    internal bool SetRangeLong(TagIds tag, string description, int new_value, int source_min, int source_max, int target_range_minimum = 0, int target_range_maximum = 0)
    {
        if (IsSupported(tag))
        {
            try
            {
                // Zero for both overrides means "no override", so a target range of exactly 0 to 0
                // cannot be requested.
                if (target_range_minimum == 0 && target_range_maximum == 0)
                {
                    // The range is read from the tag IsSupported selected; for a tag that is not a
                    // range this may throw and is logged as a failure.
                    target_range_minimum = _scanner.Setting.RangeMinimumLong;
                    target_range_maximum = _scanner.Setting.RangeMaximumLong;
                }

                var normalized_value = NormalizeLong(new_value, source_min, source_max, target_range_minimum, target_range_maximum);
                
                return SetLong((int)tag, description, normalized_value);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
        
        _logger.LogInformation("ISIS tag " + description + " is not supported");
        return false;
    }

    /// <summary>
    /// Set an advanced tag to the specified value, providing the provided tag_id is supported by the driver
    /// </summary>
    /// <param name="tag_description">A description of the tag being set</param>
    /// <param name="tag_id">The ISIS advanced tag Id</param>
    /// <param name="new_value">The desired long value</param>
    /// <returns>True if the tag is supported and the value is set; Otherwise false</returns>
    public bool SetLong(int tag_id, string tag_description, int new_value)
    {
        try
        {
            // IsSupported already selects the tag, and the second assignment keeps that selection
            // explicit before the value is read and written.
            if (IsSupported(tag_id))
            {
                _scanner.Setting.Advanced = tag_id;
                
                // The current value, type and limits are read only when a description is given, so
                // an empty description skips these extra driver calls.
                if (!string.IsNullOrEmpty(tag_description))
                {
                    var currentVal = _scanner.Setting.LongValue;
                    var dataType = _scanner.Setting.DataType;
                    switch(dataType)
                    {
                        default:
                            _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value} on the scanner. DataType={dataType}, Current={currentVal}");
                            break;
                        case DataTypeInfo.RangeLong:
                            int? minimum = null;
                            // Each limit is read on its own and failures are swallowed, so logging
                            // never stops the value from being written.
                            try
                            {
                                minimum = _scanner.Setting.RangeMinimumLong;
                            }
                            catch
                            {
                                // ignored
                            }
                            int? maximum = null;
                            try
                            {
                                maximum = _scanner.Setting.RangeMaximumLong;
                            }
                            catch
                            {
                                // ignored
                            }
                            _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value} on the scanner. DataType={dataType}, Current={currentVal}, Minimum={minimum}, Maximum={maximum}");
                            break;
                        case DataTypeInfo.ListLong:
                            int? index = null;
                            try
                            {
                                index = _scanner.Setting.ListIndex;
                            }
                            catch
                            {
                                // ignored
                            }
                            int? count = null;
                            try
                            {
                                count = _scanner.Setting.ListCount;
                            }
                            catch
                            {
                                // ignored
                            }
                            _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value} on the scanner. DataType={dataType}, Current={currentVal}, Index={index}, Count={count}");
                            break;
                    }
                }
                
                // The value is written unclamped; range and list checks are up to the caller, for
                // example through IsValueSupported.
                _scanner.Setting.LongValue = new_value;
                return true;
            }
            _logger.LogInformation("ISIS tag " + tag_description + " is not supported");
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
    #endregion

    #region String tag helper functions

    internal string GetString(TagIds tag, string description, string default_value)
    {
        if (IsSupported(tag))
            return GetString((int)tag, default_value);

        _logger.LogInformation("ISIS tag " + description + " is not supported");
        return default_value;
    }

    /// <summary>
    /// Get the current value of the specifed ISIS tag id
    /// </summary>
    public string GetString(int tag_id, string default_value = "")
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            return _scanner.Setting.StringValue;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return default_value;
        }
    }

    /// <summary>
    /// Get a list of strings supported by the specified ISIS tag id
    /// </summary>
    public string[] GetStringList(TagIds tag)
    {
        return GetStringList((int)tag);
    }

    /// <summary>
    /// Get a list of strings supported by the specified ISIS tag id
    /// </summary>
    public string[] GetStringList(int tag_id)
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            var l = new string[_scanner.Setting.ListCount];
            for (int i = 0; i < l.Length; i++)
            {
                l[i] = _scanner.Setting.ListString(i);
            }
            return l;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null!;
        }
    }

    internal bool SetString(TagIds tag, string description, string new_value)
    {
        if (IsSupported(tag))
        {
            // The overload takes the value before the description, unlike the long setter, so the
            // order here is deliberate.
            return SetString((int)tag, new_value, description);
        }

        _logger.LogInformation("ISIS tag " + description + " is not supported");
        return false;
    }

    /// <summary>
    /// Set the specified tag to the desired value if the scanner/driver supports it
    /// </summary>
    public bool SetString(int tag_id, string new_value, string tag_description = "")
    {
        try
        {
            // This overload never checks support; a driver exception on an unsupported tag is
            // logged and gives false.
            _scanner.Setting.Advanced = tag_id;

            if (!string.IsNullOrEmpty(tag_description))
            {
                var currentVal = _scanner.Setting.StringValue;
                var dataType = _scanner.Setting.DataType;
                if (dataType == DataTypeInfo.ListString)
                {
                    int? index = null;
                    try
                    {
                        index = _scanner.Setting.ListIndex;
                    }
                    catch
                    {
                        // ignored
                    }
                    int? count = null;
                    try
                    {
                        count = _scanner.Setting.ListCount;
                    }
                    catch
                    {
                        // ignored
                    }
                    _logger.LogInformation($"Setting {tag_description} ({tag_id}) = '{new_value}' on the scanner. DataType={dataType}, Current='{currentVal}', Index={index}, Count={count}");
                }
                else
                {
                    _logger.LogInformation($"Setting {tag_description} ({tag_id}) = '{new_value}' on the scanner. DataType={dataType}, Current='{currentVal}'");
                }
            }
            
            _scanner.Setting.StringValue = new_value;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
    #endregion

    #region Rational tag helper functions

    internal string GetRational(TagIds tag, string description, string default_value)
    {
        if (IsSupported(tag))
            return GetRational((int)tag, default_value);

        _logger.LogInformation("ISIS tag " + description + " is not supported");
        return default_value;
    }

    /// <summary>
    /// Get the current rational value of the specified ISIS tag id
    /// </summary>
    public string GetRational(int tag_id, string default_value = "")
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            var value = _scanner.Setting.RationalValue;
            // Rationals travel as "numerator/denominator" text, for example 3/4 becomes "3/4".
            return value.Numerator + "/" + value.Denominator;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return default_value;
            
        }
    }

    /// <summary>
    /// Get the list of rational values supported by the tag
    /// </summary>
    public string[] GetRationalList(TagIds tag)
    {
        return GetRationalList((int)tag);
    }

    /// <summary>
    /// Get the list of rational values supported by the tag
    /// </summary>
    public string[] GetRationalList(int tag_id)
    {
        try
        {
            _scanner.Setting.Advanced = tag_id;
            var l = new string[_scanner.Setting.ListCount];
            for (int i = 0; i < l.Length; i++)
            {
                var rational = _scanner.Setting.ListRational(i);
                l[i] = rational.Numerator + "/" + rational.Denominator;
            }
            return l;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return null!;
        }
    }

    internal bool SetRational(TagIds tag, string description, int numerator_value, int denominator_value)
    {
        if (IsSupported(tag))
        {
            return SetRational((int)tag, numerator_value, denominator_value, description);
        }
        _logger.LogInformation("ISIS tag " + description + " is not supported");
        return false;
    }

    /// <summary>
    /// Set the specified tag to the desired value if the scanner/driver supports it
    /// </summary>
    public bool SetRational(int tag_id, int numerator_value, int denominator_value, string tag_description = "")
    {
        try
        {
            // The rational is built before the tag is selected, so a constructor exception returns
            // false without touching the driver.
            var new_value = new RationalType(numerator_value, denominator_value);
            _scanner.Setting.Advanced = tag_id;

            if (!string.IsNullOrEmpty(tag_description))
            {
                var currentVal = _scanner.Setting.RationalValue;
                var dataType = _scanner.Setting.DataType;
                switch(dataType)
                {
                    default:
                         _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value.Numerator}/{new_value.Denominator} on the scanner. DataType={dataType}, Current={currentVal.Numerator}/{currentVal.Denominator}");
                         break;
                    case DataTypeInfo.RangeRational:
                    {
                        // Unlike the long setter, a failure reading these limits goes to the outer
                        // catch and skips the write.
                        var minimum = _scanner.Setting.RangeMinimumRational();
                        var maximum = _scanner.Setting.RangeMaximumRational();
                        _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value.Numerator}/{new_value.Denominator} on the scanner. DataType={dataType}, Current={currentVal.Numerator}/{currentVal.Denominator}, Minimum={minimum.Numerator}/{minimum.Denominator}, Maximum={maximum.Numerator}/{maximum.Denominator}");
                        break;
                    }
                    case DataTypeInfo.ListRational:
                    {
                        int? index = null;
                        try
                        {
                            index = _scanner.Setting.ListIndex;
                        }
                        catch
                        {
                            // ignored
                        }
                        int? count = null;
                        try
                        {
                            count = _scanner.Setting.ListCount;
                        }
                        catch
                        {
                            // ignored
                        }
                        _logger.LogInformation($"Setting {tag_description} ({tag_id}) = {new_value.Numerator}/{new_value.Denominator} on the scanner. DataType={dataType}, Current={currentVal.Numerator}/{currentVal.Denominator}, Index={index}, Count={count}");
                        break;
                    }
                }
            }
            
            _scanner.Setting.RationalValue = new_value;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
    
    #endregion

    /// <summary>
    /// Does the list contain the specified string
    /// </summary>
    internal bool ListContains(TagIds tag, string list_value)
    {
        return ListContains((int)tag, list_value);
    }

    /// <summary>
    /// Does the list contain the specified string
    /// </summary>
    internal bool ListContains(int tag_id, string list_value)
    {
        try
        {
            if (IsSupported(tag_id))
            {
                var l = GetStringList(tag_id);
                // The match ignores case under the current culture, so "Letter" matches "LETTER".
                return l?.Any(item => string.Equals(item, list_value, StringComparison.CurrentCultureIgnoreCase)) ?? false;
            }
         }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Does the list contain the specified long
    /// </summary>
    internal bool ListContains(TagIds tag, int list_value)
    {
        return ListContains((int)tag, list_value);
    }

    /// <summary>
    /// Does the list contain the specified long
    /// </summary>
    internal bool ListContains(int tag_id, int list_value)
    {
        try
        {
            if (IsSupported(tag_id))
            {
                var l = GetLongList(tag_id);
                return l?.Contains(list_value) ?? false;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
        return false;
    }

    /// <summary>
    /// Check if the value is supported by the driver (for the specified tag)
    /// </summary>
    internal bool IsValueSupported(TagIds tag, int long_value)
    {
        return IsValueSupported((int)tag, long_value);
    }

    /// <summary>
    /// Check if the value is supported by the driver (for the specified tag)
    /// </summary>
    internal bool IsValueSupported(int tag_id, int long_value)
    {
        if (IsSupported(tag_id))
        {
            switch (_scanner.Setting.DataType)
            {
                case DataTypeInfo.ListLong:
                    return ListContains(tag_id, long_value);
                case DataTypeInfo.Long:
                    // A plain long tag declares no limits, so every value is accepted.
                    return true;
                case DataTypeInfo.RangeLong:
                    // Both bounds are inclusive.
                    return long_value >= _scanner.Setting.RangeMinimumLong && long_value <= _scanner.Setting.RangeMaximumLong;
            }
        }
        return false;
    }

    /// <summary>
    /// Get a list of ISIS advanced tags supported by the driver and the their current values
    /// </summary>
    internal CapabilityValues QuerySupported()
    {
        var result = new CapabilityValues();
        // One failing tag ends the loop, and the tags already gathered are still returned.
        try
        {
            _logger.LogInformation("Getting supported tags");
            var supportedTags = _scanner.Setting.SupportedTags();
            foreach (int tag_id in supportedTags)
            {
                var value = new CapabilityValue
                {
                    Id = tag_id.ToString(),
                    Name = Enum.GetName(typeof(TagIds), tag_id) ?? string.Empty,
                };

                switch (GetDataType(tag_id))
                {
                    case DataTypes.String:
                    case DataTypes.ListString:
                        // List types report the current selection, not the list of choices.
                        value.Value = GetString(tag_id, "");
                        break;
                    case DataTypes.Long:
                    case DataTypes.ListLong:
                    case DataTypes.RangeLong:
                        value.Value = GetLong(tag_id).ToString();
                        break;
                    case DataTypes.Rational:
                    case DataTypes.ListRational:
                    case DataTypes.RangeRational:
                        value.Value = GetRational(tag_id);
                        break;
                }

                _logger.LogDebug("Adding " + value.Id + "=" + value.Value);
                result.Add(value);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        return result;
    }

    /// <summary>
    /// Map the source onto the target value
    /// </summary>
    internal int NormalizeLong(int source_value, int source_min, int source_max, int target_min, int target_max)
    {
        // When the ranges match, the value passes through unchanged and nothing is logged.
        if (source_min == target_min && source_max == target_max)
            return source_value;
        _logger.LogInformation($"Normalizing value {source_value}: SourceRange={source_min} to {source_max}; TargetRange={target_min} to {target_max}");
        // The source value is offset by source_min and scaled by the ratio of the two spans
        // (max - min). Example: 50 from
        // 0..100 into 0..255 gives 0 + 50 * 2.55 = 127 after truncation.
        return (int)(target_min + (source_value - (double)source_min) * (((double)target_max - target_min) / ((double)source_max - source_min)));
    }
}
