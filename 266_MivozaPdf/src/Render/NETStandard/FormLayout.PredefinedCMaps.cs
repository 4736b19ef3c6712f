// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class FormLayout
    {
        /// <summary>
        /// Every static member here takes no arguments, returns a FormLayout and throws
        /// NotSupportedException whose message names the member. None of them yields an instance,
        /// and a caller fails at the call itself rather than receiving null.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout BuildStream() { throw new global::System.NotSupportedException("FormLayout.BuildStream is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout ConnectPackage() { throw new global::System.NotSupportedException("FormLayout.ConnectPackage is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachCommand() { throw new global::System.NotSupportedException("FormLayout.AttachCommand is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout AddWindow() { throw new global::System.NotSupportedException("FormLayout.AddWindow is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout AttachMenu() { throw new global::System.NotSupportedException("FormLayout.AttachMenu is not available in this build."); }
        /// <summary>
        /// No overload takes parameters, so these members differ only by name. The name in the
        /// exception message is the only way to tell which of them was reached.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout SplitDockingPane() { throw new global::System.NotSupportedException("FormLayout.SplitDockingPane is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout DetachMethod() { throw new global::System.NotSupportedException("FormLayout.DetachMethod is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout OrderSolution() { throw new global::System.NotSupportedException("FormLayout.OrderSolution is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout SortContext() { throw new global::System.NotSupportedException("FormLayout.SortContext is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout ShowToolbox() { throw new global::System.NotSupportedException("FormLayout.ShowToolbox is not available in this build."); }
        /// <summary>
        /// The members are static: they need no FormLayout instance, read or write no instance
        /// state, and cache nothing, so a repeated call throws again.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout ExtractEmulator() { throw new global::System.NotSupportedException("FormLayout.ExtractEmulator is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout DetachPlugin() { throw new global::System.NotSupportedException("FormLayout.DetachPlugin is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout QuoteDeployment() { throw new global::System.NotSupportedException("FormLayout.QuoteDeployment is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout FreeSolution() { throw new global::System.NotSupportedException("FormLayout.FreeSolution is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout DisableMenuItem() { throw new global::System.NotSupportedException("FormLayout.DisableMenuItem is not available in this build."); }
        /// <summary>
        /// The exception type is NotSupportedException. A handler has to catch that type, or a base
        /// type, to keep a call here from unwinding the caller.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout HidePackage() { throw new global::System.NotSupportedException("FormLayout.HidePackage is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout OpenStore() { throw new global::System.NotSupportedException("FormLayout.OpenStore is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout SaveSolution() { throw new global::System.NotSupportedException("FormLayout.SaveSolution is not available in this build."); }
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout RebuildCondition() { throw new global::System.NotSupportedException("FormLayout.RebuildCondition is not available in this build."); }
        /// <summary>
        /// Like the members above, this one has no code path that returns a value.
        /// </summary>
        internal static global::Mivoza.Pdf.Render.NETStandard.FormLayout SearchIcon() { throw new global::System.NotSupportedException("FormLayout.SearchIcon is not available in this build."); }
    }
}
