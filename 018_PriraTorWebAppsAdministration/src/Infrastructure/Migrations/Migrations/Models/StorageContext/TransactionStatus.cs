/*
 * Three states for a transaction: pending, accepted or rejected.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.Migrations.Models.StorageContext;

internal enum TransactionStatus
{
    Pending,
    Accepted,
    Rejected
}
