namespace Ez.Common { internal static class Namespace { } }
namespace TRIM.SDK
{
    public class Database { }
    public class Record { }
    public class Location { }
    public class RecordType { }
    public class TrimMainObjectSearch { }
    public class RecordRelationshipType { }
    public class ContactType { }
    public class ActionDef { }
    public class Workflow { }
    public class TrimObject { }
    public class RenditionType { }
    public class RecordTypeFilter { }
    public class PropertyDef { }
    public class InputDocument { }
    public class Gender { }
    public class BaseObjectTypes { }
    public class AddressTypes { }
    public class FieldDefinition { }
    public class Classification { }
    public class RecordBehaviour { }
    public class WorkflowTemplate { }
    public class SecurityLevel { }
    public class SecurityCaveat { }
    public class Schedule { }
    public class SavedSearch { }
    public class RecordAccess { }
    public class LookupSet { }
    public class LocationAddress { }
    public class ClientAuthenticationMechanism { }
    public class AccessControlSettings { }
}
