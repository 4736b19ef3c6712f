using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Environment.Windows;
using PriraTor.Desktop.Testing;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.Wpf.Extensions;
using PriraTor.Environment;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;
using Microsoft.Extensions.Logging;
using Clipboard = System.Windows.Clipboard;
using PrintDialog = System.Windows.Controls.PrintDialog;

namespace PriraTor.Desktop.UI.Wpf.HelpAbout;

internal class HelpAboutPresenter(
    string license_short_name,
    IWindowPositioner window_positioner,
    ILogger logger
)
    : PresenterWindow<HelpAboutViewModel, HelpAboutView>(window_positioner)
{
    private readonly string _licenseShortName = license_short_name;
    private readonly ILogger _logger = logger;

    protected override void OnInitialise()
    {
        // Every required member (Title, HelpDetails, Close, Copy and Print) has to be set in this
        // one initializer. The command lambdas read ViewModel only when they run, which is after
        // this assignment has completed. For Physical Memory, the cast to long is applied before
        // the multiply by 1024, so the product is computed in 64-bit arithmetic.
        ViewModel = new HelpAboutViewModel
        {
            Title = $"About {ApplicationInfo.ApplicationName} {ApplicationInfo.MajorAndMinorVersion} {_licenseShortName}",
            Copyright = ApplicationInfo.Copyright,
            HelpDetails = new ObservableCollection<HelpDetail>(
                new List<HelpDetail>
                    {
                        new() { Name = "Version", Value = $"{ApplicationInfo.MajorAndMinorVersion} ({ApplicationInfo.PlatformName})" },
                        new() { Name = "Build", Value = ApplicationInfo.RevisionAndBuildVersion },
                        new() { Name = "Build Date", Value = ApplicationInfo.BuildDate.ToString(@"yyyy\/MM\/dd") },
                        new() { Name = "User Name", Value = System.Environment.UserName },
                        new() { Name = "Computer Name", Value = System.Environment.MachineName },
                        new() { Name = "Operating System", Value = WindowsSystemInfo.Instance.OSVersionName },
                        new() { Name = "CPU", Value = WindowsSystemInfo.Instance.CpuDetails },
                        // Physical Memory (KB) -> bytes -> formatted with no fractional decimals
                        new() { Name = "Physical Memory", Value = ByteFormatter.FormatValue((long)WindowsSystemInfo.Instance.TotalMemoryKB * 1024) },
                        new() { Name = string.Empty, Value = string.Empty },
                        new()
                        {
                            Name = string.Empty,
                            Value = "Portions of this product contain imaging and other technology owned by Drarivan Corporation, Tampa, FL, (www.drarivan.com). ALL RIGHTS RESERVED."
                        }
                    })
                ,
            Close = Register(new DelegateCommand(
                () =>
                {
                    View.Close();
                },
                () => !ViewModel.IsBusy),
                nameof(HelpAboutViewModel.IsBusy)),
            Copy = Register(new DelegateCommand(
                CopyToClipboard,
                () => !ViewModel.IsBusy),
                nameof(HelpAboutViewModel.IsBusy)),
            Print = Register(new DelegateCommand(
                PrintWindow,
                () => !ViewModel.IsBusy),
                nameof(HelpAboutViewModel.IsBusy)),
        };
    }

    protected override void OnAttachViewEvents()
    {
        View.AttachLoggerKeyBindings(_logger);
        View.AttachAnyTestingEvents();
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    /// <summary>
    /// Nothing prints if the dialog is cancelled. ShowDialog returns false or null in that case,
    /// and GetValueOrDefault turns null into false.
    /// </summary>
    private void PrintWindow()
    {
        PrintDialog printDialog = new();
        if (printDialog.ShowDialog().GetValueOrDefault())
        {
            // The whole view is printed as a visual, with the window title as the print job
            // description.
            printDialog.PrintVisual(View, ViewModel.Title);
        }
    }

    /// <summary>
    /// Each row becomes one line as Name, a tab, then Value. Rows with an empty Name are written as
    /// their Value alone, so the blank separator row becomes an empty line and the notice row has
    /// no label. For example, a row named Build with value 42 becomes "Build&lt;TAB&gt;42".
    /// </summary>
    private void CopyToClipboard()
    {
        StringBuilder sb = new();
        sb.AppendLine(ViewModel.Title);
        sb.AppendLine(ViewModel.Copyright);
        sb.AppendLine();
        foreach (HelpDetail helpDetail in ViewModel.HelpDetails)
        {
            if (!string.IsNullOrEmpty(helpDetail.Name))
            {
                sb.Append($"{helpDetail.Name}\t");
            }
            sb.AppendLine(helpDetail.Value);
        }

        Clipboard.SetText(sb.ToString());
        // The confirmation is parented to the About window's native handle and shown with showIcon
        // turned off.
        FadingNotification.ShowDialog($"{ApplicationInfo.ApplicationName} about information has been copied to the clipboard.", SimpleNativeWindow.FromHandleOrNull(GetViewHandle()), _logger, 2000, showIcon: false);
    }
}
