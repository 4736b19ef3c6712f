/*
 * Message box icon choices. DefaultIcon is -1, and the others carry fixed hexadecimal values.
 */
using System.Windows;

namespace PriraTor.Connectors.Sdk.UI
{
  public enum CustomMessageBoxIcons
  {
    DefaultIcon = -1,
    CriticalIcon = 0x00000010,
    QuestionIcon = 0x00000020,
    ExclamationIcon = 0x00000030,
    InformationIcon = 0x00000040,
  }
}
