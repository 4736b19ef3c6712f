/*
 * Maps OutputDocument to the OutputDocuments table with the same column layout as input documents:
 * TEXT ids, names, users and times, an INTEGER build version and a BLOB row version that serves as
 * a concurrency token.
 */
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems.Configurations;


internal class OutputDocumentEntityTypeConfiguration : IEntityTypeConfiguration<OutputDocument>
{
    public void Configure(EntityTypeBuilder<OutputDocument> entity)
    {
        var timestamp_converter = new SqliteTimestampConverter();
        var timestamp_comparer = new SqliteTimestampComparer();

        // Turning off the RETURNING clause keeps EF Core from reading generated values back within
        // the same write statement.
        entity.ToTable("OutputDocuments", builder => builder.UseSqlReturningClause(false));
        entity.HasKey(p => p.Id);

        entity.Property(p => p.Id).HasColumnType("TEXT").ValueGeneratedOnAdd();
        // The NOCASE collation also governs the unique index, so the comparison of names ignores
        // ASCII case.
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

        // Two output documents under one ParentId may not share a name; Summary and SUMMARY count
        // as the same.
        entity.HasIndex(p => new { p.Name, p.ParentId }).IsUnique();
    }
}
