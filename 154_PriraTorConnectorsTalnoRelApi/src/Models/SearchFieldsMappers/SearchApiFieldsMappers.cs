using PriraTor.Connectors.TalnoRel.Api.Models.Fields;

// Missing from the shipped part: the mappers from a record type's field to the name the service's search and
// order parameters take: the field's name in camel case, a nested field (Address_Suburb) as a dotted path
// (address.suburb).
namespace PriraTor.Connectors.TalnoRel.Api.Models.SearchFieldsMappers;

public abstract class SearchApiFieldsMapper<TField> where TField : struct, System.Enum
{
    public string Map(TField field) =>
        string.Join(".", field.ToString().Split('_', System.StringSplitOptions.RemoveEmptyEntries)
                              .Select(part => char.ToLowerInvariant(part[0]) + part[1..]));
}

public class ContactSearchApiFieldsMapper : SearchApiFieldsMapper<ContactFields>;

public class JobSearchApiFieldsMapper : SearchApiFieldsMapper<JobFields>;

public class WorkOrderSearchApiFieldsMapper : SearchApiFieldsMapper<WorkOrderFields>;

public class ArInvoiceSearchApiFieldsMapper : SearchApiFieldsMapper<ArInvoiceFields>;

public class UserSearchApiFieldsMapper : SearchApiFieldsMapper<UserFields>;
