/*
 * Serves Outlook's ribbon callbacks: the layout XML from an embedded resource, button images
 * chosen by control tag, a page dropdown, and buttons for settings, sending selected mail and
 * opening the server. On load it starts a background refresh that replaces the page list held in
 * the shared ThisAddIn.Settings and saves it. The dropdown callbacks index into that same list.
 * Choosing a page stores its id as SelectedPageId, which the send handler requires before
 * uploading the mail items selected in the active explorer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.WebApps.Pages.Indexing;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn.Models;
using OutlookAddIn.Properties;
using OutlookAddIn.Services;
using Newtonsoft.Json;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Stream = System.IO.Stream;

namespace OutlookAddIn
{
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility
    {
        /// <summary>
        /// Ribbon UI handle handed in by Ribbon_Load.
        /// </summary>
        IRibbonUI ribbon;

        public Ribbon()
        {
        }

        /// <summary>
        /// Fetches pages through PagesService and copies only each page's id and name into RiaPage
        /// entries in the shared settings, saving the settings as it goes; any exception is
        /// swallowed so the fire-and-forget task started on load never faults.
        /// </summary>
        private async Task RefreshAvailablePages()
        {
            try
            {
                var pagesService = new PagesService(ThisAddIn.Settings);
                var pages = await pagesService.GetRiaPagesAsync();
                // A null result leaves the previously saved list untouched.
                if (pages != null)
                {
                    if (ThisAddIn.Settings.AvailablePages == null)
                    {
                        ThisAddIn.Settings.AvailablePages = new List<RiaPage>();
                    }
                    // Clearing first makes a refresh replace the list rather than append to it.
                    ThisAddIn.Settings.AvailablePages.Clear();
                    foreach (var page in pages)
                    {
                        ThisAddIn.Settings.AvailablePages.Add(new RiaPage()
                        {
                            Id = page.Id,
                            Name = page.Name
                        });
                        SettingsService.SaveSettings(ThisAddIn.Settings);
                    }
                }
            }
            catch { } // None of these need be successful
        }

        /// <summary>
        /// Office asks for the layout XML here; ribbonID is ignored, so every ribbon gets the same
        /// layout, or null if the resource is not found.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText("OutlookAddIn.Ribbon.xml");
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
            Debug.WriteLine("Running background update task");
            // Task.Run moves the network fetch off the UI thread and the discard lets Ribbon_Load
            // return at once, so the dropdown reads whatever list the saved settings already hold.
            _ = Task.Run(async () => { await RefreshAvailablePages(); });
        }

        /// <summary>
        /// An unrecognised tag returns null, meaning the control gets no image.
        /// </summary>
        public Bitmap GetCustomImage(IRibbonControl control)
        {
            switch (control.Tag)
            {
                case "SettingsIcon":
                    return Resources.Settings;

                case "UploadIcon":
                    return Resources.Upload;

                case "WebBrowserIcon":
                    return Resources.WebBrowser;

                default:
                    return null;
            }
        }

        #region Pages

        /// <summary>
        /// A null list counts as zero items, so Office asks for no item ids or labels by index.
        /// </summary>
        public int PageGetItemCount(IRibbonControl control)
        {
            return ThisAddIn.Settings.AvailablePages?.Count() ?? 0;
        }

        public string PageGetItemID(IRibbonControl control, int index)
        {
            return ThisAddIn.Settings.AvailablePages[index].Id;
        }

        public string PageGetSelectedItemID(IRibbonControl control)
        {
            return ThisAddIn.Settings.SelectedPageId;
        }

        public string PageGetItemLabel(IRibbonControl control, int index)
        {
            return ThisAddIn.Settings.AvailablePages[index].Name;
        }

        /// <summary>
        /// The chosen id is matched back against the list; First throws if no page has that id, and
        /// otherwise the selection is saved immediately.
        /// </summary>
        public void PageOnAction(IRibbonControl control, string itemId, int index)
        {
            ThisAddIn.Settings.SelectedPageId = ThisAddIn.Settings.AvailablePages.First(i => i.Id == itemId).Id;
            SettingsService.SaveSettings(ThisAddIn.Settings);
        }

        #endregion

        #region Settings Handlers

        public void Settings_Click(IRibbonControl control)
        {
            var form_Settings = new FormSettings(ThisAddIn.Settings);
            form_Settings.Show();
        }

        #endregion

        #region Launch Handlers

        public async void SendWebApps_Click(IRibbonControl control)
        {
            // No upload is attempted until a page is chosen, because the page id is the upload
            // target.
            if (string.IsNullOrEmpty(ThisAddIn.Settings.SelectedPageId))
            {
                MessageBox.Show("Please select a Page first.", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            var app = Globals.ThisAddIn.Application;
            var sel = app.ActiveExplorer().Selection;
            if (sel.Count > 0)
            {
                try
                {
                    var itemsToUpload = new List<MailItem>();

                    var uploadService = new UploadService(ThisAddIn.Settings);

                    // The foreach casts every selected item to MailItem, so a selection holding
                    // any other item type throws here and the catch below reports it.
                    foreach (MailItem item in sel)
                    {
                        itemsToUpload.Add(item);
                    }

                    // The upload starts on the ribbon thread, where the mail items belong; awaiting
                    // it here lets a failure reach the catch below and show a message.
                    await uploadService.UploadEmailsToNorvetraAsync(itemsToUpload, ThisAddIn.Settings.SelectedPageId);

                }
                catch (System.Exception ex)
                {
                    var exception = ex;
                    MessageBox.Show($"Uh oh! Error: {exception.Message}", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show($"Please select at least one email to send to PriraTor WebApps.", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public void LaunchWebApps_Click(IRibbonControl control)
        {
            // UseShellExecute hands the URL to the shell, which opens it with the default handler
            // such as the browser.
            Process.Start(new ProcessStartInfo(ThisAddIn.Settings.ServerUrl) { UseShellExecute = true });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Scans the assembly's manifest resource names, comparing case-insensitively, and returns
        /// the full text of the first match; if no name matches it returns null.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
