/*
 * Maps a field name from a parsed contract schedule line filter expression to a
 * ContractScheduleLineSearchFields value, ignoring case. Each recognised name is the lowercased
 * name of its enum member, so no name is redirected to a different member.
 */
using VelviNix.FinancialsApis.Search;

namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal sealed class ContractScheduleLineSearchElementFieldMapper : ISearchElementFieldMapper<SearchFields.ContractScheduleLineSearchFields>
{
    /// <summary>
    /// "ClaimAmountExclusive" becomes "claimamountexclusive" and returns ClaimAmountExclusive.
    /// Names are lowercased with the current culture before matching.
    /// </summary>
    public SearchFields.ContractScheduleLineSearchFields Map(string field_name)
    {
        // Each amount field has an inclusive and an exclusive form, and each form maps to its own
        // member. A name must therefore include the suffix: "claimamount" on its own is not
        // recognised. A null name reaches the null arm through ?., and a null or empty name raises
        // the "blank" exception. Any other unmatched name raises the "not recognised" exception,
        // which includes the name so it can be traced in the expression.
        return field_name?.ToLower() switch
        {
            "contractsystem" => SearchFields.ContractScheduleLineSearchFields.ContractSystem,
            "contractnumber" => SearchFields.ContractScheduleLineSearchFields.ContractNumber,
            "contractversion" => SearchFields.ContractScheduleLineSearchFields.ContractVersion,
            "contractschedulenumber" => SearchFields.ContractScheduleLineSearchFields.ContractScheduleNumber,
            "contractschedulelinenumber" => SearchFields.ContractScheduleLineSearchFields.ContractScheduleLineNumber,                                    
            "description" => SearchFields.ContractScheduleLineSearchFields.Description,
            "reference" => SearchFields.ContractScheduleLineSearchFields.Reference,
            "status" => SearchFields.ContractScheduleLineSearchFields.Status,
            "ratecode" => SearchFields.ContractScheduleLineSearchFields.RateCode,
            
            "outstandinginvoiceamountinclusive" => SearchFields.ContractScheduleLineSearchFields.OutstandingInvoiceAmountInclusive,
            "outstandinginvoiceamountexclusive" => SearchFields.ContractScheduleLineSearchFields.OutstandingInvoiceAmountExclusive,
            "scheduleamountinclusive" => SearchFields.ContractScheduleLineSearchFields.ScheduleAmountInclusive,
            "scheduleamountexclusive" => SearchFields.ContractScheduleLineSearchFields.ScheduleAmountExclusive,
            "unitamountinclusive" => SearchFields.ContractScheduleLineSearchFields.UnitAmountInclusive,
            "unitamountexclusive" => SearchFields.ContractScheduleLineSearchFields.UnitAmountExclusive,
            "claimamountinclusive" => SearchFields.ContractScheduleLineSearchFields.ClaimAmountInclusive,
            "claimamountexclusive" => SearchFields.ContractScheduleLineSearchFields.ClaimAmountExclusive,
            "invoiceamountinclusive" => SearchFields.ContractScheduleLineSearchFields.InvoiceAmountInclusive,
            "invoiceamountexclusive" => SearchFields.ContractScheduleLineSearchFields.InvoiceAmountExclusive,
            "linetype" => SearchFields.ContractScheduleLineSearchFields.LineType,
            "linetypecode" => SearchFields.ContractScheduleLineSearchFields.LineTypeCode,   
            
            null => throw new ArgumentOutOfRangeException("Contract schedule line search field is blank"),
            "" => throw new ArgumentOutOfRangeException("Contract schedule line search field is blank"),
            _ => throw new ArgumentOutOfRangeException(
                $"Contract schedule line search field {field_name} is not recognised")
        };
    }   
}    
