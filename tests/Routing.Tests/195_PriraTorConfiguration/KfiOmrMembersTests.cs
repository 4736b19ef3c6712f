/*
 * Checks that OmrMembersFor leaves out group members that point past the configured fields: with
 * only one OMR field, the members [1, 3] shrink to [1].
 */
using PriraTor.Configuration.Models;

namespace Routing.Tests.Configuration;

public class KfiOmrMembersTests
{
    [Fact]
    public void A_group_member_whose_field_was_deleted_is_left_out()
    {
        var kfi = new KfiConfiguration();
        kfi.AddField(new KfiFieldConfiguration { Name = "Box", RecognitionType = RecognitionTypes.OmrRecognition });
        kfi.OmrGroups.Add(new KfiOmrGroupConfiguration { Members = [1, 3] });

        Assert.Equal(new[] { 1 }, kfi.OmrMembersFor(0));
    }
}
