/*
 * Runs a first-run setup wizard whose pages are picked by a step counter. Each Next click advances
 * the counter and swaps in a data template: it checks the entered remote name at step 2, registers
 * a parent and runs a communication dialog at step 3, and shows spray-time inputs at step 4. End
 * at step 4 builds four spray settings from those inputs and sends them over USB. If that
 * succeeds, it hides the wizard and opens the settings dialog. End at any other step just clears
 * the StartInit setting and closes, and settings are saved whenever the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms.Integration;
using CommonUty;
using WaterSpCLRDLL;

namespace Sprinkler
{
    /// <summary>
    /// InitWizard.xaml の相互作用ロジック
    /// </summary>
    public partial class InitWizard : Window
    {
        #region メンバ変数
        /// <summary>
        /// Current wizard step: 0 after load (Key1 page), then 1 to 4 as Next is clicked.
        /// NextBtn_Click, EndBtn_Click and HelpBtn_Click all branch on it, and a rejected name at
        /// step 2 sets it back to 1.
        /// </summary>
        private Int32 count = 0;

        #region リモコン名の保持変数
        /// <summary>
        /// リモコン名の保持変数
        /// </summary>
        private String _remoteName;
        #endregion
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitWizard()
        {
            InitializeComponent();
        }
        #endregion

        #region オーバーライドメソッド
        #region ウィンドウクローズ時の処理
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Save runs after the base handler whether or not e.Cancel was set. This is what
            // persists the StartInit value that EndBtn_Click clears just before Close.
            base.OnClosing(e);
            Properties.Settings.Default.Save();
        }
        #endregion
        #endregion

        #region イベントハンドラ

        #region Window_Loaded
        /// <summary>
        /// ロード時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The wizard opens on the Key1 page with Help hidden; Help only becomes visible on the
            // error page or the final step.
            contentControl.ContentTemplate
                = DataTemplateLoader.Get(DataTemplateLoader.Keys.Key1);
            HelpBtn.Visibility = Visibility.Hidden;
        }
        #endregion

        #region NextBtn_Click
        /// <summary>
        /// 次へボタンクリック時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            // The counter moves first, then every click resets the panels to a default (Key2Grid
            // collapsed, name panel shown, spray panel hidden). Each case below turns on only what
            // its page needs.
            count++;
            DataTemplateLoader.Keys key = DataTemplateLoader.Keys.Key1;
            Key2Grid.Visibility = Visibility.Collapsed;
            SetNewRemoteName.Visibility = Visibility.Visible;
            SetSpringSetting.Visibility = Visibility.Hidden;
            // Maps the new count to a page. For example, from load count becomes 1 and the Key2
            // page appears with Key2Grid visible. A count above 4 matches no case and leaves key
            // at Key1.
            switch (count)
            {
                case 1:
                    key = DataTemplateLoader.Keys.Key2;
                    Key2Grid.Visibility = Visibility.Visible;
                    break;
                case 2:
                    _remoteName = remote_unit_name.Text;
                    MyAppData myAppData = new MyAppData();
                    // All three checks must pass to move on. Otherwise the Key2 page stays and
                    // count returns to 1, so the next click repeats this check with the edited
                    // name.
                    if (MySprinklerUty.IsNameValidate(_remoteName)
                        && MySprinklerUty.IsNameMaxLength(_remoteName)
                        && !myAppData.MyRemoteInfoCollection.IsOverMaxRegistCount())
                    {
                        key = DataTemplateLoader.Keys.Key3;
                    }
                    else
                    {
                        key = DataTemplateLoader.Keys.Key2;
                        Key2Grid.Visibility = Visibility.Visible;
                        count = 1;
                    }
                    break;
                case 3:
                    MyAppData ma = new MyAppData();
                    // A failed Add_Parent and a failed communication both end on Key4_Err with
                    // Help shown and Next hidden, so the user cannot get past step 3. Count stays
                    // 3, which HelpBtn_Click uses.
                    if (ma.MyParentInfoCollection.Add_Parent())
                    {
                        ComStateDlg csd = new ComStateDlg(null, _remoteName,
                            null, ComStateDlg.ComKindFunc.RegistRemoteID);
                        csd.ShowDialog();
                        if (csd.ThreadResult)
                        {
                            key = DataTemplateLoader.Keys.Key4_End;
                        }
                        else
                        {
                            key = DataTemplateLoader.Keys.Key4_Err;
                            HelpBtn.Visibility = Visibility.Visible;
                            NextBtn.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        key = DataTemplateLoader.Keys.Key4_Err;
                        HelpBtn.Visibility = Visibility.Visible;
                        NextBtn.Visibility = Visibility.Hidden;
                    }
                    break;
                // Final page: spray settings replace the name panel and Next is hidden, so the
                // wizard can only finish through EndBtn_Click.
                case 4:
                    key = DataTemplateLoader.Keys.Key5;
                    Key2Grid.Visibility = Visibility.Visible;
                    SetNewRemoteName.Visibility = Visibility.Hidden;
                    SetSpringSetting.Visibility = Visibility.Visible;
                    HelpBtn.Visibility = Visibility.Visible;
                    NextBtn.Visibility = Visibility.Hidden;
                    break;
                
            }
            // Guards against counts of 5 or more, where the switch left key at Key1 and the wizard
            // would otherwise jump back to the first page.
            if (count < 5)
            {
                contentControl.ContentTemplate
                    = DataTemplateLoader.Get(key);
            }
        }
        #endregion

        #region EndBtn_Click
        /// <summary>
        /// 終了ボタンクリック時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only step 4 sends the spray settings; at any other step End just closes.
            if (count == 4)
            {
                DataTemplateLoader.Keys key = DataTemplateLoader.Keys.Key1;
                // On success the wizard is hidden while SettingCnt runs modally, then closed. On
                // failure the Key5 page is restored and count kept at 4 so End can be pressed
                // again.
                if (SendDefSprSettings())
                {
                    Properties.Settings.Default.StartInit = false;
                    this.Visibility = Visibility.Hidden;
                    SettingCnt sc = new SettingCnt();
                    sc.ShowDialog();
                    Close();
                }
                else
                {
                    key = DataTemplateLoader.Keys.Key5;
                    Key2Grid.Visibility = Visibility.Visible;
                    SetNewRemoteName.Visibility = Visibility.Hidden;
                    SetSpringSetting.Visibility = Visibility.Visible;
                    count = 4;
                }
                contentControl.ContentTemplate
                    = DataTemplateLoader.Get(key);
            }
            else
            {
                // Leaving early still clears StartInit, and OnClosing saves it.
                Properties.Settings.Default.StartInit = false;
                Close();
            }
        }
        #endregion

        #region HelpBtn_Click
        /// <summary>
        /// ヘルプブートンクリック時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpBtn_Click(object sender, RoutedEventArgs e)
        {
            String helpURL;
            // Count 3 is the only step where the error page can be showing, so Help opens the q3
            // anchor there and the general FAQ page otherwise.
            if (count == 3)
            {
                helpURL = @"/html/030_faq/020_soft.html#q3";
            }
            else
            {
                helpURL = @"/html/030_faq/020_soft.html";
            }
            // Passes the Windows Forms control hosted in wfh along with the page path.
            MySprinklerUty.MyShowHelp(wfh.Child, helpURL);
        }
        #endregion
        #endregion

        #region プライベートメソッド
        #region 初期散水機散布パターンの登録
        /// <summary>
        /// 初期散水機散布パターンの登録
        /// </summary>
        private Boolean SendDefSprSettings()
        {
            // Stays false if the inputs fail to parse. In that case nothing is sent and the
            // warning below shows the message for err 0.
            Boolean retFlag = false;
            Int32 setIndx = 0;
            Int32 err = 0;
            RemoteTimeData remoteTimeData = new RemoteTimeData();
            AllFileDataBase allFileDataBase = AllFileDataBase.GetInstance();

            remoteTimeData.Name = _remoteName;
            // Creates MaxTimeSettingsCount empty slots before filling. The code below writes slots
            // 0 to 3, so this count must be at least 4.
            for (int i = 0; i < Define.MaxTimeSettingsCount; i++)
            {
                remoteTimeData.AllTimeData.Add(new TimeDataInfo());
            }

            List<OneSprSettingsData> infoList = RetDefSprSettingData();
            if (infoList != null)
            {
                foreach (OneSprSettingsData info in infoList)
                {
                    // Converts each default entry into the slot with the same index and marks that
                    // slot visible.
                    DetailSetDataHelper.RetAllTimeDataFromAllSprSettingsDataCollection(
                        info, remoteTimeData.AllTimeData[setIndx]);
                    remoteTimeData.AllTimeData[setIndx]._isVisiblity = true;

                    setIndx++;
                }

                // Slots 2 and 3, filled from the third and fourth default entries, are unchecked
                // after conversion. As a result, only the two entered times stay checked.
                remoteTimeData.AllTimeData[2].IsChecked = false;
                remoteTimeData.AllTimeData[3].IsChecked = false;

                // Uses the route stored under the remote name registered at step 3.
                RegistRouteInfo routInfo
                    = allFileDataBase.MyConnectList.GetRouteInfo(remoteTimeData.Name);

                ComFunc_USB comFunc = new ComFunc_USB();
                comFunc.SetRouteInfo(routInfo.GroupID, routInfo.ChannelID,
                        routInfo.HopLength, routInfo.DeviceRoute);

                // At most two send attempts, stopping at the first success. err keeps the code
                // from the last attempt for the warning.
                for (Int32 i = 0; i < 2; i++)
                {
                    retFlag
                        = comFunc.SetSprinklerInfo(remoteTimeData, ref err);
                    if (retFlag)
                    {
                        break;
                    }
                }
            }
            Define define = new Define();
            if (!retFlag)
            {
                MessageBox.Show(define.GetErr(err), "散水レコーダ for Windows",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return retFlag;
        }
        #endregion

        #region SetInputTime1
        /// <summary>
        /// 一回目の散水時間のセット
        /// </summary>
        /// <returns></returns>
        private OneSprSettingsData SetInputTime1()
        {
            OneSprSettingsData info = new OneSprSettingsData();
            UInt16 tmpVal;
            // Hour, minute and count must each parse as UInt16 (0 to 65535), so an empty field or
            // "-1" returns null. For example, "7", "30" and "5" give H=7, M=30, span 5, provided
            // IsErrorInputTime accepts 7:30.
            if (UInt16.TryParse(sprTime1_hour.Text, out tmpVal))
            {
                info.SprTime_H = tmpVal;
            }
            else
            {
                return null;
            }
            if (UInt16.TryParse(sprTime1_min.Text, out tmpVal))
            {
                info.SprTime_M = tmpVal;
            }
            else
            {
                return null;
            }
            if (UInt16.TryParse(sprTimeCount1.Text, out tmpVal))
            {
                info.SprTimeSpanSell = tmpVal;
            }
            else
            {
                return null;
            }
            if (MySprinklerUty.IsErrorInputTime(info.SprTime_H, info.SprTime_M))
            {
                return null;
            }
            return info;
        }
        #endregion

        #region SetInputTime2
        /// <summary>
        /// 二回目の散水時間のセット
        /// </summary>
        /// <returns></returns>
        private OneSprSettingsData SetInputTime2()
        {
            // Same rules as SetInputTime1, applied to the second set of text boxes.
            OneSprSettingsData info = new OneSprSettingsData();
            UInt16 tmpVal;
            if (UInt16.TryParse(sprTime2_hour.Text, out tmpVal))
            {
                info.SprTime_H = tmpVal;
            }
            else
            {
                return null;
            }
            if (UInt16.TryParse(sprTime2_min.Text, out tmpVal))
            {
                info.SprTime_M = tmpVal;
            }
            else
            {
                return null;
            }
            if (UInt16.TryParse(sprTimeCount2.Text, out tmpVal))
            {
                info.SprTimeSpanSell = tmpVal;
            }
            else
            {
                return null;
            }
            if (MySprinklerUty.IsErrorInputTime(info.SprTime_H, info.SprTime_M))
            {
                return null;
            }
            return info;
        }
        #endregion

        #region RetDefSprSettingData
        /// <summary>
        /// 散布計画デフォルト値リストの生成
        /// </summary>
        /// <returns></returns>
        private List<OneSprSettingsData> RetDefSprSettingData()
        {
            // Builds four entries numbered 1 to 4 that share delay 0, the remote name and judge
            // value 162. Entries 1 and 2 come from the inputs; 3 and 4 are fixed. If either input
            // is invalid the whole list is null and SendDefSprSettings sends nothing.
            List<OneSprSettingsData> listData = new List<OneSprSettingsData>();

            OneSprSettingsData sprSettingsData = SetInputTime1();
            if (sprSettingsData != null)
            {
                sprSettingsData.SprDataNum = 1;
                sprSettingsData.SprDelayTime = 0;
                sprSettingsData.SprRemoteName = _remoteName;
                sprSettingsData.SprRhJudgeData = 162;
                sprSettingsData.IsChecked = true;
                listData.Add(sprSettingsData);
            }
            else
            {
                return null;
            }

            sprSettingsData = SetInputTime2();
            if (sprSettingsData != null)
            {
                sprSettingsData.SprDataNum = 2;
                sprSettingsData.SprDelayTime = 0;
                sprSettingsData.SprRemoteName = _remoteName;
                sprSettingsData.SprRhJudgeData = 162;
                sprSettingsData.IsChecked = true;
                listData.Add(sprSettingsData);
            }
            else
            {
                return null;
            }

            // Entries 3 and 4 set no hour or minute here, only a span of 0.
            sprSettingsData = new OneSprSettingsData();
            sprSettingsData.SprDataNum = 3;
            sprSettingsData.SprDelayTime = 0;
            sprSettingsData.SprRemoteName = _remoteName;
            sprSettingsData.SprRhJudgeData = 162;
            sprSettingsData.SprTimeSpanSell = 0;
            sprSettingsData.IsChecked = true;
            listData.Add(sprSettingsData);

            sprSettingsData = new OneSprSettingsData();
            sprSettingsData.SprDataNum = 4;
            sprSettingsData.SprDelayTime = 0;
            sprSettingsData.SprRemoteName = _remoteName;
            sprSettingsData.SprRhJudgeData = 162;
            sprSettingsData.SprTimeSpanSell = 0;
            sprSettingsData.IsChecked = true;
            listData.Add(sprSettingsData);

            return listData;
        }
        #endregion
        #endregion
    }
}
