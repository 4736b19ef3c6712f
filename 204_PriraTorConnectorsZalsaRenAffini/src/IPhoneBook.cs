/*
 * Declares the string fields of a phone book entry; SearchPhoneBooksRequest implements it, so
 * these fields also serve as search filters.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public interface IPhoneBook
{
    string SearchKey { get; set; }

    string FullName { get; set; }

    string Suburb { get; set; }

    string State { get; set; }

    string PostCode { get; set; }

    string Code { get; set; }
    
    string Address { get; set; }
    
    string Country { get; set; }
}
