/*
 * Company regions used for localisation; AU is the zero default.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Localisation;

public enum CompanyRegions
{
    AU = 0,
    NZ = 1,
    UK = 2,
}
