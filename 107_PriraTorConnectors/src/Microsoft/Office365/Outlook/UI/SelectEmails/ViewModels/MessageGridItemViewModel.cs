/*
 * Turns one Microsoft Graph message into a grid row. The constructor copies the subject, sender,
 * send time, attachment flag, size and categories into read-only display values, and a missing
 * text value becomes an empty string. Of the row's data, only Selected changes afterwards, and it
 * raises a notification when it does.
 */
using System.Windows.Input;
using System.Collections.Generic;
using PriraTor.Connectors.Shared.Core.Environment;
using Microsoft.Graph;
using PriraTor.UI.Wpf.Framework;
using System.Linq;
using System;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels
{
    public class MessageGridItemViewModel : ObservableObject, IComparable, IComparable<MessageGridItemViewModel>
    {
        private bool _selected;

        public MessageGridItemViewModel(Message email)
        {
            DataSource = email;
            Subject = email.Subject == null ? "" : email.Subject;
            // The null-conditional chain means a message with no sender, or a sender with no
            // address, gives an empty string instead of throwing.
            From = email.From?.EmailAddress?.Address == null ? "" : email.From.EmailAddress.Address;
            // SentDateTime is converted to local time and written in the "f" pattern, which is a
            // long date with a short time. A message with no send time gives an empty string.
            Received = email.SentDateTime?.LocalDateTime.ToString("f") ?? "";
            HasAttachments = email.HasAttachments.GetValueOrDefault();
            // The size is the body length in characters plus the attachment sizes, and Sum skips
            // null sizes. For example, a 1,200-character body with attachments of 3,000 and null
            // gives 4,200.
            Size = email.Body.Content.Length + email.Attachments.Sum(x => x.Size).GetValueOrDefault();
            FormattedSize = ByteFormatter.FormatValue(Size, ByteFormats.Auto, "#,##0", "#,##0.0");
            // The field already starts false, so this assignment raises no notification.
            Selected = false;
            Categories = email.Categories.ToArray();
            // Sorting the categories before joining them gives the same key for the same set in
            // any order. For example, [Red, Blue] and [Blue, Red] both give "Blue\nRed".
            CompareCategories = string.Join("\n", Categories.OrderBy(x => x));
        }

        public Message DataSource { get; }
        public string Subject { get; }
        public string From { get; }
        public string Received { get; }
        public bool HasAttachments { get; }
        public string FormattedSize { get; }
        public int Size { get; }
        public ICommand SelectCommand { get; set; }
        public ICommand OnSelectedCommand { get; set; }
        public ICommand OnUnselectedCommand { get; set; }
        public IReadOnlyList<string> Categories { get; }
        public string CompareCategories { get; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value != _selected)
                {
                    _selected = value;
                    NotifyPropertyChanged("Selected");
                }
            }
        }

        public int CompareTo(MessageGridItemViewModel other)
        {
            return 0;
        }

        public int CompareTo(object obj)
        {
            return 0;
        }
    }
}
