/*
 * Narrows the value wrapper to unmanaged enum types and adds no members.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using System;

internal class JobEditorEnumWrapper<TEnum> : JobEditorValueWrapper<TEnum>
    where TEnum : unmanaged, Enum
{
}
