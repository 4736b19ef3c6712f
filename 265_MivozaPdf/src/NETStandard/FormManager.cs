/*
 * Wraps another MenuList-derived object and forwards calls to it, after first adjusting integer
 * arguments. Each override passes the relevant integer through rootName.AttachContext and then
 * calls the same-named method on currentCategory, returning its result directly. Both fields are
 * inherited from MenuList. The DriveFactory arguments, and the first integer in the two-integer
 * methods, are passed along unchanged.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
    internal partial class FormManager : MenuList
    {
        /// <summary>
        /// Both arguments go straight to the MenuList base constructor; this class holds no fields
        /// of its own.
        /// </summary>
        protected internal FormManager(FunctionSettings captionHandle, ComponentFactory lastColor)
            : base(captionHandle, lastColor)
        {
        }

        /// <summary>
        /// Builds a FormManager and returns it typed as FunctionSettings, so callers never need to
        /// name this class.
        /// </summary>
        internal static FunctionSettings TestBitmap(FunctionSettings captionHandle, ComponentFactory lastColor)
        {
            return new FormManager(captionHandle, lastColor);
        }

        /// <summary>
        /// Only the int goes through AttachContext; the DriveFactory reaches currentCategory as
        /// received, the same as in JoinSymbol.
        /// </summary>
        internal override DriveFactory DisableDirectory(DriveFactory captionHandle, int lastColor)
        {
            return this.currentCategory.DisableDirectory(captionHandle,
                this.rootName.AttachContext(lastColor));
        }

        internal override DriveFactory JoinSymbol(DriveFactory captionHandle, int lastColor)
        {
            return this.currentCategory.JoinSymbol(captionHandle,
                this.rootName.AttachContext(lastColor));
        }

        /// <summary>
        /// The single-argument overrides from here to ResolveClient all map their value with
        /// rootName.AttachContext, then return currentCategory's result without changing it.
        /// </summary>
        internal override Int32 InsertStream(Int32 captionHandle)
        {
            return this.currentCategory.InsertStream(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 ProcessDockingPane(Int32 captionHandle)
        {
            return this.currentCategory.ProcessDockingPane(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 CopyXmlFile(Int32 captionHandle)
        {
            return this.currentCategory.CopyXmlFile(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 DeployXmlFile(Int32 captionHandle)
        {
            return this.currentCategory.DeployXmlFile(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 ExtractCommand(Int32 captionHandle)
        {
            return this.currentCategory.ExtractCommand(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 BuildToolbox(Int32 captionHandle)
        {
            return this.currentCategory.BuildToolbox(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 HideImage(Int32 captionHandle)
        {
            return this.currentCategory.HideImage(this.rootName.AttachContext(captionHandle));
        }

        internal override Int32 ResolveClient(Int32 captionHandle)
        {
            return this.currentCategory.ResolveClient(this.rootName.AttachContext(captionHandle));
        }

        /// <summary>
        /// Only the second value is mapped here; the first passes through as is, and SplitPath
        /// follows the same rule.
        /// </summary>
        internal override Int32 UpdateIcon(Int32 captionHandle, Int32 lastColor)
        {
            return this.currentCategory.UpdateIcon(captionHandle, this.rootName.AttachContext(lastColor));
        }

        internal override Int32 SplitPath(Int32 captionHandle, Int32 lastColor)
        {
            return this.currentCategory.SplitPath(captionHandle, this.rootName.AttachContext(lastColor));
        }
    }
}
