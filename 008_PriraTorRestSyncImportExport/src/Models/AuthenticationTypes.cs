/*
 * Authentication kinds; the numbers are declared out of order.
 */
namespace PriraTor.RestSync.ImportExport.Models
{
    public enum AuthenticationTypes
    {
        None = 0,
        Basic = 1,
        JobPac = 3,
        OAuth20 = 2
    }
}
