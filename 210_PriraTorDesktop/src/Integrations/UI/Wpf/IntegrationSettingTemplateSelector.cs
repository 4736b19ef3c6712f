/*
 * Chooses the data template for each integration setting row from the setting's editor kind,
 * looking the template up by resource key from the container element. It returns null when the
 * container is not a FrameworkElement, the item is not an IntegrationSettingViewModel, or the
 * editor value has no case. A key missing from the visible resources makes FindResource throw
 * rather than return null.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using System.Windows;
using System.Windows.Controls;

namespace PriraTor.Desktop.Integrations.UI.Wpf
{
    internal class IntegrationSettingTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches from this element upward through its resource scopes, so the
            // keyed templates must be visible from where the row is placed.
            if (container is FrameworkElement element)
            {
                if (item is IntegrationSettingViewModel view_model)
                {
                    switch (view_model.SettingEditor)
                    {
                        case PropertyEditors.Button:
                            return element.FindResource("ButtonPropertyTemplate") as DataTemplate;

                        case PropertyEditors.CheckBox:
                            return element.FindResource("CheckBoxPropertyTemplate") as DataTemplate;

                        case PropertyEditors.ComboBox:
                            return element.FindResource("ComboBoxPropertyTemplate") as DataTemplate;

                        case PropertyEditors.Password:
                            return element.FindResource("PasswordPropertyTemplate") as DataTemplate;

                        case PropertyEditors.TextBox:
                            return element.FindResource("TextBoxPropertyTemplate") as DataTemplate;

                        // This resource key does not follow the enum name ("TextWithBrowseButton"
                        // rather than "TextBoxWithBrowseButton"), so renaming the XAML resource
                        // must keep the two in step.
                        case PropertyEditors.TextBoxWithBrowseButton:
                            return element.FindResource("TextWithBrowseButtonPropertyTemplate") as DataTemplate;

                        // An editor of None is an error here rather than a null template, so every
                        // displayed setting needs a concrete editor.
                        case PropertyEditors.None:
                            throw new Exception($"Not data template exists for property editor {view_model.SettingEditor}");
                    }
                }
            }

            return null;
        }
    }
}
