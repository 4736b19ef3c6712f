using Microsoft.Extensions.Logging;
using WIA;

namespace PriraTor.Scanning.Wia;

public partial class WiaScanner
{
    /// <summary>
    /// Sets a property of the device (is_device_property) or of its first item. A property the
    /// scanner lacks, or a value it refuses, is logged and left as it was.
    /// </summary>
    private bool SetPropertyValue(bool is_device_property, PropertyIds property_id, object value)
    {
        try
        {
            var properties = is_device_property ? _scannerDevice!.Properties : _scannerDevice!.Items[1].Properties;
            var property = GetProperty(properties, property_id);
            if (property == null)
            {
                _logger.LogDebug("Property '{PropertyId}' is not supported by the scanner", property_id.ToString());
                return false;
            }

            _logger.LogDebug("Setting property '{PropertyId}' to '{Value}'", property_id.ToString(), value);
            property.Value = value is Enum ? Convert.ToInt32(value) : value;
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Sets a range property to the given fraction (0 to 1) of the way from its minimum to its maximum.
    /// </summary>
    private bool SetPropertyRangeValue(bool is_device_property, PropertyIds property_id, double fraction)
    {
        try
        {
            var properties = is_device_property ? _scannerDevice!.Properties : _scannerDevice!.Items[1].Properties;
            var property = GetProperty(properties, property_id);
            if (property == null)
            {
                _logger.LogDebug("Property '{PropertyId}' is not supported by the scanner", property_id.ToString());
                return false;
            }

            fraction = Math.Min(Math.Max(fraction, 0.0), 1.0);
            int value = property.SubTypeMin + (int)Math.Round((property.SubTypeMax - property.SubTypeMin) * fraction);
            return SetPropertyValue(is_device_property, property_id, value);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
