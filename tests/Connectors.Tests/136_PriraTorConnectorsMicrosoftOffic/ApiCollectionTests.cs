/*
 * Checks that ApiCollection, which walks a sequence of Graph result pages, keeps going past an
 * empty first page. The check covers both collecting into a list and enumerating item by item.
 */
using Microsoft.Graph;
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Pagination;

namespace Connectors.Tests.Office365Outlook;

/// <summary>The Graph library's page walker (136), over pages as the service may send them.</summary>
public sealed class ApiCollectionTests
{
    /// <summary>
    /// Yields one page per array of subjects, giving up control first so each page arrives
    /// asynchronously; Pages([], [a, b]) gives an empty page, then a page of two messages.
    /// </summary>
    private static async IAsyncEnumerable<ICollectionPage<Message>> Pages(params string[][] subjects)
    {
        foreach (var page in subjects)
        {
            await Task.Yield();
            yield return new CollectionPage<Message>(page.Select(subject => new Message { Subject = subject }).ToList());
        }
    }

    [Fact]
    public async Task An_empty_first_page_does_not_end_the_walk()
    {
        var listed = await new ApiCollection<Message>(Pages([], ["Invoice 80", "Invoice 81"])).ToListAsync();
        Assert.Equal(["Invoice 80", "Invoice 81"], listed.Select(message => message.Subject));

        var enumerated = new List<string>();
        await foreach (var message in new ApiCollection<Message>(Pages([], ["Invoice 82"])).ToAsyncEnumerable())
            enumerated.Add(message.Subject);
        Assert.Equal(["Invoice 82"], enumerated);
    }
}
