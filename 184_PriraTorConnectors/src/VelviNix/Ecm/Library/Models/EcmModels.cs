// Written for the build: the ECM client's data shapes, with the members the connector reads and sets.
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.Library.Models;

/// <summary>A user or group of the repository.</summary>
public class MemberInfo
{
    public int MemberID { get; set; }
    public string MemberName { get; set; }
}

/// <summary>One field value of an index (a record of a view).</summary>
public class IndexField
{
    public string Name { get; set; }
    public string Caption { get; set; }
    public string Value { get; set; }
}

/// <summary>An index (a record of a view) found by a search, with its child indexes.</summary>
public class IndexInfo
{
    public string Url { get; set; }
    public string Description { get; set; }
    public string ViewName { get; set; }
    public int Level { get; set; }
    public List<IndexField> Fields { get; set; } = new();
    public List<IndexInfo> SubItems { get; set; } = new();

    /// <summary>The fields shown for the index, in view order.</summary>
    public IEnumerable<IndexField> DisplayFieldsOrdered => Fields;

    public string ConcatenatedDisplayFields => string.Join(" ", DisplayFieldsOrdered.Select(f => f.Value));
}

/// <summary>A searchable field of a view level.</summary>
public class ViewFieldInfo
{
    public string FieldName { get; set; }
    public string QueryName { get; set; }
    public string Caption { get; set; }
    public int ViewLevel { get; set; }
    public FieldTypes FieldType { get; set; }
}

/// <summary>A view (or a level of one) that indexes are searched in.</summary>
public class ViewLevelInfo
{
    public string ViewName { get; set; }
    public string DisplayName { get; set; }
}

/// <summary>Field data types of view fields.</summary>
public enum FieldTypes
{
    FieldText,
    FieldShort,
    FieldLong,
    FieldFloat,
    FieldDouble,
    FieldCurrency,
    FieldDate
}

/// <summary>A task to create on a document: who, which task, and its deadline.</summary>
public class CreateTaskOptions
{
    public int TaskId { get; set; }
    public string TaskName { get; set; }
    public int AssigneeId { get; set; }
    public string AssigneeName { get; set; }
    public DateTime? Deadline { get; set; }
    public int WorkDays { get; set; }
    public int Years { get; set; }
    public int Months { get; set; }
    public int Days { get; set; }
    public int Hours { get; set; }
    public int Minutes { get; set; }
}

public class TaskInfo
{
    public int TaskID { get; set; }
    public string TaskName { get; set; }
}

/// <summary>A task's default recipient and deadline.</summary>
public class TaskDefaults
{
    public int RecipientId { get; set; }
    public DeadlineTypes Deadline { get; set; }
    public DateTime Date { get; set; }
    public int Months { get; set; }
    public int Days { get; set; }
    public int Hours { get; set; }
    public int Minutes { get; set; }
    public int WorkingDays { get; set; }
}

/// <summary>A stored document's id and document set id.</summary>
public class DocumentLink
{
    public int? DocumentId { get; set; }
    public int? DocumentSetId { get; set; }
}

public class DocumentNote
{
    public string Title { get; set; }
    public string Text { get; set; }
}

/// <summary>A value for one document field.</summary>
public class FieldValue
{
    public string Caption { get; set; }
    public DocumentFieldDefinition Defintion { get; set; }
    public object Value { get; set; }
}

/// <summary>What a new document (or revision) is created with.</summary>
public class CreateDocInfo
{
    public string Author { get; set; }
    public long? ClassID { get; set; }
    public DateTime? DocumentDate { get; set; }
    public string Precis { get; set; }
    public bool LockDocument { get; set; }
    public DocumentLink ParentCompoundDocument { get; set; }
    public List<FieldValue> Fields { get; set; } = new();
    public List<string> Indexes { get; set; } = new();
    public List<DocumentNote> Notes { get; set; } = new();
    public List<int> RelatedDocuments { get; set; } = new();
}

public class ClassificationInfo
{
    public int ClassID { get; set; }
    public string Abbrev { get; set; }
    public string Name { get; set; }
}

public class CallTypeInfo
{
    public int TypeID { get; set; }
    public string TypeName { get; set; }
}

public class CallSiteInfo
{
    public int SiteID { get; set; }
    public string SiteName { get; set; }
}

public class QuickAddProfile
{
    public long Id { get; set; }
    public string Name { get; set; }
}

/// <summary>A document field as the repository defines it.</summary>
public class DocumentFieldDefinition
{
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public SystemDocumentFields Field { get; set; }
    public DocumentFieldTypes DataType { get; set; }
    public bool IsLookup { get; set; }
    public bool IsMandatory { get; set; }
    public int MaxLength { get; set; }
}

public enum LogicalOperators
{
    And,
    Or
}

/// <summary>A part of a search: a field condition, a group of them, or a view's query.</summary>
public interface ISearchCondition
{
}

public class SearchCondition : ISearchCondition
{
    public string FieldName { get; set; }
    public int ViewLevel { get; set; }
    public FieldTypes FieldType { get; set; }
    public FieldComparisonTypes ComparisonOperator { get; set; }
    public string[] Values { get; set; }
}

public class SearchConditions : ISearchCondition
{
    public LogicalOperators LogicalOperator { get; set; }
    public List<ISearchCondition> Conditions { get; } = new();
}

/// <summary>The conditions searched in one view.</summary>
public class IndexSearchQuery : ISearchCondition
{
    public string IndexName { get; set; }
    public List<ISearchCondition> Conditions { get; } = new();
}

public class SearchQuery
{
    public List<IndexSearchQuery> Conditions { get; } = new();
}

/// <summary>A search form row's field, its search settings and values.</summary>
public class SearchRowCriteria
{
    public ViewFieldInfo FieldInfo { get; set; }
    public FieldSearchSettings SearchSettings { get; set; }
    public bool AndSearch { get; set; }
    public string SearchValue1 { get; set; }
    public string SearchValue2 { get; set; }
    public string SearchValue3 { get; set; }
}
