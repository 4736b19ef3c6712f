// Written for the build (not shipped): a test a found barcode must pass to count (the Conditions here),
// and a mask that cuts the part of a barcode value that is used (BarcodeValueMask, BarcodeValueNoMask).
using PriraTor.Core.Recognition.Barcode.Conditions;

namespace PriraTor.Core.Recognition.Barcode
{
    public interface IBarcodeValueMask
    {
        string ApplyTo(string value);
    }
}

namespace PriraTor.Core.Recognition.Barcode.Conditions
{
    public interface IBarcodeCondition
    {
        bool Evaluate(PriraTor.Core.Recognition.Barcode.BarcodeResult result);
    }
}
