/*
 * Maps InputDocument to the InputDocuments table, with TEXT columns for ids, names, users and
 * times, an INTEGER build version and a BLOB row version used as a concurrency token.
 */
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems.Configurations;


internal class InputDocumentEntityTypeConfiguration : IEntityTypeConfiguration<InputDocument>
{
    public void Configure(EntityTypeBuilder<InputDocument> entity)
    {
        var timestamp_converter = new SqliteTimestampConverter();
        var timestamp_comparer = new SqliteTimestampComparer();

        // With the RETURNING clause turned off, EF Core does not read generated values back inside
        // the insert or update statement itself.
        entity.ToTable("InputDocuments", builder => builder.UseSqlReturningClause(false));
        entity.HasKey(p => p.Id);

        entity.Property(p => p.Id).HasColumnType("TEXT").ValueGeneratedOnAdd();
        // NOCASE makes the unique index below treat names that differ only in ASCII letter case as
        // equal.
        entity.Property(p => p.Name).IsRequired().HasColumnType("TEXT COLLATE NOCASE");
        entity.Property(p => p.CreatedBy).IsRequired().HasColumnType("TEXT");

        entity.Property(p => p.CreatedTime).IsRequired().HasColumnType("TEXT");

        entity.Property(p => p.ModifiedBy).IsRequired().HasColumnType("TEXT");

        entity.Property(p => p.ModifiedTime).IsRequired().HasColumnType("TEXT");

        entity.Property(p => p.BuildVersion).IsRequired().HasColumnType("INTEGER");
        entity.Property(p => p.CompactedData).IsRequired().HasColumnType("TEXT");
        entity.Property(p => p.ParentId).IsRequired().HasColumnType("TEXT");

        entity.Property(p => p.RowVersion).IsRequired().HasColumnType("BLOB").IsRowVersion()
            .HasConversion<string>(timestamp_converter, timestamp_comparer);
        
        // A name may repeat only under different parents; Report and report under the same
        // ParentId collide.
        entity.HasIndex(p => new { p.Name, p.ParentId }).IsUnique();
    }
}
