/*
 * Modal dialog that asks for a stop time for the named remote. On Yes it stores that time in
 * _sprTime as seconds, and the No button closes it with DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Net.NetworkInformation;
using Sprinkler;
using System.Windows.Threading;
using System.Drawing.Printing;
using Microsoft.Win32;
using System.Windows.Forms;
 

namespace Sprinkler
{
    public partial class SetSprinkerStopTimeWindows : System.Windows.Window
    {
        
        /// <summary>
        /// Holds seconds and is filled only by the Yes handler; it stays 0 if the dialog closes any
        /// other way.
        /// </summary>
        public  ushort _sprTime = 0;
        
        public SetSprinkerStopTimeWindows(string remoteName)
        {
            InitializeComponent();
            // Bindings resolve against this window's own properties.
            this.DataContext = this;
            NoButton.Click += (sender, e) => { this.DialogResult = false; };
            TargetValue = 10;
            remoteNameLabel.Content = "< "+ remoteName +" >";
        }

        public int TargetValue { get; set; }

        //***********************
        private void MyYesButton_Click(object sender, RoutedEventArgs e)
        {

            // TimeText is read as minutes and multiplied by 60, so 10 gives 600. Convert.ToUInt16
            // throws on text that is not a whole number from 0 to 65535.
            _sprTime = (ushort)((Convert.ToUInt16(TimeText.Text)) * 60);
            
            this.DialogResult = true;
        }

       
        #region - エラーが発生したときのイベント ValidationErrorEvent -

        /// <summary>
        /// 時間入力のTextBoxのエラーが出た時
        /// </summary>
        private void TextBox_Error(object sender, System.Windows.Controls.ValidationErrorEventArgs e)
        {
            // Actionに Added か Removed が入っている
            // ValidationErrorEvent はエラー発生時と、エラー解除時の両方の時に呼ばれるため
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // エラー発生時にボタンを利用不可にする
                YesButton.IsEnabled = false;
            }
            else
            {
                // エラー解除時にボタンを利用可能にする
                YesButton.IsEnabled = true;
            }
        }
        #endregion - エラーが発生したときのイベント ValidationErrorEvent -

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            MySprinklerUty.MyShowHelp(wfh.Child, "/html/020_operation_list/020_settings/020_watering_now.html");
        }
    }
}
