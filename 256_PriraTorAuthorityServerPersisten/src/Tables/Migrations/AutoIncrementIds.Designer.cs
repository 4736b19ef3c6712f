using System;
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Design.Internal;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Migrations
{
    [DbContext(typeof(SqliteTablesDbContext))]
    [Migration("20230309134553_AutoIncrementIds")]
    partial class AutoIncrementIds
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "6.0.6");

            modelBuilder.Entity("PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models.TableDto", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd()
                        .HasColumnType("INTEGER")
                        .HasColumnName("ID");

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

                    b.HasIndex(new[] { "TableName" }, "id_table_idx")
                        .IsUnique();

                    b.ToTable("$$Tables");
                });
#pragma warning restore 612, 618
        }
    }
}
