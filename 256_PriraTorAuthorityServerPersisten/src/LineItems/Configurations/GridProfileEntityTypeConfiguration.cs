// Written for the build: LineItemsDbContext applies it for the GridProfiles table; the SQLite form
// of the SQL Server module's GridProfileEntityTypeConfiguration, with the column types and row
// version handling of this folder's input and output document configurations.
using PriraTor.AuthorityServer.LineItems.Entities;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.LineItems.Configurations;

internal class GridProfileEntityTypeConfiguration : IEntityTypeConfiguration<GridProfile>
{
    public void Configure(EntityTypeBuilder<GridProfile> entity)
    {
        var timestamp_converter = new SqliteTimestampConverter();
        var timestamp_comparer = new SqliteTimestampComparer();

        // For this table EF reads generated values back with a separate query instead of a
        // RETURNING clause.
        entity.ToTable("GridProfiles", builder => builder.UseSqlReturningClause(false));
        entity.HasKey(p => p.Id);

        entity.Property(p => p.Id).HasColumnType("TEXT").ValueGeneratedOnAdd();
        // NOCASE together with the unique index below makes names that differ only in ASCII letter
        // case collide, so "Main" and "MAIN" cannot both exist.
        entity.Property(p => p.Name).IsRequired().HasColumnType("TEXT COLLATE NOCASE");
        entity.Property(p => p.CreatedBy).IsRequired().HasColumnType("TEXT");
        entity.Property(p => p.CreatedTime).IsRequired().HasColumnType("TEXT");
        entity.Property(p => p.ModifiedBy).IsRequired().HasColumnType("TEXT");
        entity.Property(p => p.ModifiedTime).IsRequired().HasColumnType("TEXT");
        entity.Property(p => p.BuildVersion).IsRequired().HasColumnType("INTEGER");
        // RowVersion is the concurrency token: an update or delete whose stored value no longer
        // matches fails with a concurrency exception.
        entity.Property(p => p.RowVersion).IsRequired().HasColumnType("BLOB").IsRowVersion()
            .HasConversion<string>(timestamp_converter, timestamp_comparer);

        entity.HasIndex(p => p.Name).IsUnique();

        // Deleting a profile also deletes its input and output documents, both linked through
        // ParentId.
        entity.HasMany(grid => grid.InputDocuments)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);

        entity.HasMany(grid => grid.OutputDocuments)
            .WithOne(doc => doc.Parent)
            .HasForeignKey(doc => doc.ParentId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
