/*
 * Adapts Graph's user message pages to MessagesCollectionPage in the same way as the mail-folder
 * adapter, reading "@odata.count" into TotalCount and wrapping each fetched next page.
 */
#nullable enable

using System.Threading;
using System.Threading.Tasks;

using Microsoft.Graph;
using System.Text.Json;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination
{
  public class UserMessagesCollectionPageAdapter : MessagesCollectionPage
  {
    readonly IUserMessagesCollectionPage _adaptee;

    public UserMessagesCollectionPageAdapter(IUserMessagesCollectionPage page) : base(page.CurrentPage)
    {
      // For example, a JsonElement number 42 sets TotalCount to 42 and a string "42" parses to 42;
      // anything else gives 0.
      if (page.AdditionalData.TryGetValue("@odata.count", out object? value))
      {
        if (value is JsonElement json_element)
          TotalCount = json_element.ValueKind == JsonValueKind.Number ? json_element.GetInt32() : 0;
        else if (int.TryParse(value as string, out int total_count))
          TotalCount = total_count;
      }

      _adaptee = page;
    }

    public override async Task<MessagesCollectionPage?> GetNextPageAsync(CancellationToken cancellation_token)
    {
      // Returns null when there is no next-page request, which ends the walk through the pages.
      return _adaptee.NextPageRequest == null
        ? null
        : new UserMessagesCollectionPageAdapter(await _adaptee.NextPageRequest.GetAsync(cancellation_token).ConfigureAwait(false));
    }
  }
}
