// The Outlook add-in (001) run by its host's stand-in: a mail item made for the run, with an attachment,
// is selected in the explorer; the add-in loads, the page drop-down is filled from the web app, its first
// page is chosen, and "Send to WebApps" uploads the message. Settings: the web app's address and
// application key (arguments, or OUTLOOK_ADDIN_WEBAPP_URL / OUTLOOK_ADDIN_WEBAPP_KEY); the add-in's
// settings file goes in a folder made for the run.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn.Models;
using OutlookAddIn.Services;

namespace OutlookAddIn.Host
{
    public static class Program
    {
        /// <summary>The category the add-in gives a message once it is uploaded.</summary>
        public const string SubmittedCategory = "Submitted to PriraTor WebApps.";

        public static int Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("OUTLOOK_ADDIN_WEBAPP_URL");
            var key = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("OUTLOOK_ADDIN_WEBAPP_KEY");
            if (string.IsNullOrEmpty(url))
            {
                Console.Error.WriteLine("usage: OutlookAddIn.Host <web app url> [application key]");
                return 2;
            }

            var runFolder = Directory.CreateTempSubdirectory("outlook-addin-").FullName;
            var mail = MakeMail(runFolder);
            var host = Run(url, key, runFolder, mail, TimeSpan.FromSeconds(30));
            Console.WriteLine($"Pages: {host.Callback("dropDownPage", "getItemCount")}; selected {host.Callback("dropDownPage", "getSelectedItemID")}");
            Console.WriteLine($"Mail categories: {mail.Categories}");
            return mail.Categories != null && mail.Categories.Contains(SubmittedCategory) ? 0 : 1;
        }

        /// <summary>A mail item with To, CC and one attachment, made for the run in <paramref name="folder"/>.</summary>
        public static MailItem MakeMail(string folder)
        {
            var attachment = Path.Combine(folder, "invoice.txt");
            File.WriteAllText(attachment, "Invoice 1001: 42.00");
            var mail = new MailItem
            {
                Subject = "Invoice 1001",
                Body = "Please find the invoice attached.",
                SenderName = "Ann Sender",
                SenderEmailAddress = "ann@example.org",
            };
            mail.Recipients.Add("Bob Receiver <bob@example.org>");
            mail.Recipients.Add("carol@example.org").Type = (int)OlMailRecipientType.olCC;
            mail.Attachments.Add(attachment, DisplayName: "Invoice 1001");
            return mail;
        }

        /// <summary>
        /// Stores the web app's address as the add-in's settings (in <paramref name="runFolder"/>), loads the add-in with
        /// <paramref name="mail"/> selected, waits for the page list, chooses the first page and sends the mail.
        /// </summary>
        public static AddInHost Run(string url, string key, string runFolder, MailItem mail, TimeSpan timeout)
        {
            // The add-in keeps its settings under the user's application-data folder (joined with Windows' separator,
            // so here a folder named "\WelroMex.OutlookAddin\" inside the run folder).
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", runFolder + Path.DirectorySeparatorChar);
            SettingsService.SaveSettings(new SettingsModel { ServerUrl = url, ApplicationId = key });

            var host = AddInHost.Load("OutlookAddIn", "OutlookAddIn.ThisAddIn", mail);

            // The ribbon's onLoad fills the page list in the background.
            var clock = Stopwatch.StartNew();
            while ((int)host.Callback("dropDownPage", "getItemCount") == 0)
            {
                if (clock.Elapsed > timeout) throw new TimeoutException("The add-in listed no pages.");
                Thread.Sleep(50);
            }
            var pageId = (string)host.Callback("dropDownPage", "getItemID", 0);
            host.Callback("dropDownPage", "onAction", pageId, 0);

            host.Callback("buttonSendWebApps", "onAction");
            while (mail.Categories == null || !mail.Categories.Contains(SubmittedCategory))
            {
                if (clock.Elapsed > timeout) throw new TimeoutException("The mail was not uploaded.");
                Thread.Sleep(50);
            }
            return host;
        }
    }
}
