/*
 * Loads a WPF ResourceDictionary from an application pack resource once, in the static
 * constructor, and hands out data templates through Get. Get turns each enum value into its string
 * resource key, then looks that key up in the loaded dictionary.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

namespace Sprinkler
{
    public static class DataTemplateLoader
    {
        private const string uriPath = "pack://application:,,,/Resources/DataTemplateResources.xaml";
        private static readonly ResourceDictionary dictionary;

        public enum Keys{ Key1, Key2, Key3, Key4, Key4_End, Key4_Err, Key5, detail_settings, graph, regist, watering_settings}
        private static readonly Dictionary<Keys, string> keyMap;

        static DataTemplateLoader()
        {
            var uri = new System.Uri(uriPath);
            var res = System.Windows.Application.GetResourceStream(uri);
            var xaml = new XamlReader();
            // When the resource stream is null, or the loaded root is not a ResourceDictionary,
            // the dictionary field stays null.
            if (res != null)
                dictionary = xaml.LoadAsync(res.Stream) as ResourceDictionary;

            // Each string matches its enum name and must match a key in the loaded dictionary.
            keyMap      = new Dictionary<Keys, string>();
            keyMap[Keys.Key1]               = "Key1";
            keyMap[Keys.Key2]               = "Key2";
            keyMap[Keys.Key3]               = "Key3";
            keyMap[Keys.Key4]               = "Key4";
            keyMap[Keys.Key4_End]           = "Key4_End";
            keyMap[Keys.Key4_Err]           = "Key4_Err";
            keyMap[Keys.Key5]               = "Key5";
            keyMap[Keys.detail_settings]    = "detail_settings";
            keyMap[Keys.graph]              = "graph";
            keyMap[Keys.regist]             = "regist";
            keyMap[Keys.watering_settings]  = "watering_settings";

        }
        public static DataTemplate Get(Keys key)
        {
            // Returns null when the entry is missing or is not a DataTemplate.
            return dictionary[keyMap[key]] as DataTemplate;
        }
    }
}
