namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// NoneObjectType is 0 and the default when unset.
    /// </summary>
    public enum UploadFieldObjectTypes
    {
        NoneObjectType,
        FieldObjectType,
        FieldSetObjectType,

        // Names used by callers in other files; an alias only where the name says the same member.
        Field = FieldObjectType,
        FieldSet = FieldSetObjectType,
        Group = 3,
        // Names Core (110) uses; new members.
        Array = 4,
        Document = 5,
        Invalid = 6,
        Root = 7,
        Simple = 8,
        TargetField = 9,
        // Names Core (110) uses; new members.
        String = 12,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ObjectSet = 13,
        Set = FieldSetObjectType,
        alphanumeric = 14,
        group = 15,
    }
}
