using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Sprinkler;

namespace Sprinkler
{
    /// <summary>
    /// DetailSettings.xaml の相互作用ロジック
    /// </summary>
    public partial class DetailSettings : Window
    {
        private MyAppData myApp = new MyAppData();

        private AllSprSettingsDataCollection __allSpr = new AllSprSettingsDataCollection();

        private bool _validData = true;
        private int _errorCount = 0;

        private bool _validData_SoftWare = true;
        private int _errorCount_SoftWare = 0;

        public DetailSettings()
        {
            if (myApp.IsInDesignMode()) return;
            InitializeComponent();
            RemoteListBox.DataContext = Application.Current.Resources["RemoteInfo001"] as RemoteInfoCollection;
        }

        protected override void OnInitialized(EventArgs e)
        {
            this.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.GridViewColumnHeaderClickHandler));
            base.OnInitialized(e);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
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

        private void ItemsControl_ValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // A new validation error occured
                _errorCount++;
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                // A validation error was fixed
                _errorCount--;
            }
            // Valid only once every field's error is fixed.
            _validData = (_errorCount == 0);

            SendBtn.IsEnabled = _validData;
        }

        private void ItemsControl_ValidationError_Software(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                // A new validation error occured
                _errorCount_SoftWare++;
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                // A validation error was fixed
                _errorCount_SoftWare--;
            }
            // Valid only once every field's error is fixed.
            _validData_SoftWare = (_errorCount_SoftWare == 0);

            SoftApplyBtn.IsEnabled = _validData_SoftWare;
        }

        private void TextBox_Error(object sender, ValidationErrorEventArgs e)
        {
            SendBtn.IsEnabled = false;
        }

        private void TextBox_Error_Software(object sender, ValidationErrorEventArgs e)
        {
            SoftApplyBtn.IsEnabled = false;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
#if !DEBUG
            if (Properties.Settings.Default.OnePoint_detail_settings)
            {
                var helpWindow = new OnePointHelp(DataTemplateLoader.Keys.detail_settings);
                helpWindow.ShowDialog();
            }
#endif
            DispSetTimeButton(false);
            RemoteListBox.SelectedIndex = 0;
            SprSettings_Load(RemoteListBox.SelectedItem.ToString());
        }

        private void AllOKBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SoftApplyBtn_Click(object sender, RoutedEventArgs e)
        {
            //ダウンロード詳細設定処理
            DetailSettingsDataCollection detailSettDat = DetailSettingsDataCollection.GetInstance();
            DetailSettingsData getData;

            getData = Softwarelistview.Items[detailSettDat.RetDownloadIntervalID()] as DetailSettingsData;
            if (detailSettDat.SetDownloadInterval(getData.Data) == false) return;

            getData = Softwarelistview.Items[detailSettDat.GraphDispIntervalID()] as DetailSettingsData;
            if (detailSettDat.SetGraphDispInterval(getData.Data) == false) return;

            getData = Softwarelistview.Items[detailSettDat.OneSettingsDisplayHeightID()] as DetailSettingsData;
            if (detailSettDat.SetOneSettingsDisplayHeight(getData.Data) == false) return;

            getData = Softwarelistview.Items[detailSettDat.DispRegistWizardID()] as DetailSettingsData;
            detailSettDat.SetDispRegistWizard(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.MainDispListID()] as DetailSettingsData;
            detailSettDat.SetMainDispList(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.MainDispRhStringID()] as DetailSettingsData;
            detailSettDat.SetMainDispRhString(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.HelpMainDispID()] as DetailSettingsData;
            detailSettDat.SetHelpMainDisp(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.HelpGraphDispID()] as DetailSettingsData;
            detailSettDat.SetHelpGraphDisp(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.HelpRegistDispID()] as DetailSettingsData;
            detailSettDat.SetHelpRegistDisp(getData.DispCheck);

            getData = Softwarelistview.Items[detailSettDat.HelpDetailDispID()] as DetailSettingsData;
            detailSettDat.SetHelpDetailDisp(getData.DispCheck);

            MessageBox.Show("変更が適用されました。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void RemoteListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.OriginalSource != null)
            {
                Object selectdObj = (e.OriginalSource as ListBox).SelectedItem;
                if(selectdObj != null)
                {
                    SprSettings_Load((selectdObj as RemoteData).Name);
                }
            }
        }

        private void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            const string disp = "水やり";
            const string time = "水やり設定";

            if (header == null) return;

            if (header.Column.Header.ToString() == disp)
            {
                int nextFlag = 1;
                if (__allSpr.SortDispFlag == 1) nextFlag = 2;
                __allSpr.SortDispCheckData(nextFlag);
                Sprlistview.Items.Refresh();
            }
            else if(header.Column.Header.ToString() == time)
            {
                int nextFlag = 1;
                if (__allSpr.SortFlag == 1) nextFlag = 2;
                __allSpr.SortTimeData(nextFlag);
                Sprlistview.Items.Refresh();
            }
        }

        private void SetClockBtn_Click(object sender, RoutedEventArgs e)
        {
            if (RegistInfoView.SelectedItems != null)
            {
                if (MessageBoxResult.Yes ==
                    MessageBox.Show("選択されている子機にパソコンの時刻を再設定します。\r\n" +
                                          "パソコンの時間を確認をしてください。\n\n" +
                                          "注意 ！！\n時刻を設定すると以前受信した記録データと時刻がずれる\n" +
                                          "場合があります。\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                {
                    var afd = AllFileDataBase.GetInstance();
                    foreach (OneRegistInfo selectItem in RegistInfoView.SelectedItems)
                    {
                        var remTimeDat = afd.GetOneRemoteTimeDataFileInfo(selectItem.Name);
                        ComStateDlg setClockDlg = new ComStateDlg(remTimeDat, ComStateDlg.ComKindFunc.SetTimeID);
                        setClockDlg.ShowDialog();

                        break;
                    }
                }
            }
        }

        private void DelButton_Click(object sender, RoutedEventArgs e)
        {
            MyAppData myApp = new MyAppData();
            if (RegistInfoView.SelectedItems != null && RegistInfoView.SelectedItems.Count > 0)
            {
                OneRegistInfo selectItem = RegistInfoView.SelectedItems[0] as OneRegistInfo;
                if(selectItem != null)
                {
                    AllRegistInfoCollection selectList = RegistInfoView.DataContext as AllRegistInfoCollection;
                    if (selectItem.Name == "親機" && myApp.MyParentInfoCollection.IsCheckParent(selectItem.Data.SerialID))
                    {
                        if (MessageBoxResult.Yes ==
                            MessageBox.Show("親機を削除するとこのシステム全ての通信ができなくなります。\n" +
                                            "再度、登録済みの子機と通信をするためには\n削除後に新しい親機を" +
                                            "パソコンに接続してください。" +
                                            "\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                        {
                            myApp.MyParentInfoCollection.Del_Parent(selectItem.Data.SerialID);
                            selectList.InitAllRegistInfoCollection();
                        }
                    }
                    else if(MessageBoxResult.Yes ==
                            MessageBox.Show("この子機のデータはシステムから完全に削除されます。" +
                                            "\n\n注意！！\n記録データを保存する必要がある場合には削除する前に" +
                                            "\n水やりグラフで必要なデータを保存してください。" +
                                            "\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                    {
                        AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();
                        if (myApp.MyRemoteInfoCollection.IsCheckRemote(selectItem.Name))
                        {
                            allFileDataBase.MyConnectList.Remove_Remote(selectItem.Name);
                            myApp.MyRemoteInfoCollection.Del_Remote(selectItem.Name);
                        }
                        else if(myApp.MyRepeaterInfoCollection.GetRepeaterAddrID(selectItem.Name) != 255)
                        {
                            allFileDataBase.MyConnectList.Remove_AllRepeater(selectItem.Name);
                            myApp.MyRepeaterInfoCollection.Del_Repeater(selectItem.Name);
                        }
                        selectList.InitAllRegistInfoCollection();

                        //ファイルに保存されているデータをリセットする
                        allFileDataBase.ResetAllFileDataBase();
                    }
                }
            }
        }

        private void RegistInfoView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool enable = false;
            if ((sender as ListView).SelectedIndex >= 0)
            {
                OneRegistInfo oneRegst = e.AddedItems[0] as OneRegistInfo;
                if (oneRegst != null)
                {
                    MyAppData myApp = new MyAppData();
                    if (myApp.MyRemoteInfoCollection.IsCheckRemote(oneRegst.Name) == true)
                    {
                        enable = true;
                    }
                }
                DispSetTimeButton(enable);
            }
        }


        private void SendBtn_Click(object sender, RoutedEventArgs e)
        {
            RemoteTimeData temp = SetSprSendData();
            if (temp != null)
            {
                bool isSendOK = false;
                foreach (TimeDataInfo tempTime in temp.AllTimeData)
                {
                    if(tempTime._isVisiblity && tempTime.IsChecked)
                    {
                        isSendOK = true;
                        break;
                    }
                }
                if (!isSendOK)
                {
                    if (MessageBoxResult.Yes ==
                        MessageBox.Show("水やり予定時間を全て削除します。" +
                                        "\n\nよろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Warning))
                    {
                        isSendOK = true;
                    }
                }
                if (isSendOK)
                {
                    ComStateDlg setSprDlg = new ComStateDlg(temp, this, ComStateDlg.ComKindFunc.SetSprID);
                    setSprDlg.ShowDialog();
                }
            }
        }

        private void SetCountBtn_Click(object sender, RoutedEventArgs e)
        {
            SetSprCountDlg setSprCo = new SetSprCountDlg(__allSpr);
            setSprCo.Owner = this;
            setSprCo.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            setSprCo.RemoteName.Content = RemoteListBox.SelectedItem.ToString();
            setSprCo.ShowDialog();
            Sprlistview.DataContext = __allSpr;
        }

        private void VersionInfo_Click(object sender, RoutedEventArgs e)
        {
            VersionInfo ver = new VersionInfo();
            ver.ShowDialog();
        }

        private void AllHelpBtn_Click(object sender, RoutedEventArgs e)
        {
            MySprinklerUty.MyShowHelp(wfh.Child, "/html/020_operation_list/040_detail_settings/index.html");
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                MySprinklerUty.MyShowHelp(wfh.Child);
            }
        }

        private void DispSetTimeButton(bool disp)
        {
            SetTimeButton.IsEnabled = disp;
        }
        private void SprSettings_Load(string name)
        {
            if (name == "")
            {
                if(RemoteListBox.Items.Count > 0)
                {
                    name = RemoteListBox.Items[0].ToString();
                }
            }
            if (name != "")
            {
                __allSpr.CreateCollection(name, true);
                if (__allSpr != null)
                {
                    Sprlistview.DataContext = __allSpr;
                }
            }
        }

        private RemoteTimeData SetSprSendData()
        {
            var afd = AllFileDataBase.GetInstance();

            // 選択された子機の情報を設定する
            RemoteTimeData setCntTemp = afd.GetOneRemoteTimeDataFileInfo(RemoteListBox.SelectedItem.ToString());
            int createSettCont = 0;

            foreach (OneSprSettingsData wd in (Sprlistview.DataContext as AllSprSettingsDataCollection))
            {
                // タイマーに記入した値が設定できる範囲内か確認する
                if (MySprinklerUty.IsErrorInputTime(wd.SprTime_H, wd.SprTime_M))
                {
                    MessageBox.Show("入力値に誤りがあります。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }

                if (MySprinklerUty.IsOverSprJudgeTimeLimit(wd.SprRhJudgeData))
                {
                    MessageBox.Show("水分判定量は0～10.0以内に設定してください。", "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }

                // 値を格納する
                DetailSetDataHelper.RetAllTimeDataFromAllSprSettingsDataCollection(
                    wd, setCntTemp.AllTimeData[createSettCont]);
                setCntTemp.AllTimeData[createSettCont]._isVisiblity = true;

                createSettCont++;
            }
            return setCntTemp;
        }
    }
    public static class DetailSetDataHelper
    {
        public static TimeDataInfo RetAllTimeDataFromAllSprSettingsDataCollection(OneSprSettingsData d)
        {
            TimeDataInfo retItem = new TimeDataInfo();
            retItem.TimeInfo = (ushort)(d.SprTime_H * 360 + d.SprTime_M * 6);
            retItem.SprTimeCount = (ushort)(d.SprTimeSpanSell * 60);
            retItem.HumidityData = d.SprRhJudgeData;
            retItem.SprDelayTime = (ushort)(d.SprDelayTime * 6);
            retItem.IsChecked = (bool)d.IsChecked;
            return retItem;
        }
        public static void RetAllTimeDataFromAllSprSettingsDataCollection(OneSprSettingsData d, TimeDataInfo tmInfo)
        {
            tmInfo.TimeInfo = (ushort)(d.SprTime_H * 360 + d.SprTime_M * 6);
            tmInfo.SprTimeCount = (ushort)(d.SprTimeSpanSell * 60);
            tmInfo.HumidityData = d.SprRhJudgeData;
            tmInfo.SprDelayTime = (ushort)(d.SprDelayTime * 6);
            tmInfo.IsChecked = (bool)d.IsChecked;
        }
    }
}
