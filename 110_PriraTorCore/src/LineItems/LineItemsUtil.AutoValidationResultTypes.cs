/*
 * Declares a private enum nested in the static partial LineItemsUtil class, naming three outcomes:
 * Manual, AutoValid and AutoException; only LineItemsUtil's own members can use it.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Recognition;
using PriraTor.Drawing.Extensions;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems
{
    /// <summary>
    /// Convenience methods for consuming line items
    /// </summary>
    public static partial class LineItemsUtil
    {
        private enum AutoValidationResultTypes
        {
            Manual,
            AutoValid,
            AutoException
        }
    }
}
