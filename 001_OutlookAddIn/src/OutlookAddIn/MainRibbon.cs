/*
 * Drives the ribbon tab. On load it fills the page drop-down from the saved settings, then starts
 * a thread that fetches the current page list from the server. That thread replaces the settings'
 * page list, saves it and refills the drop-down on the UI thread through the captured
 * synchronization context. The send button checks that a page and at least one email are selected,
 * then awaits the upload service with the chosen page's id. The other buttons open the settings
 * form or open the server URL through the shell.
 */
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Threading.Tasks;
using OutlookAddIn.Models;

namespace OutlookAddIn {
    public partial class MainRibbon {

        private SynchronizationContext uiContext;

        private void MainRibbon_Load(object sender, RibbonUIEventArgs e) {
            // Load may run without a synchronization context; installing a Windows Forms one gives
            // uiContext a non-null value the worker thread can post back through.
            if (SynchronizationContext.Current == null)
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            uiContext = SynchronizationContext.Current;
            // Add the "Pages" to the Ribbon
            PopulatePagesDropDown();

            // Check again, in the background, in case the pages have changed
            Debug.WriteLine("Firing background thread to refresh page list");
            // The server fetch runs off the UI thread so the ribbon appears without waiting on the
            // network.
            var pageRefreshThread = new Thread(RefreshAvailablePages);
            pageRefreshThread.Start();
        }

        private void RefreshAvailablePages() {
            try {
                var pagesService = new PagesService(ThisAddIn.Settings);
                // Result blocks this worker thread until the fetch completes; any failure surfaces
                // as an exception swallowed below, leaving the saved page list unchanged.
                var pages = pagesService.GetRiaPagesAsync(CancellationToken.None).Result;
                if (pages == null) return;

                // Send runs the lambda synchronously on the UI thread, so the settings list and
                // ribbon items are only changed there.
                uiContext.Send(_ => {
                ThisAddIn.Settings.AvailablePages.Clear();

                foreach (var page in pages) {
                    ThisAddIn.Settings.AvailablePages.Add(new RiaPage() {
                        Id = page.Id,
                        Name = page.Name
                    });

                    Services.SettingsService.SaveSettings(ThisAddIn.Settings);

                    PopulatePagesDropDown();
                }
                }, null);

            }
            catch {
                
            }
        }

        /// <summary>
        /// Rebuilds the drop-down from scratch, storing each page id in the item's Tag, which the
        /// send handler reads back; a null list leaves the current items as they are.
        /// </summary>
        private void PopulatePagesDropDown() {
            // PagesDropdown
            if (ThisAddIn.Settings.AvailablePages != null) {
                var pageItems = dropDownPage.Items;
                pageItems.Clear();

                foreach (var page in ThisAddIn.Settings.AvailablePages) {

                    var dropdownItem = this.Factory.CreateRibbonDropDownItem();
                    dropdownItem.Tag = page.Id;
                    dropdownItem.Label = page.Name;
                    pageItems.Add(dropdownItem);
                }


            }
        }

        #region BUTTON EVENTS

        private void buttonSettings_Click(object sender, RibbonControlEventArgs e) {
            FormSettings config = new FormSettings((ThisAddIn.Settings));
            config.Show();
        }

        private void buttonLaunchWebApps_Click(object sender, RibbonControlEventArgs e) {
            Process.Start(new ProcessStartInfo(ThisAddIn.Settings.ServerUrl) { UseShellExecute = true });
        }

        private async void buttonSendWebApps_Click(object sender, RibbonControlEventArgs e) {
           
            //Validate page was selected
            if (dropDownPage.SelectedItem == null) {
                MessageBox.Show("Please select a Page first.", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            //Validate that something is selected
            Explorer activeExplorer = Globals.ThisAddIn.Application.ActiveExplorer();
            Selection selectionMail = activeExplorer.Selection;

            if (selectionMail.Count > 0) {
                try {
                    //Send to PriraTor WebApps
                    //Create a list of MailItems & hand it off to the upload service.

                    var itemsToUpload = new List<MailItem>();
                    // The foreach casts every selected item to MailItem, so a selection holding
                    // another item type throws here and the catch below shows the error.
                    foreach (MailItem item in selectionMail)
                        itemsToUpload.Add(item);

                    string pageId = dropDownPage.SelectedItem.Tag.ToString();

                    UploadService uploadService = new UploadService(ThisAddIn.Settings);
                    // The upload starts on the ribbon thread, where the mail items belong; awaiting it
                    // lets the catch show upload errors.
                    await uploadService.UploadEmailsToNorvetraAsync(itemsToUpload, pageId);

                }
                catch (System.Exception exception) {
                    MessageBox.Show("Uh oh! Error: " + exception.Message, "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else {
                MessageBox.Show("Please select at least one email to send to PriraTor WebApps.", "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
         }
        #endregion

    }
}
