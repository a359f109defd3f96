/*
 * Shows which schedule entries will be sent to a unit before they go out. The constructor fills a
 * list box from the unit's time data, taking only checked rows within the stored settings count.
 * OK closes the dialog with a true result. Window setup and closing each hand the window to a new
 * Win32API object.
 */
using System;
using System.Windows;

namespace Sprinkler
{
    /// <summary>
    /// 子機へ水やり設定を送信する前の確認画面。送信する内容を表示し、OKで送信する。
    /// </summary>
    public partial class SetSprinklerSettingWindow : Window
    {
        public SetSprinklerSettingWindow(RemoteTimeData remoteTimeData)
        {
            InitializeComponent();
            // TestLauncher opens it with null: nothing to list.
            if (remoteTimeData == null)
                return;

            remoteNameLabel.Content = "< " + remoteTimeData.Name + " >";

            // ComFunc_USB.SetSprinklerInfo と同じ条件(設定数以内でチェックされた行)のものを表示する
            AllFileDataBase afd = AllFileDataBase.GetInstance();
            int allSettingCount = afd.RetAllTimeSettingsCount(remoteTimeData.Name);
            // Both bounds are needed: a stored settings count larger than the list would otherwise
            // index past its end.
            for (int i = 0; i < allSettingCount && i < remoteTimeData.AllTimeData.Count; i++)
            {
                TimeDataInfo data = remoteTimeData.AllTimeData[i];
                if (data.IsChecked)
                {
                    // TimeInfo counts 10-second steps, so /360 is the hour and %360/6 the minute;
                    // SprTimeCount is seconds, shown as whole minutes after truncating. For
                    // example, TimeInfo 3750 gives 10 and 150/6 = 25, shown as "10:25", and
                    // SprTimeCount 150 shows as 2 minutes.
                    SendListBox.Items.Add(string.Format("{0,2}:{1:d2}　水やり時間 {2}分　水分判定 {3:0.0}",
                        data.TimeInfo / 360, (data.TimeInfo % 360) / 6, data.SprTimeCount / 60, data.HumidityData));
                }
            }
            if (SendListBox.Items.Count == 0)
            {
                // This placeholder row appears when no row in range is checked, so the list is
                // never blank.
                SendListBox.Items.Add("水やり予定時間はありません。");
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Any exception from the Win32API setup is caught, so the dialog still opens.
            try
            {
                Win32API w32ApiExec = new Win32API(this);
                w32ApiExec.SourceInitialized();
            }
            catch (Exception err)
            {
                err.ToString();
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            Win32API w32ApiExec = new Win32API(this);
            w32ApiExec.Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, and ShowDialog then
            // returns true to the caller.
            this.DialogResult = true;
        }
    }
}
