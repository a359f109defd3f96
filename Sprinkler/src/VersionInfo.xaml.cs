using System;
using System.Windows;
using System.Windows.Controls;

namespace Sprinkler
{
    /// <summary>
    /// VersionInfo.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionInfo : Window
    {
        public VersionInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Labels get their text only on Loaded, so they stay empty until the window first appears.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The version text is fixed here, not read from the assembly.
            verInfo.Content = "散水レコーダ for Windows Version 1.09";
            copyright.Content = "Copyright(C) Northwind Systems. All rights reserved.";
            copyright2.Content = "";
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
