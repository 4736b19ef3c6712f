/*
 * Logical join for SMTP rule conditions. Here Or is 0 and And is 1, the reverse of the AND = 0
 * order in the other operator enums, so integer casts between them swap meaning.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
public enum Operator
{
    Or,
    And
}
