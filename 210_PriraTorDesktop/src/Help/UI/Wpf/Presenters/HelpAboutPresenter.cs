/*
 * Drives the modal About window: it builds the HelpAboutViewModel once on initialisation and then
 * serves the view's Close, Copy and Print commands. The details list mixes build information from
 * ApplicationInstance with user, machine, OS, CPU and memory figures read at that moment, so the
 * window shows a snapshot taken when it opened. Copy turns the same view model into tab-separated
 * text on the clipboard and confirms with a fading notification. Print sends the rendered window
 * itself to a printer.
 */
using Microsoft.Extensions.Logging;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using static System.Environment;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Clipboard = System.Windows.Clipboard;

using PriraTor.Core.Common;
using PriraTor.Core.Environment.Windows;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Help.UI.Wpf.ViewModels;
using PriraTor.Desktop.Help.UI.Wpf.Views;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Desktop.Testing;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using PriraTor.Environment;
using PrintDialog = System.Windows.Controls.PrintDialog;


namespace PriraTor.Desktop.Help.UI.Wpf.Presenters;

/// <summary>
/// The license short name is passed in by the caller and appended to the window title.
/// </summary>
internal class HelpAboutPresenter : PresenterWindow<HelpAboutViewModel, HelpAboutView>
{
    private readonly string _licenseShortName;
    private readonly ILogger? _logger;


    public HelpAboutPresenter(string license_short_name, IWindowPositioner window_positioner, ILogger logger) 
                            : base(window_positioner)
    {
        _licenseShortName = license_short_name;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        // Detail entries are shown and copied in list order. The nameless, valueless HelpDetail
        // acts as a blank separator line before the notice text. TotalMemoryKB is multiplied by
        // 1024 to get bytes before formatting with IEC units, so 16,777,216 KB becomes
        // 17,179,869,184 bytes and is shown in GiB. Each command's can-execute predicate is false
        // while IsBusy is set, and each is registered against that property name.
        var view_model = new HelpAboutViewModel
        {
            Title = "About " + ApplicationInstance.ApplicationInfo.ApplicationName + " " + ApplicationInstance.ApplicationInfo.MajorAndMinorVersion + " " + _licenseShortName,
            Copyright = ApplicationInstance.ApplicationInfo.Copyright,

            HelpDetails = new ObservableCollection<HelpDetail>(new List<HelpDetail>
            {
                new HelpDetail(){Name = "Version", Value = ApplicationInstance.ApplicationInfo.MajorAndMinorVersion + " (" + ApplicationInstance.ApplicationInfo.PlatformName + ")"},
                new HelpDetail(){Name = "Build", Value = ApplicationInstance.ApplicationInfo.RevisionAndBuildVersion},
                new HelpDetail(){Name = "Build Date", Value = ApplicationInstance.ApplicationInfo.BuildDate.ToString("yyyy\\/MM\\/dd")},

                new HelpDetail(){Name = "User Name", Value = UserName},
                new HelpDetail(){Name = "Computer Name", Value =  MachineName},
                new HelpDetail(){Name = "Operating System", Value = WindowsSystemInfo.Instance.OSVersionName},
                new HelpDetail(){Name = "CPU", Value = WindowsSystemInfo.Instance.CpuDetails},
                new HelpDetail(){Name = "Physical Memory", Value = ByteFormatter.FormatValue(WindowsSystemInfo.Instance.TotalMemoryKB * 1024,  ByteFormats.Iec, "#,##0", "#,##0.0")},
                

                new HelpDetail(),
                new HelpDetail(){Value = "Portions of this product contain imaging and other technology owned by Drarivan Corporation, Tampa, FL, (www.drarivan.com). ALL RIGHTS RESERVED."}

            }),

            Close = Register(new DelegateCommand(() => { View.Close(); }, () => !ViewModel.IsBusy), nameof(HelpAboutViewModel.IsBusy)),
            Copy = Register(new DelegateCommand(CopyToClipboard, () => !ViewModel.IsBusy), nameof(HelpAboutViewModel.IsBusy)),
            Print = Register(new DelegateCommand(PrintWindow, () => !ViewModel.IsBusy), nameof(HelpAboutViewModel.IsBusy))

        };

        // The view model is published only after every property and command is filled in.
        ViewModel = view_model;
    }

    protected override void OnAttachViewEvents()
    {
        // Hooks logger-related key bindings onto the window.
        WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
        FenveTiaOrWindow.AttachAnyTestingEvents(View);
    }

    /// <summary>
    /// Nothing is observed on the view model; the commands read IsBusy through their own
    /// predicates.
    /// </summary>
    protected override void OnAttachViewModelEvents()
    {
    }

    private void PrintWindow()
    {
        // A new dialog is created on each call, so printer choices are not kept between prints.
        var print_dialog = new PrintDialog();


        // ShowDialog returns a nullable bool, so both false and null count as cancelled and
        // nothing is printed.
        if (print_dialog.ShowDialog() == true)
        {
            // Prints the whole window as a visual, using the title as the print job description.
            print_dialog.PrintVisual(View, ViewModel.Title);
        }
    }

    private void CopyToClipboard()
    {

        var builder = new StringBuilder();

        builder.AppendLine(ViewModel.Title);
        builder.AppendLine(ViewModel.Copyright);
        builder.AppendLine();

        // Named details become "Name<tab>Value", for example "Build Date<tab>2020/01/31". A detail
        // without a name writes only its value, and the blank separator becomes an empty line.
        foreach (var detail in ViewModel.HelpDetails)
        {
            if (!string.IsNullOrEmpty(detail.Name))
                builder.Append(detail.Name + "\t");

            builder.AppendLine(detail.Value);
        }

        Clipboard.SetText(builder.ToString());

        // The notification is owned by the view's native window when its handle can be wrapped;
        // otherwise a null owner is passed.
        FadingNotification.ShowDialog(ApplicationInstance.ApplicationInfo.ApplicationName + " about information has been copied to the clipboard.",
                                      SimpleNativeWindow.FromHandleOrNull(GetViewHandle()), _logger);
    }


}
