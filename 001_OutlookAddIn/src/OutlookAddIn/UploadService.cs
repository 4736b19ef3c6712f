/*
 * Uploads Outlook mail items to a queue of a server page and tags each item with Outlook
 * categories to show its progress. The upload method first resolves the page's queue id, then for
 * each mail marks it pending, saves it to a temporary file, streams that file to the queue with
 * metadata built from recipients, sender and attachments, and marks it submitted. The
 * constructor's SettingsModel supplies the server URL and application id to both the lookup and
 * the upload. Errors are not rethrown but shown in a message box.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Pages.Indexing;
using Microsoft.Extensions.Logging;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using OutlookAddIn.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OutlookAddIn
{
    class UploadService
    {

        private readonly SettingsModel _settings;

        public UploadService(SettingsModel settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Mails are sent one after another over a single IndexingClient; the first mail that
        /// throws ends the loop, so later mails are neither uploaded nor tagged.
        /// </summary>
        public async Task UploadEmailsToNorvetraAsync(List<MailItem> mailItems, string pageId)
        {
            var cts = new CancellationTokenSource();

            try
            {
                // Awaits the lookup, as blocking on Result on the ribbon thread would deadlock. If no
                // queue is found or the id does not parse, Guid.Empty is used as the target.
                Guid defaultQueueForPage = Guid.TryParse(await getDefaultQueueForPage(pageId), out var guid) ? guid : Guid.Empty;

                using (var client = new IndexingClient(_settings.ServerUrl, _settings.ApplicationId))
                {
                    foreach (var mailItem in mailItems)
                    {
                        // The pending mark is saved to the item before any file work, so it is
                        // visible while the upload runs.
                        SetPendingCategory(mailItem);
                        // GetTempFileName creates a unique empty file; SaveAs writes the message
                        // into it and the finally block deletes it whatever the outcome.
                        var file = Path.GetTempFileName();

                        try
                        {
                            mailItem.SaveAs(file);
                            using (var fs = new FileStream(file, FileMode.Open))
                            {
                                var metadata = getMessageMetadata(mailItem);
                                // The name uses the current UTC tick count, so a tick value of
                                // 638000000000000000 gives mail_638000000000000000.eml.
                                await client.UploadFile(Target.ToQueue(defaultQueueForPage), $"mail_{DateTimeOffset.UtcNow.Ticks}.eml", fs, cts.Token, metadata);
                            }

                            // Reached only when SaveAs and the upload both finished without
                            // throwing, so a failed mail never gets the submitted mark.
                            SetCompletedCategory(mailItem);
                        }
                        finally
                        {
                            RemovePendingCategory(mailItem);
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

                MessageBox.Show("Uh oh! Something didn't go as planned. " + ex.Message, "PriraTor WebApps", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Returns the queue id as a string, or null when nothing matches. The IndexingClient is
        /// asked first; once the page is found its result is returned, preferring a queue of type
        /// personal, then default, then the first one. Only when no page matches is
        /// /api/indexing/pages fetched directly with a Key authorization header and the JSON
        /// searched in a similar way.
        /// </summary>
        private async Task<string> getDefaultQueueForPage(string pageId)
        {
            using (var client = new IndexingClient(_settings.ServerUrl, _settings.ApplicationId))
            {
                var pages = await client.GetPages(CancellationToken.None);
                var page = pages.FirstOrDefault(p => p.Id == pageId);
                if (page != null)
                {
                    var queues = page.Queues.ToList();
                    var personalQueue = queues?.FirstOrDefault(q => q.Type.Type == "personal") ?? queues?.FirstOrDefault(q => q.Type.Type == "default") ?? queues?.FirstOrDefault();

                    return personalQueue?.Id.ToString();
                }
            }

            using (var httpClient = new HttpClient())
            {
                // A null ServerUrl becomes an empty string, which the Uri constructor rejects with
                // an exception that reaches the caller's catch.
                var ub = new UriBuilder(new Uri(_settings.ServerUrl ?? ""));
                ub.Path += "/api/indexing/pages";
                using (var requestPages = new HttpRequestMessage(HttpMethod.Post, ub.Uri))
                {
                    requestPages.Headers.Authorization = new AuthenticationHeaderValue("Key", _settings.ApplicationId);
                    requestPages.Method = HttpMethod.Get;
                    string content = httpClient.SendAsync(requestPages).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    var pages = JArray.Parse(content);
                    // Pages are matched by their id property read as a string; a page without that
                    // property yields null and never matches.
                    var page = pages.OfType<JObject>().FirstOrDefault(t => t.Property("id")?.Value.Value<string>() == pageId);
                    var queues = (page?["queues"] as JArray)?.OfType<JObject>();
                    var _queues = queues?.ToList();
                    var _defaultQueue = _queues?.FirstOrDefault(a => a["type"]["type"].Value<string>() == "personal") ?? _queues?.FirstOrDefault(a => a["type"]["default"].Value<bool>()) ?? _queues?.FirstOrDefault();
                    return _defaultQueue?["id"]?.Value<string>();

                }
            }
        }






        /// <summary>
        /// Builds five entries sent with the upload: To, CC and BCC recipients filtered by type,
        /// the sender address with the sender's full name as an attribute, and the attachment list.
        /// </summary>
        private MetadataCollection getMessageMetadata(MailItem mailItem)
        {
            var meta = new MetadataCollection(new IMetaDataItem[]
            {
                new CollectionMetadataItem("to", getRecipients(mailItem.Recipients, OlMailRecipientType.olTo)) { Name = "To" },
                new SingleMetadataItem("from") { Name = "From", Value = mailItem.SenderEmailAddress, Attributes = { new MetaDataItemAttribute("fullname", mailItem.SenderName)} },
                new CollectionMetadataItem("cc", getRecipients(mailItem.Recipients, OlMailRecipientType.olCC)) { Name = "CC" },
                new CollectionMetadataItem("bcc", getRecipients(mailItem.Recipients, OlMailRecipientType.olBCC)) { Name = "BCC" },
                new CollectionMetadataItem("attachments", getAttachments(mailItem.Attachments)) { Name = "Attachments" },
            });
            return meta;
        }





        /// <summary>
        /// Yields lazily, one object entry per attachment with its file name as attribute and
        /// display name as child; entries that are not Attachment are skipped.
        /// </summary>
        private IEnumerable<ObjectMetadataItem> getAttachments(Attachments attachments)
        {
            foreach (object a in attachments)
            {
                if (a is Attachment attachment)
                {
                    var metadata = new ObjectMetadataItem("attachment") { Name = "Attachment", Attributes = { new MetaDataItemAttribute("filename", attachment.FileName) } };
                    metadata.Add(new SingleMetadataItem("name") { Name = "Name", Value = attachment.DisplayName });
                    yield return metadata;
                }
            }
        }

        private IEnumerable<ObjectMetadataItem> getRecipients(Recipients recipients, OlMailRecipientType type)
        {
            foreach (Recipient r in recipients)
            {

                // Recipient.Type is an int, so the enum is cast for comparison; skipping other
                // kinds lets one method serve To, CC and BCC.
                if (r.Type != (int)type)
                    continue;

                // Resolve is tried before Name and Address are read; its result is not checked, so
                // unresolved recipients are still included.
                r.Resolve();
                var metadata = new ObjectMetadataItem("recipient") { Name = "Recipient" };
                metadata.Add(new SingleMetadataItem("name") { Name = "Name", Value = r.Name });
                metadata.Add(new SingleMetadataItem("address") { Name = "Address", Value = r.Address });
                yield return metadata;
            }
        }

        /// <summary>
        /// The label is appended to the comma-joined category string only when missing, and Save is
        /// called only when the string changed.
        /// </summary>
        private void SetPendingCategory(MailItem mailItem)
        {
            if (mailItem.Categories == null)
            {
                mailItem.Categories = "Pending upload to PriraTor WebApps.";
                mailItem.Save();
            }
            else if (!mailItem.Categories.Contains("Pending upload to PriraTor WebApps."))
            {
                mailItem.Categories = mailItem.Categories + ",Pending upload to PriraTor WebApps.";
                mailItem.Save();
            }
        }
        /// <summary>
        /// Removes the pending label text and saves; a null or label-free category string leaves
        /// the item untouched.
        /// </summary>
        private void RemovePendingCategory(MailItem mailItem)
        {
            if (mailItem.Categories != null && mailItem.Categories.Contains("Pending upload to PriraTor WebApps."))
            {
                mailItem.Categories = mailItem.Categories.Replace("Pending upload to PriraTor WebApps.", "");
                mailItem.Save();
            }
        }
        /// <summary>
        /// Uses the same add-if-missing rule as the pending label; this label stays on the item
        /// after the upload.
        /// </summary>
        private void SetCompletedCategory(MailItem mailItem)
        {
            if (mailItem.Categories == null)
            {
                mailItem.Categories = "Submitted to PriraTor WebApps.";
                mailItem.Save();
            }
            else if (!mailItem.Categories.Contains("Submitted to PriraTor WebApps."))
            {
                mailItem.Categories = mailItem.Categories + ",Submitted to PriraTor WebApps.";
                mailItem.Save();
            }
        }

    }
}
