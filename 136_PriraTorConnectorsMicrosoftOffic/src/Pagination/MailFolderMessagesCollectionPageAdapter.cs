/*
 * Wraps Graph's mail-folder message pages in a common MessagesCollectionPage base, so callers read
 * messages by index or enumeration and follow pages through GetNextPageAsync without knowing the
 * page source. The adapter reads the total count from the page's "@odata.count" extra data and
 * wraps each fetched next page in a new adapter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Graph;

using Message = Microsoft.Graph.Message;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination
{
  public class MailFolderMessagesCollectionPageAdapter : MessagesCollectionPage
  {
    readonly IMailFolderMessagesCollectionPage _adaptee;

    public MailFolderMessagesCollectionPageAdapter(IMailFolderMessagesCollectionPage page) : base(page.CurrentPage)
    {
      if (page.AdditionalData.TryGetValue("@odata.count", out object value))
      {
        // The count may arrive as a JsonElement or a string: a non-numeric JsonElement gives 0,
        // and a string that does not parse leaves TotalCount at 0.
        if (value is JsonElement json_element)
          TotalCount = json_element.ValueKind == JsonValueKind.Number ? json_element.GetInt32() : 0;
        else if (int.TryParse(value as string, out int total_count))
          TotalCount = total_count;
      }

      _adaptee = page;
    }

    public override async Task<MessagesCollectionPage> GetNextPageAsync(CancellationToken cancellation_token)
    {
      // Null marks the last page.
      return _adaptee.NextPageRequest == null
        ? null
        : new MailFolderMessagesCollectionPageAdapter(await _adaptee.NextPageRequest.GetAsync(cancellation_token).ConfigureAwait(false));
    }
  }

  public abstract class MessagesCollectionPage : IReadOnlyList<Message>
  {
    readonly IList<Message> _messages;

    public abstract Task<MessagesCollectionPage> GetNextPageAsync(CancellationToken cancellation_token);

    public MessagesCollectionPage(IList<Message> messages)
    {
      _messages = messages;
    }

    public Message this[int index] => _messages[index];
    public int TotalCount { get; set; }
    public int Count => _messages.Count;

    public IEnumerator<Message> GetEnumerator() => _messages.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => _messages.GetEnumerator();
  }

}
