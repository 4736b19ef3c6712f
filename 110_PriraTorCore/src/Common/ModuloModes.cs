/*
 * Internal two-way choice, numbered zero and one, between the barcode value and the input value.
 */
namespace PriraTor.Core.Common
{
    internal enum ModuloModes
    {
        BarcodeValue = 0,
        InputValue = 1
    }
}
