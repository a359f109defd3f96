/*
 * Dialog that lets the user pick how many time-setting rows a remote shows. It fills a combo box
 * with the allowed counts, preselects the current visible count from AllFileDataBase, and on OK
 * updates the cached schedule's visibility flags, saves it and rebuilds the caller's settings
 * collection.
 */
using System.Windows;

namespace Sprinkler
{
    /// <summary>
    /// 子機の水やり設定数(時刻設定の行数)を変更するダイアログ
    /// </summary>
    public partial class SetSprCountDlg : Window
    {
        /// <summary>
        /// The collection passed in by the caller; its Name selects the remote and it is rebuilt
        /// after a change.
        /// </summary>
        private AllSprSettingsDataCollection _allSpr;

        public SetSprCountDlg(AllSprSettingsDataCollection allSpr)
        {
            InitializeComponent();
            _allSpr = allSpr;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Offers counts from 1 up to MaxTimeSettingsCount as boxed ints.
            for (int i = 1; i <= Define.MaxTimeSettingsCount; i++)
            {
                CountComboBox.Items.Add(i);
            }
            // The boxed int is matched by value; a current count of 0 matches no item, which
            // leaves nothing selected.
            CountComboBox.SelectedItem = AllFileDataBase.GetInstance().RetAllTimeSettingsCount(_allSpr.Name);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            if (CountComboBox.SelectedItem == null)
                return;
            int count = (int)CountComboBox.SelectedItem;

            // 設定数までの行を表示、それ以降を非表示にし、足りない行は追加する
            RemoteTimeData remoteTimeData = AllFileDataBase.GetInstance().GetOneRemoteTimeDataFileInfo(_allSpr.Name);
            // Runs to the larger of the chosen count and the current row count. For example, count
            // 3 with 5 rows shows rows 0 to 2 and hides rows 3 and 4; count 7 with 5 rows adds 2
            // rows and shows all 7.
            for (int i = 0; i < count || i < remoteTimeData.AllTimeData.Count; i++)
            {
                if (i >= remoteTimeData.AllTimeData.Count)
                {
                    remoteTimeData.AllTimeData.Add(new TimeDataInfo());
                }
                remoteTimeData.AllTimeData[i]._isVisiblity = (i < count);
            }
            // 非表示の行を除いてReserveTimeInfo.xmlに保存する
            remoteTimeData.SetTimeInfo();

            // 詳細設定画面の一覧を作り直す
            _allSpr.CreateCollection(_allSpr.Name, true);
            // Setting DialogResult closes the window and reports true to ShowDialog.
            this.DialogResult = true;
        }
    }
}
