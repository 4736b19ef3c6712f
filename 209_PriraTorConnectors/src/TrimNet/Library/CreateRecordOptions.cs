/*
 * Settings for creating a record: record type, default title and container, field inheritance,
 * parent record link and relationship, notes and flags. The class only stores values and applies
 * no defaults or checks.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public class CreateRecordOptions
    {
        public string RecordType { get; set; }

        public string DefaultTitle { get; set; }

        public string DefaultContainer { get; set; }

        public string InField { get; set; }

        public string UseValue { get; set; }

        public string InheritSDFValues { get; set; }

        public string InheritUDFValues { get; set; }

        public long ParentRecordUri { get; set; }

        public RelationshipType ParentRelationship { get; set; }

        public string NotesText { get; set; }

        public bool MakeRecord { get; set; }

        public bool DefaultTitleToFileName { get; set; }
    }
}
