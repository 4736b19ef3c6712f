using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Indexing.Processing;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Upload;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The upload settings projector: a configured field set whose value names a collection gives one set per record, its
/// fields filled with that record as the current item; a set inside it takes its own source from the enclosing record.
/// (The plain field's fill, with a form's values, is run in the host by 089's FormIntegrationOutputTests.)
/// </summary>
public class IntegrationUploadSettingsProjectorTests
{
    [Fact]
    public void Field_sets_repeat_per_record_and_nested_sets_read_their_source_from_the_enclosing_record()
    {
        static IFilterData party(string name, params string[] lines) => new FilterObjectData("party",
        [
            new FilterPrimitive<string>("name", name),
            new FilterCollectionData("addresses", lines.Select(line => (IFilterData)new FilterObjectData("address", [new FilterPrimitive<string>("line", line)])))
        ]);
        var context = new FilterContextBuilderFactory().Default()
            .AddMember(new FilterObjectData("claim", [new FilterCollectionData("parties", [party("Ann", "1 High St", "2 Low Rd"), party("Bob")])]))
            .Build();
        var template = new UploadDefaultPropertiesTemplate
        {
            Fields =
            [
                new UploadMetadataFieldSet
                {
                    Name = "Parties", Templates = [],
                    Items =
                    [
                        new UploadMetadataField { Name = "Name", IsBrowsable = false },
                        new UploadMetadataFieldSet { Name = "Addresses", Templates = [], Items = [new UploadMetadataField { Name = "Line", IsBrowsable = false }] }
                    ]
                }
            ]
        };
        var settings = new UploadFunctionSettings
        {
            Fields =
            [
                new UploadFieldSetConfiguration
                {
                    Name = "Parties", Value = "{{ claim.parties }}",
                    Items =
                    [
                        new UploadFieldConfiguration { Name = "Name", Value = "Party {{ name }}" },
                        new UploadFieldSetConfiguration { Name = "Addresses", Value = "{{ addresses }}", Items = [new UploadFieldConfiguration { Name = "Line", Value = "{{ line }}" }] }
                    ]
                }
            ]
        };

        new IntegrationUploadSettingsProjector(NullLogger.Instance, context).ProjectTo(settings, template);

        var parties = template.Fields.Cast<UploadMetadataFieldSet>().ToList();
        Assert.Equal(["Party Ann", "Party Bob"], parties.Select(set => ((UploadMetadataField)set.Items[0]).Value));
        Assert.Equal(["1 High St", "2 Low Rd"], parties[0].Items.OfType<UploadMetadataFieldSet>().Select(set => ((UploadMetadataField)set.Items.Single()).Value));
        // A record with no addresses gets none from its source; the definition's set is then added, ignored.
        Assert.True(Assert.Single(parties[1].Items.OfType<UploadMetadataFieldSet>()).IsIgnored);
    }
}
