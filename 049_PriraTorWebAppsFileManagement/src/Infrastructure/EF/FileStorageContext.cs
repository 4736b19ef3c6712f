using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.FileManagement.Infrastructure.EF.Dto;

namespace PriraTor.WebApps.FileManagement.Infrastructure.EF;

/// <summary>
/// The file-management database: one Files row per stored file, with its subject, attachments,
/// artefacts, metadata and history in their own tables, linked back by StoredFileDtoId. The table
/// and column names are the ones that the clean, truncate and index scripts use.
/// </summary>
public class FileStorageContext : DbContext
{
    public FileStorageContext(DbContextOptions options) : base(options)
    {
    }

    public DbSet<StoredFileDto> Files { get; set; }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        builder.Entity<StoredFileDto>(file =>
        {
            file.ToTable("Files");
            file.HasKey(f => f.Id);
            // Ids are made by the code (Guid.NewGuid in the dtos), so a new row reached through a
            // navigation is inserted, not taken for an existing one.
            file.Property(f => f.Id).ValueGeneratedNever();

            // The subject is an Attachments row of its own, pointed at by Files.SubjectId, and is
            // loaded with every file.
            file.HasOne(f => f.Subject).WithMany().HasForeignKey(f => f.SubjectId).IsRequired(false);
            file.Navigation(f => f.Subject).AutoInclude();

            file.HasMany(f => f.Attachments).WithOne().HasForeignKey("StoredFileDtoId").IsRequired(false);
            file.HasMany(f => f.Artefacts).WithOne().HasForeignKey("StoredFileDtoId").IsRequired(false);
            file.HasMany(f => f.Metadata).WithOne().HasForeignKey("StoredFileDtoId").IsRequired(false);
            file.HasMany(f => f.History).WithOne().HasForeignKey("StoredFileDtoId").IsRequired(false);
        });

        builder.Entity<StoredFileAttachmentDto>(attachment =>
        {
            attachment.ToTable("Attachments");
            attachment.HasKey(a => a.Id);
            attachment.Property(a => a.Id).ValueGeneratedNever();
        });

        builder.Entity<StoredFileArtefactDto>(artefact =>
        {
            artefact.ToTable("Artefacts");
            artefact.HasKey(a => a.Id);
            artefact.Property(a => a.Id).ValueGeneratedNever();
        });

        builder.Entity<StoredFileMetadataDto>(metadata =>
        {
            metadata.ToTable("Metadata");
            metadata.HasKey(m => m.Id);
            metadata.Property(m => m.Id).ValueGeneratedNever();
        });

        builder.Entity<StoredFileHistoryEventDto>(history =>
        {
            history.ToTable("HistoryEvents");
            history.HasKey(h => h.Id);
            history.Property(h => h.Id).ValueGeneratedNever();
        });
    }
}
