/*
 * Holds the property id strings used for document fields, each carrying the cmis: prefix. Callers
 * use these constants instead of writing the strings out, so changing an id here updates every
 * use.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;

static class DocumentProperties
{
    internal const string Author = "cmis:author";
    internal const string ClassId = "cmis:classId";
    /// <summary>
    /// Same string as NoteTemplatePropertyIds.Description and
    /// QuickAddProfilePropertyIds.Description.
    /// </summary>
    internal const string Description = "cmis:description";
    internal const string DocumentDate = "cmis:documentDate";
    internal const string DocumentId = "cmis:documentId";
    internal const string DocumentSetId = "cmis:documentSetId";
    /// <summary>
    /// The id string is documentReceivedAt, not receivedDate, so search for that text when tracing
    /// this field.
    /// </summary>
    internal const string ReceivedDate = "cmis:documentReceivedAt";
    internal const string ExternalReference = "cmis:externalReference";
    internal const string InternalReference = "cmis:internalReference";
    internal const string Precis = "cmis:precis";
    internal const string Registered = "cmis:registered";
    internal const string RevisionDate1 = "cmis:revisionDate1";
    internal const string RevisionDate2 = "cmis:revisionDate2";
    internal const string RevisionLong1 = "cmis:revisionLong1";
    internal const string RevisionLong2 = "cmis:revisionLong2";
    internal const string RevisiontText1 = "cmis:revisionText1";
    internal const string RevisiontText2 = "cmis:revisionText2";
    internal const string RevisiontText3 = "cmis:revisionText3";
    internal const string RevisiontText4 = "cmis:revisionText4";
    internal const string CallSiteNo = "cmis:callSiteNo";
    internal const string CallTypeNo = "cmis:callTypeNo";
    internal const string ResponsibleEcmUserId = "cmis:responsibleEcmUserId";
    internal const string TypeIdDescription = "cmis:typeIdDescription";
    internal const string LockedSeq = "cmis:lockedSeq";
    internal const string QapId = "cmis:qapId";
}
