/*
 * A help window whose content template is chosen by the key it is constructed with. Closing it
 * through the button with the checkbox ticked sets to false the OnePoint setting that matches that
 * key.
 */
#region using句
using System.Windows;
using System.Windows.Controls;
using CommonUty;
using Sprinkler.Properties;
#endregion

namespace Sprinkler
{
    /// <summary>
    /// ヘルプビュー
    /// </summary>
    public partial class OnePointHelp : Window
    {
        /// <summary>
        /// Selects both the template shown and the setting that closing can change.
        /// </summary>
        private DataTemplateLoader.Keys _key;

        public OnePointHelp(DataTemplateLoader.Keys key)
        {
            InitializeComponent();
            _key = key;
        }

        /// <summary>
        /// Loadedイベントハンドラ
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The template is assigned once the window has loaded, using the key stored by the
            // constructor.
            this.contentControl.ContentTemplate = DataTemplateLoader.Get(_key);
        }

        /// <summary>
        /// Closeボタンクリックイベント
        /// </summary>
        private void CloseBtnClick(object sender, RoutedEventArgs e)
        {
            // Keys other than the four listed close the window without touching any setting.
            switch (_key)
            {
                case DataTemplateLoader.Keys.watering_settings:
        	        // IsChecked is a nullable bool, and == true is false both when the box is
        	        // unchecked and when it is indeterminate, so only a ticked box clears the
        	        // flag.
        	        if(this.checkBox1.IsChecked == true && this.checkBox1.IsChecked != null)
                    {
                        Settings.Default.OnePoint_watering_settings = false;
        	        }
                    break;
                case DataTemplateLoader.Keys.regist:
        	        if(this.checkBox1.IsChecked == true && this.checkBox1.IsChecked != null)
                    {
                        Settings.Default.OnePoint_regist = false;
        	        }
                    break;
                case DataTemplateLoader.Keys.graph:
        	        if(this.checkBox1.IsChecked == true && this.checkBox1.IsChecked != null)
                    {
                        Settings.Default.OnePoint_graph = false;
        	        }
                    break;
                case DataTemplateLoader.Keys.detail_settings:
        	        if(this.checkBox1.IsChecked == true && this.checkBox1.IsChecked != null)
                    {
                        Settings.Default.OnePoint_detail_settings = false;
        	        }
                    break;
            }
            this.Close();
        }
    }
}
