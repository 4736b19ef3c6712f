/*
 * Kinds of token the tokeniser emits and the parser dispatches on; Unknown is the zero value.
 */
namespace AlraVia.ContentServer.ExtendedData;

internal enum TokenTypes
{
    Unknown,
    StartAssocObject,
    StartRecordObject,
    EndObject,
    StartRecordArray,
    EndRecordArray,
    StartList,
    EndList,
    String,
    Number,
    QuestionMark,
    Equals,
    True,
    False,
    Comma,
    Date,
}
