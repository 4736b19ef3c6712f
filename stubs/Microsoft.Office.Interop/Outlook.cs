// Stand-in for the Outlook type library (Microsoft.Office.Interop.Outlook): the application, explorer,
// selection and mail-item members the Outlook add-in (001) calls. Outlook does not run here: a host
// program makes these objects. A mail item is saved as a MIME message (with its attachments) through
// MimeKit, and a recipient resolves its own "Name <address>" text; there is no address book or store.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlMailRecipientType
    {
        olOriginator = 0,
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public class Application
    {
        private readonly Explorer _explorer;

        public Application(Explorer explorer)
        {
            _explorer = explorer;
        }

        public Explorer ActiveExplorer() => _explorer;
    }

    public class Explorer
    {
        public Explorer(Selection selection)
        {
            Selection = selection;
        }

        public Selection Selection { get; }
    }

    public class Inspector
    {
    }

    /// <summary>The items selected in an explorer.</summary>
    public class Selection : IEnumerable
    {
        private readonly List<object> _items;

        public Selection(IEnumerable<object> items)
        {
            _items = new List<object>(items);
        }

        public int Count => _items.Count;

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class MailItem
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string Categories { get; set; }
        public Recipients Recipients { get; } = new Recipients();
        public Attachments Attachments { get; } = new Attachments();

        /// <summary>True after Save, until the item is changed through Categories.</summary>
        public bool Saved { get; private set; }

        public void Save() => Saved = true;

        /// <summary>Writes the message, its recipients and attachments to <paramref name="Path"/> as MIME.</summary>
        public void SaveAs(string Path, object Type = null)
        {
            var message = new MimeMessage();
            message.From.Add(new MailboxAddress(SenderName, SenderEmailAddress));
            foreach (Recipient r in Recipients)
            {
                r.Resolve();
                var address = new MailboxAddress(r.Name, r.Address);
                switch ((OlMailRecipientType)r.Type)
                {
                    case OlMailRecipientType.olCC: message.Cc.Add(address); break;
                    case OlMailRecipientType.olBCC: message.Bcc.Add(address); break;
                    default: message.To.Add(address); break;
                }
            }
            message.Subject = Subject ?? "";
            var body = new BodyBuilder { TextBody = Body ?? "" };
            foreach (Attachment a in Attachments)
                body.Attachments.Add(a.FileName, File.ReadAllBytes(a.PathName));
            message.Body = body.ToMessageBody();
            message.WriteTo(Path);
        }
    }

    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> _items = new List<Recipient>();

        public int Count => _items.Count;

        /// <summary>Adds a recipient of type To; set its Type for CC or BCC.</summary>
        public Recipient Add(string Name)
        {
            var recipient = new Recipient(Name);
            _items.Add(recipient);
            return recipient;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Recipient
    {
        public Recipient(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public int Type { get; set; } = (int)OlMailRecipientType.olTo;
        public bool Resolved { get; private set; }

        /// <summary>Resolves "Name &lt;address&gt;" or a bare address; anything else stays unresolved.</summary>
        public bool Resolve()
        {
            if (MailboxAddress.TryParse(Name, out var mailbox))
            {
                Name = string.IsNullOrEmpty(mailbox.Name) ? mailbox.Address : mailbox.Name;
                Address = mailbox.Address;
                Resolved = true;
            }
            return Resolved;
        }
    }

    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> _items = new List<Attachment>();

        public int Count => _items.Count;

        /// <summary>Attaches the file at <paramref name="Source"/>.</summary>
        public Attachment Add(string Source, object Type = null, object Position = null, string DisplayName = null)
        {
            var attachment = new Attachment(Source, DisplayName ?? System.IO.Path.GetFileName(Source));
            _items.Add(attachment);
            return attachment;
        }

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Attachment
    {
        internal Attachment(string pathName, string displayName)
        {
            PathName = pathName;
            FileName = System.IO.Path.GetFileName(pathName);
            DisplayName = displayName;
        }

        public string PathName { get; }
        public string FileName { get; }
        public string DisplayName { get; set; }
    }
}
