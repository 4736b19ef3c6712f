/*
 * Checks that inserting and reordering KFI fields keeps every reference pointing at the same
 * field. <<Fn>> placeholders use one-based field numbers, process actions hold zero-based source
 * indexes, and InsertField and UpdateFieldOrder rewrite both, including the index-file XML
 * formats. A reorder that puts a field ahead of one it reads fails and leaves everything
 * unchanged.
 */
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;

namespace Routing.Tests.Configuration;

public class KfiFieldOrderTests
{
    /// <summary>
    /// Reference reads Number and Date through &lt;&lt;F1&gt;&gt; and &lt;&lt;F2&gt;&gt;, and reads
    /// Number through source index 0, so it depends on both earlier fields.
    /// </summary>
    private static KfiConfiguration ThreeFields()
    {
        var kfi = new KfiConfiguration();
        kfi.AddField(new KfiFieldConfiguration { Name = "Number" });
        kfi.AddField(new KfiFieldConfiguration { Name = "Date" });
        kfi.AddField(new KfiFieldConfiguration
        {
            Name = "Reference",
            PrefixCharacters = "<<F1>>-<<F2>>",
            ProcessActions = [new FieldProcessActionConfiguration { LeftSourceIndex = 0 }],
        });
        return kfi;
    }

    [Fact]
    public void Inserting_a_field_renumbers_the_placeholders_and_references_to_later_fields()
    {
        var kfi = ThreeFields();

        // Inserting at 1 moves Date to position 2 and Reference to position 3. <<F2>> becomes
        // <<F3>>, while <<F1>> and source index 0, which both refer to Number, stay as they are.
        var result = kfi.InsertField(new KfiFieldConfiguration { Name = "New" }, 1, NullLogger.Instance);

        Assert.True(result.IsSuccess);
        var reference = kfi.Fields[3];
        Assert.Equal(3, reference.Index);
        Assert.Equal("<<F1>>-<<F3>>", reference.PrefixCharacters);
        Assert.Equal(0, reference.ProcessActions[0].LeftSourceIndex);
    }

    [Fact]
    public void Reordering_fields_follows_each_field_to_its_new_place()
    {
        var kfi = ThreeFields();

        // The array lists the old positions in their new order, so Number moves from 0 to 1 and
        // its references follow: <<F1>> becomes <<F2>> and source index 0 becomes 1.
        var result = kfi.UpdateFieldOrder([1, 0, 2], NullLogger.Instance);

        Assert.True(result.IsSuccess);
        Assert.Equal(new[] { "Date", "Number", "Reference" }, kfi.Fields.Select(f => f.Name));
        Assert.Equal("<<F2>>-<<F1>>", kfi.Fields[2].PrefixCharacters);
        Assert.Equal(1, kfi.Fields[2].ProcessActions[0].LeftSourceIndex);
    }

    [Fact]
    public void A_field_cannot_be_moved_before_the_fields_it_reads()
    {
        var kfi = ThreeFields();

        // [2, 0, 1] would put Reference first, ahead of the fields it reads.
        var result = kfi.UpdateFieldOrder([2, 0, 1], NullLogger.Instance);

        Assert.True(result.IsFailed);
        Assert.Equal(new[] { "Number", "Date", "Reference" }, kfi.Fields.Select(f => f.Name));
        Assert.Equal("<<F1>>-<<F2>>", kfi.Fields[2].PrefixCharacters);
    }

    [Fact]
    public void Inserting_a_field_before_the_only_field_renumbers_the_references_to_it()
    {
        var kfi = new KfiConfiguration();
        kfi.AddField(new KfiFieldConfiguration { Name = "Number" });
        kfi.IndexFiles[0].XmlFormat.Add("<Number><<F1>></Number>");

        var result = kfi.InsertField(new KfiFieldConfiguration { Name = "New" }, 0, NullLogger.Instance);

        Assert.True(result.IsSuccess);
        Assert.Equal("<Number><<F2>></Number>", kfi.IndexFiles[0].XmlFormat[0]);
    }
}
