/*
 * Base for every screen: Build returns a Toplevel for Application.Run, and RegisterViews registers
 * each subclass.
 */
using Terminal.Gui;

namespace PriraTor.WebApps.FileManagement.Tool.Views
{
    public abstract class ViewBuilder
    {
        public abstract Toplevel Build();
    }
}
