// Interface the code implements and calls; written from its implementors (NullGridProfileWarningHandler.cs).
using PriraTor.Configuration;

namespace PriraTor.Core.LineItems.Remoting;

public interface IGridProfileWarningHandler
{
    void DisplayWarning(string message, string title = "");
}
