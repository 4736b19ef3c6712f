// Stand-in for the Office core type library (Microsoft.Office.Core): the ribbon interfaces and the
// control-size enumeration the Outlook add-in (001) uses, as plain .NET types. Office, which calls
// them over COM, does not run here; a host program calls them directly.
namespace Microsoft.Office.Core
{
    /// <summary>Office asks the add-in for its ribbon markup through this interface.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The ribbon control a callback is made for.</summary>
    public interface IRibbonControl
    {
        string Tag { get; }
    }

    /// <summary>The loaded ribbon, handed to the markup's onLoad callback.</summary>
    public interface IRibbonUI
    {
    }

    /// <summary>Values keep the Office order: Regular = 0, Large = 1.</summary>
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular,
        RibbonControlSizeLarge
    }
}
