/*
 * Round-trips metadata through the XML and JSON readers and through the API mapping profile, and
 * checks that each path gives back the items it is meant to keep. sample() builds three items: a
 * single value with one attribute, an object with one nested value, and a collection of two
 * values. roundTrip writes that sample with a reader into a memory stream, rewinds the stream and
 * reads it back with the same reader. assertSample holds the checks shared by the XML and mapping
 * tests, while the JSON test makes its own checks, which leave the attribute out.
 */
using AutoMapper;
using Newtonsoft.Json;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;
using PriraTor.WebApps.Metadata.Serialization.Mapping;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Tests.Metadata;

public class MetadataSerializationTests
{
    private static MetadataCollection sample()
    {
        var address = new ObjectMetadataItem("address");
        address.Add(new SingleMetadataItem("city", "Perth"));
        // Both collection entries share one id. The checks read them in order, so the collection
        // must keep both entries and their sequence rather than collapsing them by id.
        var lines = new CollectionMetadataItem("lines", new IMetaDataItem[] { new SingleMetadataItem("value", "one"), new SingleMetadataItem("value", "two") });
        return new MetadataCollection(new IMetaDataItem[]
        {
            new SingleMetadataItem("invoice", "INV-7").AddAttribute("source", "ocr"),
            address,
            lines
        });
    }

    private static IMetadataCollection roundTrip(PriraTor.WebApps.Serialization.Readers.ITypeReader<IMetadataCollection> reader)
    {
        var stream = new MemoryStream();
        reader.Write(sample(), stream);
        // Write leaves the position after what it wrote, so the stream is rewound; otherwise Read
        // would start past the data.
        stream.Position = 0;
        return reader.Read(stream);
    }

    [Fact]
    public void Xml_keeps_values_attributes_objects_and_collections()
    {
        assertSample(roundTrip(new XmlMetadataReader()));
    }

    [Fact]
    public void Json_keeps_values_objects_and_collections()
    {
        var read = roundTrip(new JsonMetadataReader());

        Assert.Equal("INV-7", ((SingleMetadataItem)read["invoice"]).Value);
        Assert.Equal("Perth", ((SingleMetadataItem)((ObjectMetadataItem)read["address"])["city"]).Value);
        Assert.Equal(new[] { "one", "two" }, ((CollectionMetadataItem)read["lines"]).Cast<SingleMetadataItem>().Select(i => i.Value));

        // Values lists the items read (246's read-only view).
        Assert.Equal(new[] { "address", "invoice", "lines" }, read.Values.Select(i => i.Id).OrderBy(id => id));
    }

    [Fact]
    public void Json_gives_back_date_like_text_as_written_in_history_events_and_collections()
    {
        // The value looks like a date and time. The test checks that both the history-event reader
        // and the collection reader give it back as the same text, not as a reformatted date.
        var due = new SingleMetadataItem("due", "2024-01-05T10:00:00");
        var history = new JsonHistoryEventReader(new JsonMetadataItemReader());
        var stream = new MemoryStream();
        history.Write(new HistoryEvent { Type = "edit", User = "alice", Metadata = new MetadataCollection(new IMetaDataItem[] { due }) }, stream);
        stream.Position = 0;
        Assert.Equal("2024-01-05T10:00:00", ((SingleMetadataItem)history.Read(stream).Metadata["due"]).Value);

        var collection = new JsonMetadataReader();
        stream = new MemoryStream();
        collection.Write(new MetadataCollection(new IMetaDataItem[] { due }), stream);
        stream.Position = 0;
        Assert.Equal("2024-01-05T10:00:00", ((SingleMetadataItem)collection.Read(stream)["due"]).Value);
    }

    [Fact]
    public void Xml_gives_back_the_id_of_an_object_whose_id_has_a_space()
    {
        // The id contains a space, and the test checks that the id survives the XML form
        // unchanged, so the object can still be found by that exact id after reading.
        var address = new ObjectMetadataItem("postal address");
        address.Add(new SingleMetadataItem("city", "Perth"));
        var reader = new XmlMetadataReader();
        var stream = new MemoryStream();
        reader.Write(new MetadataCollection(new IMetaDataItem[] { address }), stream);
        stream.Position = 0;

        Assert.Equal("Perth", ((SingleMetadataItem)Assert.IsType<ObjectMetadataItem>(reader.Read(stream)["postal address"])["city"]).Value);
    }

    [Fact]
    public void Api_models_map_to_items_and_back_through_the_profile()
    {
        var mapper = new MapperConfiguration(c => c.AddProfile<MetadataProfile>()).CreateMapper();

        // Maps items to API models, passes them through JSON text with Newtonsoft and maps them
        // back to a collection. The check therefore covers the profile in both directions as well
        // as the models' JSON form.
        var models = mapper.Map<MetadataItemModel[]>(sample().ToArray());
        var json = JsonConvert.SerializeObject(models);
        var back = mapper.Map<IMetadataCollection>(JsonConvert.DeserializeObject<MetadataItemModel[]>(json)!.AsEnumerable());

        assertSample(back, attributes: true);
    }

    [Fact]
    public void Api_models_of_objects_and_collections_keep_their_attributes_back_to_items()
    {
        var mapper = new MapperConfiguration(c => c.AddProfile<MetadataProfile>()).CreateMapper();
        // Sets an entity type on the object and an attribute on the empty collection, neither of
        // which the sample carries on objects or collections.
        var address = new ObjectMetadataItem("address") { EntityType = "contact" };
        var lines = new CollectionMetadataItem("lines");
        lines.Attributes.Add(new MetaDataItemAttribute("source", "ocr"));

        var back = mapper.Map<IMetadataCollection>(mapper.Map<MetadataItemModel[]>(new IMetaDataItem[] { address, lines }).AsEnumerable());

        Assert.Equal("contact", Assert.IsType<ObjectMetadataItem>(back["address"]).EntityType);
        Assert.Equal("ocr", back["lines"].Attributes.Single(a => a.Key == "source").Value);
    }

    /// <summary>
    /// The attributes flag lets a caller leave out the check on the single value's attribute; the
    /// rest of the checks always run.
    /// </summary>
    private static void assertSample(IMetadataCollection read, bool attributes = true)
    {
        Assert.Equal(3, read.Count);
        var invoice = Assert.IsType<SingleMetadataItem>(read["invoice"]);
        Assert.Equal("INV-7", invoice.Value);
        if (attributes)
        {
            Assert.Equal("ocr", invoice.Attributes.Single(a => a.Key == "source").Value);
        }

        var address = Assert.IsType<ObjectMetadataItem>(read["address"]);
        Assert.Equal("Perth", ((SingleMetadataItem)address["city"]).Value);
        var lines = Assert.IsType<CollectionMetadataItem>(read["lines"]);
        Assert.Equal(new[] { "one", "two" }, lines.Cast<SingleMetadataItem>().Select(i => i.Value));
        // Looking up an id that is not present yields null rather than throwing.
        Assert.Null(read["missing"]);
    }
}
