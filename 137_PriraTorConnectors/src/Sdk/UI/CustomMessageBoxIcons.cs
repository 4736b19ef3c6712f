namespace PriraTor.Connectors.Sdk.UI;

public enum CustomMessageBoxIcons
{
  /// <summary>
  /// The other values are the stock message box icon flags, so they can be passed straight through.
  /// </summary>
  DefaultIcon = -1, // Use default (it will automatically determine between warning and error)
  CriticalIcon = 0x10, // A stop-sign icon appears in the message box.
  QuestionIcon = 0x20, // A question-mark icon appears in the message box. 
  ExclamationIcon = 0x30, // An exclamation-point icon appears in the message box.
  InformationIcon = 0x40 // An icon consisting of a lower-case letter i in a circle appears in the message box.
}
