/*
 * Defines the schema for pools, each with a string id, a quota and an expiry time, and for
 * quota-usage entries that record units used by a processor at a timestamp against one pool. Up
 * creates both tables and Down drops them.
 */
using FluentMigrator;

namespace PriraTor.WebApps.Indexing.Throughput.Migrations
{
    [Migration(201808021015, "Initial migration")]
    public class _201908021015_InitialMigration : Migration
    {
        public override void Up()
        {
            Create.Table("Pools")
                .WithDescription("Pools tracked by NORVETRA")
                .WithColumn("id").AsString().PrimaryKey().NotNullable()
                .WithColumn("quota").AsInt32().NotNullable()
                .WithColumn("expiry").AsDateTime().NotNullable()
            ;

            // This table is created after Pools because its poolId column has a foreign key to
            // Pools.id.
            Create.Table("QuotaEntries")
                .WithDescription("Entries of quota usage")
                .WithColumn("id").AsString().PrimaryKey().NotNullable()
                .WithColumn("processorId").AsString().NotNullable()
                .WithColumn("poolId").AsString().NotNullable()
                .ForeignKey("Pools", "id")
                .WithColumn("timestamp").AsDateTime().NotNullable()
                .WithColumn("units").AsInt32().NotNullable()
            ;
        }

        public override void Down()
        {
            // QuotaEntries is dropped before Pools because its foreign key still references Pools.
            Delete.Table("QuotaEntries");
            Delete.Table("Pools");
        }
    }
}
