/*
 * Holds an input value's source selector, CSV column index, static text and XML mapping; a
 * member-wise DeepClone suffices because all members are enums, ints or strings.
 */
namespace PriraTor.Configuration.Models;

public class UploadInputValue
{
    public UploadFieldSources ValueSource { get; set; }
    public int CsvColumnIndex { get; set; }
    public string StaticValue { get; set; } = string.Empty;
    public string XmlMapping { get; set; } = string.Empty;

    public UploadInputValue DeepClone()
    {
        return (UploadInputValue)MemberwiseClone();
    }
}
