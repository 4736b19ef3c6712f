/*
 * Defines the first schema migration, which creates the ReceivedMessages table that the SQLite
 * message repository reads and writes, indexing received and status for lookups.
 */
using FluentMigrator;

namespace PriraTor.WebApps.Payments.Transactions.Migrations
{
    [Migration(20190708_07_42)]
    public class _20190708_InitialMigration : Migration
    {
        public override void Up()
        {
            // The id column holds the message Guid as text, because the repository converts it
            // with ToString.
            Create.Table("ReceivedMessages")
                .WithDescription("Messages received by PriraTor WebApps for redirection")
                .WithColumn("id").AsString().PrimaryKey()
                .WithColumn("received").AsDateTime().Indexed()
                .WithColumn("status").AsInt32().Indexed()
                .WithColumn("summary").AsString();
        }

        public override void Down()
        {
            throw new System.NotSupportedException();
        }
    }
}
