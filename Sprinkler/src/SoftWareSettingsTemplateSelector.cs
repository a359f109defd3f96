/*
 * Chooses the WPF template for each software-settings row. An item with no LabelText property gets
 * null, and one with non-empty text gets the "DataColumn" resource. Every other item gets the
 * checkbox template whose key the shared DetailSettingsDataCollection returns for its Id.
 * Templates are looked up with FindResource from the container, which must be a FrameworkElement.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;

using Sprinkler.Properties;
using System.Xml.Serialization;

namespace Sprinkler
{
    public class SoftWareSettingsTemplateSelector : DataTemplateSelector
    {
        public List<DataTemplate> Templates
        {
            get { return templates; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
        PropertyInfo labelInfo = item.GetType().GetProperty("LabelText");
        if (labelInfo == null)
          return null;

        string label = GetText(labelInfo, item);
        FrameworkElement elem = container as FrameworkElement;
        if (!String.IsNullOrEmpty(label))
          return elem.FindResource("DataColumn") as DataTemplate;

            //DispCheck項目のチェックボックスにいろいろな[Id]つける

        DetailSettingsData settingsData = item as DetailSettingsData;
        DetailSettingsDataCollection detailSettingsDataCollection = DetailSettingsDataCollection.GetInstance();

        return elem.FindResource(detailSettingsDataCollection.RetCheckBoxDataTemplateKey(settingsData)) as DataTemplate;
        }

        static string GetText(PropertyInfo info, object instance)
        {
            object val = info.GetValue(instance, null);
            // A non-string value, including null, counts as empty text, so the row falls through
            // to the checkbox template.
            if (!(val is string))
                return String.Empty;
            return (string)val;
        }

        readonly List<DataTemplate> templates = new List<DataTemplate>();
    }
}
