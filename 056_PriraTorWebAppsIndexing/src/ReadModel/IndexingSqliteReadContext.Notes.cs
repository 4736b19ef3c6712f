// Written for the build: the Notes mapping that IndexingSqliteReadContext.OnModelCreating names
// (NoteBuilder) was not shipped. SqliteProjector writes the Notes rows, with Metadata as JSON text
// written by MetadataConverter, so the same converter reads it back here.
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;

namespace PriraTor.WebApps.Indexing.ReadModel;

public partial class IndexingSqliteReadContext
{
    private static void NoteBuilder(EntityTypeBuilder<NoteDto> builder)
    {
        builder.ToTable("Notes");
        builder.HasKey(dto => dto.Id);
        builder.Property(dto => dto.Metadata).HasConversion(
            metadata => JsonConvert.SerializeObject(metadata, new MetadataConverter()),
            json => JsonConvert.DeserializeObject<IMetadataCollection>(json, new MetadataConverter()));
    }
}
