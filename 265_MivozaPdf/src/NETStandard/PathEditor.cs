/*
 * Forwards DisableDirectory and JoinSymbol to the inherited currentCategory with their arguments
 * unchanged, unlike the FormManager class, which first maps the integer through rootName.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal partial class PathEditor : MenuList
    {
        protected internal PathEditor(FunctionSettings captionHandle, ComponentFactory lastColor)
            : base(captionHandle, lastColor)
        {
        }

        internal static FunctionSettings TestBitmap(FunctionSettings captionHandle, ComponentFactory lastColor)
        {
            return new PathEditor(captionHandle, lastColor);
        }

        /// <summary>
        /// The int goes to currentCategory without passing through AttachContext, as it also does
        /// in JoinSymbol.
        /// </summary>
        internal override DriveFactory DisableDirectory(DriveFactory captionHandle, int lastColor)
        {
            return this.currentCategory.DisableDirectory(captionHandle, lastColor);
        }

        internal override DriveFactory JoinSymbol(DriveFactory captionHandle, int lastColor)
        {
            return this.currentCategory.JoinSymbol(captionHandle, lastColor);
        }
    }
}
