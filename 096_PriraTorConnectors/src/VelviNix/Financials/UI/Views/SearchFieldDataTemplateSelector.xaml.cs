/*
 * Chooses the data template for a search-field view model from its InputType, looking the template
 * up by resource key from the container. Any other item, an unhandled input type, or a container
 * that is not a FrameworkElement falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using PriraTor.Connectors.VelviNix.Financials.UI.ViewModels;

namespace PriraTor.Connectors.VelviNix.Financials.UI.Views;

public class SearchFieldDataTemplateSelector : DataTemplateSelector
{
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is SearchFieldViewModel searchField)
        {
            // Determine the appropriate template based on the field type
            string templateKey = null;

            // Input types other than Text and ComboBox leave templateKey null and so reach the
            // base selector.
            switch (searchField.InputType)
            {
                case SearchFieldInputTypes.Text:
                    templateKey = "SearchFieldTextBoxTemplate";
                    break;
                case SearchFieldInputTypes.ComboBox:
                    templateKey = "SearchFieldComboBoxTemplate";
                    break;
            }

            // Always return a template when templateKey is found
            if (!string.IsNullOrEmpty(templateKey) && container is FrameworkElement element)
            {
                // FindResource throws if the key is found neither in the element's tree nor in
                // application resources. The as cast yields null if the resource is not a
                // DataTemplate.
                return element.FindResource(templateKey) as DataTemplate;
            }
        }

        return base.SelectTemplate(item, container);
    }
}
