/*
 * Model snapshot for the tables context, mapping TableDto onto [$$Tables]. EF Core compares it
 * with the current model when adding a migration, and it matches the model recorded after
 * AutoIncrementIds.
 */
using System;

using PriraTor.AuthorityServer.Persistence.Sqlite.Tables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Sqlite.Design.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Migrations
{
    [DbContext(typeof(SqliteTablesDbContext))]
    partial class SqliteTablesDbContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.6");

            modelBuilder.Entity("PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models.TableDto", b =>
                {
                    // Int key generated by the database on insert, stored in a column named ID
                    // rather than Id.
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

                    // Filled by SQLite's CURRENT_TIMESTAMP default when an insert omits it.
                    // LastModified has no default and must be supplied.
                    b.Property<DateTime>("Created")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("DATETIME")
                        .HasDefaultValueSql("CURRENT_TIMESTAMP");

                    b.Property<DateTime>("LastModified")
                        .HasColumnType("DATETIME");

                    b.Property<string>("TableName")
                        .IsRequired()
                        .HasColumnType("VARCHAR(256)");

                    b.HasKey("Id");

                    // Unique index named id_table_idx, so no two rows can share a TableName.
                    b.HasIndex(new[] { "TableName" }, "id_table_idx")
                        .IsUnique();

                    b.ToTable("$$Tables");
                });
#pragma warning restore 612, 618
        }
    }
}
