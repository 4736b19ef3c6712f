/*
 * Cuts a barcode value down to the 1-based character positions from start to end, inclusive.
 */
namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeValueMask : IBarcodeValueMask
{
    private readonly int _start;
    private readonly int _end;

    public BarcodeValueMask(int start, int end)
    {
        _start = start;
        _end = end;
    }

    /// <summary>
    /// Example: "ABCDEFG" with start 3 and end 5 is first cut to "ABCDE", then to "CDE". An end of
    /// 0 or beyond the length leaves the end uncut, and a start of 1 or less leaves the front
    /// uncut.
    /// </summary>
    public string ApplyTo(string value)
    {
        if (string.IsNullOrEmpty(value))
            return string.Empty;

        if (_end > 0 && _end <= value.Length)
        {
            value = value[..^(value.Length - _end)];
        }

        if (_start > 1 && _start <= value.Length)
        {
            value = value.Substring(_start-1);
        }

        return value;
    }

    public static readonly IBarcodeValueMask None = new BarcodeValueNoMask();
}

public class BarcodeValueNoMask : IBarcodeValueMask
{
    public string ApplyTo(string value) => value;
}
