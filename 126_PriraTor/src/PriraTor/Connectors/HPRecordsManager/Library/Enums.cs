/*
 * Option and result enums for the records manager client, covering search, filter, relationship
 * and field types.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library;

public enum LocationSelections {
  SelectAll,
  SelectFavourites
}

public enum LogicalOperators {
  And,
  Or
}

/// <summary>
/// Because RecordTypes has the same value as DocumentTypes, the two compare equal, and one switch
/// can't have case labels for both.
/// </summary>
public enum RecordTypeFilters {
  DocumentTypes,
  // The name the record type browse's switch gives the document types.
  RecordTypes = DocumentTypes,
  ContainerTypes
}

public enum RelationshipType {
  RedactionOf,
  RelatedTo
}

public enum SearchResultReturnType {
  First,
  Definitive,
  All
}

/// <summary>
/// The values are explicit, so an integer status of 1, 0 or -1 casts directly to Success, Cancel or
/// Error.
/// </summary>
public enum TrimActionResult {
  Cancel = 0,
  Success = 1,
  Error = -1
}

public enum UserFieldTypes {
  String,
  Number,
  Boolean,
  Date,
  DateTime,
  Decimal,
  Text,
  Currency,
  Object,
  BigNumber,
  Xml
}
