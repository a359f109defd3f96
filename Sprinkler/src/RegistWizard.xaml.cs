/*
 * Runs a registration wizard window for remote units and repeaters. Window_Loaded builds a
 * MyAppData and runs the parent check; from its result, and from whether any remote and any
 * repeater exist, it sets nextFlag to 1, 10 or 2 with a message, or leaves it at 0. Each Next
 * click acts on that flag: 1 adds a parent and 10 calls InitParent, both then opening the
 * NewRemote dialog, while 2 opens the NewRepeater dialog. The start checkbox shows the inverted
 * StartWizard setting, which Stop writes back and closing saves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Sprinkler.Properties;

namespace Sprinkler
{
    /// <summary>
    /// RegistWizard.xaml の相互作用ロジック
    /// </summary>
    public partial class RegistWizard : Window
    {
        /// <summary>
        /// Created in Window_Loaded; the checks and the Next handler read it, so Loaded must have
        /// run first.
        /// </summary>
        private MyAppData myApp;
        /// <summary>
        /// Step chosen by Window_Loaded: 1, 2 or 10; left at 0, a Next click does nothing.
        /// </summary>
        private int nextFlag;
        /// <summary>
        /// Name returned by the last NewRemote dialog, empty if it was cancelled; null until one
        /// has run, and handed to the repeater dialog.
        /// </summary>
        private string _remoteName;
        private string _repeaterName;

        public RegistWizard()
        {
            InitializeComponent();
        }

        //画面表示直後
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            LoadStartCheck();

        }

        private void LoadStartCheck()
        {
            try
            {
                // Checked means StartWizard is false; any failure reading the setting is ignored
                // and the checkbox keeps its XAML state.
                StartCheck.IsChecked = !Settings.Default.StartWizard;
            }
            catch { ; }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            Settings.Default.Save();
  
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //初期化
            myApp = new MyAppData();

            // 登録した子機が存在するかをチェック

            string message = "";

            // A non-empty message means no parent is stored yet or the stored one matches; an
            // empty one means the check failed and its error was already shown.
            if ((message = IsExistParentInfo()) != "")
            {
                // For example, with remotes but no repeater this picks 10, so Next calls
                // InitParent instead of Add_Parent.
                if (MySprinklerUty.IsExistAnyRemote() && MySprinklerUty.IsExistAnyRepeater())
                {
                    nextFlag = 1;
                }
                else
                {
                    nextFlag = 10;
                }
            }
            else
            {
                // 中継機の登録
                if ((message = IsExistRepeaterSerialID()) != "")
                {
                    // Both the new and the already-registered message are non-empty, so either one
                    // selects step 2.
                    nextFlag = 2;
                }
            }
            mesTextBox.Text = message;
        }

        private void StopButton_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("子機・中継機は登録画面から手動で登録することもできます。\n\n登録を終了しても、よろしいですか？", "散水レコーダ for Windows", MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
            {
                //チェック反転
                Settings.Default.StartWizard = !StartCheck.IsChecked.Value;
                // Hidden first, then UnitRegist is opened unless IsExistWindow reports a "登録"
                // window, and this window closes.
                this.Visibility = System.Windows.Visibility.Hidden;
                if (!MySprinklerUty.IsExistWindow("登録"))
                {
                    UnitRegist unitRegist = new UnitRegist(); 
                    unitRegist.Show();
                }
                this.Close();
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // 無線ユニットを登録する
            if (nextFlag == 1)
            {
                // If Add_Parent fails, the message and button stay as they were.
                if (myApp.MyParentInfoCollection.Add_Parent())
                {
                    RegistRemoteAndShowEnd();
                }
            }
            else if (nextFlag == 2)
            {
                _repeaterName = NewRepeaterRegist(_remoteName);
                mesTextBox.Text = "[終了]ボタンをクリックして、登録を終了してください。";
                // The flag is unchanged, so the relabelled button repeats the same step for
                // another unit.
                NextButton.Content = "もう一台追加する";
            }
            else if (nextFlag == 10)
            {
                if (MySprinklerUty.InitParent())
                {
                    RegistRemoteAndShowEnd();
                }
            }
        }

        private string IsExistParentInfo()
        {
            string message = "";
            int errNo = 0;
            //  子機が１台も見つけていない
            if (myApp.MyParentInfoCollection == null || myApp.MyParentInfoCollection.Count == 0)
            {
                message = "新しい子機を登録する場合は、[次へ]ボタンをクリックしてください。";
                return message;
            }
            // 該当する 親機のシリアルID・チャンネルを見つけていない
            if (myApp.MyParentInfoCollection.IsEqualParent(ref errNo))
            {
                message = "新しい子機を登録する場合は、[次へ]ボタンをクリックしてください。";
            }
            else
            {
                // errNo was filled by IsEqualParent through ref and is turned into text by GetErr;
                // the empty return sends Loaded on to the repeater check.
                Define def = new Define();
                System.Windows.MessageBox.Show(def.GetErr(errNo), "散水レコーダ for Windows", MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
            return message;
        }


        // 中継機の登録
        private string IsExistRepeaterSerialID()
        {
            string message = "";
            RepeaterCom rmCom = new RepeaterCom();
            int errNo = 0;
            Define def = new Define();
            // 子機の登録が終了しているので、中継機の登録
            // Window_Loaded has already shown the parent check's error, so it is asked again
            // without one.
            if (!myApp.MyParentInfoCollection.IsEqualParent(ref errNo))
            {
                // If reading the device info fails, the message stays empty and nextFlag stays 0;
                // that errNo is not shown.
                if (rmCom.GetDeviceInfo_Com(ref errNo))
                {
                    // 中継機登録集合に登録されていない
                    if (!myApp.MyRepeaterInfoCollection.IsExistRepeaterSerialID(rmCom.DeviceInfo.SerialID))
                    {
                        message = "今、接続されているワイヤレスドングルを中継機として登録します。";
                    }
                    else
                    {
                        message = "このワイヤレスドングルは既に中継機として登録されています。";
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(def.GetErr(errNo), "散水レコーダ for Windows", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return message;
        }

        private string NewRepeaterRegist(string remoteName)
        {
            NewRepeater repeaterForm = new NewRepeater(remoteName, 0);
            repeaterForm.Owner = this;
            repeaterForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            repeaterForm.ShowDialog();

            return repeaterForm.LastNewRepeaterName;
        }

        private void RegistRemoteAndShowEnd()
        {
            // On failure, a non-empty name means a remote was entered but not registered, and an
            // empty one means the user cancelled; the end message follows either way.
            if (!NewRemoteRegist(ref _remoteName))
            {
                if (_remoteName != "")
                {
                    System.Windows.MessageBox.Show("子機の登録に失敗しました。\nこの子機は現在無線通信ができません。\n\nパソコンと子機との距離が遠い場合は中継機を使用してください。", "散水レコーダ for Windows", MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }
                else
                {
                    System.Windows.MessageBox.Show("子機の登録をキャンセルしました。", "散水レコーダ for Windows", MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }
            }
            //登録処理の終了反映
            mesTextBox.Text = "[終了]ボタンをクリックして、登録を終了してください。";
            NextButton.Content = "もう一台追加する";
            this.UpdateLayout();
        }

        private bool NewRemoteRegist(ref string remoteName)
        {
            NewRemote childForm = new NewRemote(0);
            childForm.Owner = this;
            childForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            childForm.ShowDialog();
            remoteName = childForm.LastNewRemote;
            // The name is copied even when registration fails, which lets RegistRemoteAndShowEnd
            // tell failure from cancel.
            return childForm.ThreadResult;
        }
    }
}
