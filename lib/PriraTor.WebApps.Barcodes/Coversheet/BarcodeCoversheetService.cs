// Written for the build (see IBarcodeGenerator.cs): the coversheet's barcode text. A page with DataFormat.Value
// carries the field values alone, one a line, in the page's field order; DataFormat.KeyValuePair carries
// "name=value" lines, so a reader can tell the fields apart.
using System.Collections.Specialized;
using PriraTor.WebApps.Administration.Pages.Barcode;

namespace PriraTor.WebApps.Barcodes.Coversheet;

public interface IBarcodeCoversheetService
{
    string Encode(IBarcodeCoversheetPage page, NameValueCollection values);
}

public class BarcodeCoversheetService : IBarcodeCoversheetService
{
    public string Encode(IBarcodeCoversheetPage page, NameValueCollection values)
    {
        var names = page.Fields?.Select(f => f.FieldName).Where(n => values[n] != null).ToList()
                    ?? new List<string>();
        // Values the page does not name (an older form) follow in the order they came.
        names.AddRange(values.AllKeys.Where(k => k != null && !names.Contains(k))!);
        return string.Join("\n", names.Select(n => page.DataFormat == DataFormat.KeyValuePair ? $"{n}={values[n]}" : values[n]));
    }
}
