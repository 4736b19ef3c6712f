// Written for the build (not shipped): the model snapshot matching the migrations.
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace PriraTor.Persistence.Sqlite.Migrations;

/// <summary>
/// EF Core compares the current model with this snapshot when a new migration is added, so it has
/// to match what the migrations create.
/// </summary>
[DbContext(typeof(SqliteApplicationDbContext))]
public class SqliteApplicationDbContextModelSnapshot : ModelSnapshot
{
    protected override void BuildModel(ModelBuilder model_builder)
    {
        model_builder.HasAnnotation("ProductVersion", "10.0.15");

        // Entities are named by string, so the snapshot does not reference the DTO classes
        // themselves.
        model_builder.Entity("PriraTor.Persistence.Sqlite.GlobalCounterDto", b =>
        {
            b.Property<string>("Id").HasColumnType("TEXT");
            b.Property<long>("CurrentValue").HasColumnType("INTEGER");
            b.Property<DateTimeOffset>("LastUpdated").HasColumnType("TEXT");
            b.HasKey("Id");
            b.ToTable("GlobalCounters");
        });

        model_builder.Entity("PriraTor.Persistence.Sqlite.KfiGlobalDto", b =>
        {
            // ValueGeneratedNever stops EF Core from treating the int key as database-generated.
            b.Property<int>("Id").ValueGeneratedNever().HasColumnType("INTEGER");
            b.Property<DateTime>("Modified").HasColumnType("TEXT");
            b.Property<string>("Value").IsRequired().HasColumnType("TEXT");
            b.HasKey("Id");
            b.ToTable("KfiGlobals");
        });
    }
}
