/*
 * Builds the main screen: a window under a menu bar with File, Tools and Help menus. Clean and
 * Backup open a new CleanView from the factory, and About shows a small dialog. Each nested
 * Application.Run blocks until RequestStop ends it and control returns here.
 */
using System;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using Terminal.Gui;

namespace PriraTor.WebApps.FileManagement.Tool.Views
{
    public class MainView : ViewBuilder
    {
        private readonly Func<CleanView> _cleanView;

        public MainView(Func<CleanView> cleanView)
        {
            _cleanView = cleanView;
        }

        public override Toplevel Build()
        {
            // Application.Top exists only after Application.Init, which startGui calls first.
            var top = new Toplevel(Application.Top.Frame);
            var view =
                new Window("PriraTor WebApps File Management Utility") { X = 0, Y = 1, Width = Dim.Fill(), Height = Dim.Fill() };

            view.Add(new Label("Hey you!"));

            var menu = new MenuBar(new[]
            {
                new MenuBarItem("_File", new[] { new MenuItem("E_xit", "Close this tool", () => Terminal.Gui.Application.RequestStop()) }),
                new MenuBarItem("_Tools", new[]
                {
                    new MenuItem("_Clean", "Run a clean on the file management system", clean),
                    new MenuItem("_Backup", "Back up a file management directory to zip", backup)
                }),
                new MenuBarItem("_Help", new[] { new MenuItem("_About", "About this tool", about) })
            });

            top.Add(view);
            top.Add(menu);
            // Keyboard input goes to the menu first.
            menu.SetFocus();

            return top;
        }

        private void about()
        {
            var close = new Button("Close", true);
            // RequestStop ends only the dialog's Run and returns to the main screen.
            close.Clicked += () => Terminal.Gui.Application.RequestStop();
            Terminal.Gui.Application.Run(
                new Dialog("About", 50, 7, close)
            );
        }

        private void clean()
        {
            Terminal.Gui.Application.Run(_cleanView().Build());
        }

        private void backup()
        {
            Terminal.Gui.Application.Run(_cleanView().Build());
        }
    }
}
