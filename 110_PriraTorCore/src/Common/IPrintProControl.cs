/*
 * Unlocks the print SDK object the caller passes in; no result is returned.
 */
using Drarivan.PrintProSdk;

namespace PriraTor.Core.Common;

public interface IPrintProControl
{
    void Unlock(PrintPro printpro);
}
